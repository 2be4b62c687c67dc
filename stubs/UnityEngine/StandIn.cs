// Stand-in for the Unity player itself (UnityEngine): the world, the scene and prefab tables, the frame loop and the host API.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class StandIn
	{
		public static List<Touch> Touches = new List<Touch>();
		public static HashSet<KeyCode> KeysHeld = new HashSet<KeyCode>();
		public static HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
		public static TouchScreenKeyboard Keyboard { get; internal set; }
		public static Action<string> Print = Console.WriteLine;
		public static bool Quit;
		public static bool NetworkDown;
		public static event Action WorldReset;
		public static string SceneName { get; private set; }

		internal static List<GameObject> objects = new List<GameObject>();
		internal static int building, prefabBuilding;  // scene build in progress (Awake deferred); prefab build (objects kept out of the world)
		internal static float time;
		internal static int frameCount;
		internal static string pendingLevel;
		static List<Object> pendingDestroy = new List<Object>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static Dictionary<string, Func<GameObject>> prefabMakers = new Dictionary<string, Func<GameObject>>();
		static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

		public static void NewWorld(string prefsPath)
		{
			foreach (var go in objects.ToList()) go.Kill();
			foreach (var p in prefabs.Values) p.Kill();
			objects.Clear(); pendingDestroy.Clear(); scenes.Clear(); prefabMakers.Clear(); prefabs.Clear();
			Touches = new List<Touch>(); KeysHeld = new HashSet<KeyCode>(); KeysDown = new HashSet<KeyCode>();
			Keyboard = null; Quit = false; NetworkDown = false; SceneName = null; pendingLevel = null;
			building = prefabBuilding = 0; time = 0; frameCount = 0;
			Input.lastMouse = Vector3.zero; Random.Reset(); Application.targetFrameRate = -1;
			PlayerPrefs.Open(prefsPath);
			WorldReset?.Invoke();
		}

		public static void AddScene(string name, Action build) { scenes[name] = build; }
		public static void AddPrefab(string name, Func<GameObject> build) { prefabMakers[name] = build; prefabs.Remove(name); }

		internal static GameObject Prefab(string name)
		{
			if (prefabs.TryGetValue(name, out var p)) return p;
			if (!prefabMakers.TryGetValue(name, out var make)) return null;
			prefabBuilding++;
			try { p = make(); } finally { prefabBuilding--; }
			if (p != null) p.name = name;
			return prefabs[name] = p;
		}

		public static void LoadScene(string name)
		{
			if (!scenes.TryGetValue(name, out var build)) throw new ArgumentException("no scene " + name);
			foreach (var go in objects.ToList()) if (!go.transform.root.gameObject.keep) go.DestroyNow();
			SceneName = name;
			int first = objects.Count;
			building++;
			try { build(); } finally { building--; }
			foreach (var go in objects.Skip(first).ToList()) if (go.transform.parent == null) Wake(go);
		}

		public static void Frame()
		{
			// Each frame runs FixedUpdate exactly once and has no LateUpdate phase, whereas Unity
			// may run FixedUpdate zero or several times a frame and calls LateUpdate after Update.
			foreach (var b in ActiveBehaviours())
				if (b.awoken && !b.started && b.Live) { b.started = true; Call(b, "Start", null); }
			Phase("FixedUpdate");
			Physics.Step(Time.deltaTime);
			Phase("Update");
			// OnGUI runs once a frame here, whereas Unity calls it at least twice a frame, for
			// layout and for repaint, and again for each input event.
			Phase("OnGUI");
			var kill = pendingDestroy.ToList(); pendingDestroy.Clear();
			foreach (var o in kill) { if (o is GameObject g) g.DestroyNow(); else if (o is Component c) c.DestroyNow(); }
			if (pendingLevel != null) { var l = pendingLevel; pendingLevel = null; LoadScene(l); }
			time += Time.deltaTime; frameCount++;
			KeysDown.Clear();
		}

		public static void Run(float seconds) { for (int i = 0, n = (int)Math.Round(seconds * 60); i < n && !Quit; i++) Frame(); }

		static void Phase(string method)
		{
			foreach (var b in ActiveBehaviours()) if (b.started && b.Live) Call(b, method, null);
		}

		public static IEnumerable<GameObject> ActiveObjects() => objects.Where(g => !g.destroyed && g.activeInHierarchy).ToList();

		public static string PathOf(GameObject go)
		{
			var s = go.name;
			for (var t = go.transform.parent; t != null; t = t.parent) s = t.name + "/" + s;
			return s;
		}

		internal static IEnumerable<MonoBehaviour> ActiveBehaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (var g in objects)
				if (!g.destroyed && g.activeInHierarchy)
					foreach (var c in g.components) if (c is MonoBehaviour m && m.enabled && !m.destroyed) list.Add(m);
			return list;
		}

		internal static void Wake(GameObject go)
		{
			if (building > 0 || !go.inWorld || go.destroyed || !go.activeInHierarchy) return;
			foreach (var c in go.components.ToList())
				if (c is MonoBehaviour m && !m.awoken && !m.destroyed) { m.awoken = true; Call(m, "Awake", null); }
			foreach (var t in go.transform.children.ToList()) Wake(t.gameObject);
		}

		internal static void AddPendingDestroy(Object o) { if (!pendingDestroy.Contains(o)) pendingDestroy.Add(o); }

		static Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

		internal static bool Call(object target, string method, object arg)
		{
			var type = target.GetType();
			if (!methods.TryGetValue((type, method), out var ms))
			{
				var found = new List<MethodInfo>();
				for (var t = type; t != null && t != typeof(object); t = t.BaseType)
					found.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == method && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters));
				methods[(type, method)] = ms = found.ToArray();
			}
			if (ms.Length == 0) return false;
			MethodInfo pick = null;
			if (arg != null) pick = ms.FirstOrDefault(m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(arg));
			if (pick == null) pick = ms.FirstOrDefault(m => m.GetParameters().Length == 0) ?? ms[0];
			var ps = pick.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			try { pick.Invoke(target, args); }
			catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
			catch (ArgumentException e) { Report(e); }
			return true;
		}

		static void Report(Exception e)
		{
			var at = (e.StackTrace ?? "").Split('\n').FirstOrDefault()?.Trim();
			Print(e.GetType().Name + ": " + e.Message + (string.IsNullOrEmpty(at) ? "" : " (" + at + ")"));
		}
	}
}
