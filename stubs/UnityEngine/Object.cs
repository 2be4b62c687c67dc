// Stand-in for Unity's object model (UnityEngine): Object, GameObject, Component, Behaviour, MonoBehaviour, Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }

	public class Object
	{
		internal string _name = "";
		internal bool destroyed;
		public string name
		{
			get => this is Component c && c.gameObject != null ? c.gameObject._name : _name;
			set { if (this is Component c && c.gameObject != null) c.gameObject._name = value; else _name = value; }
		}
		static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !Dead(o);
		public override bool Equals(object o) => o is Object x ? this == x : o == null && destroyed;
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, position, rotation);
		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null);

		public static void Destroy(Object obj)
		{
			if (!Dead(obj)) StandIn.AddPendingDestroy(obj);
		}
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			// For a child, this marks its root to be kept, whereas Unity applies DontDestroyOnLoad
			// only to root GameObjects and warns for any other.
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		static Object Clone(Object original, Vector3? pos, Quaternion? rot)
		{
			if (Dead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			// An Object that is neither a GameObject nor a Component fails this cast with an
			// InvalidCastException in this stub, whereas Unity also clones such objects,
			// ScriptableObjects for example.
			var src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var copy = CopyTree(src, null, map);
			copy.name = src.name + "(Clone)";
			foreach (var kv in map)
				if (kv.Key is Component c && !(c is Transform)) CopyFields(c, (Component)kv.Value, map);
			if (pos.HasValue) copy.transform.position = pos.Value;
			if (rot.HasValue) copy.transform.rotation = rot.Value;
			StandIn.Wake(copy);
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name) { tag = src.tag, layer = src.layer, activeSelf = src.activeSelf };
			map[src] = go;
			var t = go.transform;
			if (parent != null) { t.parent_ = parent; parent.children.Add(t); }
			t.localPosition = src.transform.localPosition; t.localRotation = src.transform.localRotation; t.localScale = src.transform.localScale;
			map[src.transform] = t;
			foreach (var c in src.components)
				if (!(c is Transform) && !c.destroyed)
				{
					var n = (Component)Activator.CreateInstance(c.GetType(), true);
					n.gameObject = go; go.components.Add(n); map[c] = n;
				}
			foreach (var ch in src.transform.children) CopyTree(ch.gameObject, t, map);
			return go;
		}

		// Unity copies the serialized state: public or [SerializeField] fields (for the stand-ins' own types, every field) of plain
		// values, strings, object references (remapped inside the copied hierarchy) and arrays/lists of those.
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
			bool own = from.GetType().Assembly == typeof(Object).Assembly;
			for (var t = from.GetType(); t != typeof(Behaviour) && t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !(own || f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
					if (Copyable(f.FieldType, out var v, f.GetValue(from), map)) f.SetValue(to, v);
				}
		}

		static bool Copyable(Type type, out object v, object value, Dictionary<Object, Object> map)
		{
			v = value;
			if (type.IsValueType || type == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(type))
			{
				if (value is Object o && map.TryGetValue(o, out var m)) v = m;
				return true;
			}
			if (value == null) return type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
			if (type.IsArray && type.GetArrayRank() == 1)
			{
				var a = (Array)value; var r = Array.CreateInstance(type.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { if (!Copyable(type.GetElementType(), out var e, a.GetValue(i), map)) return false; r.SetValue(e, i); }
				v = r; return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var et = type.GetGenericArguments()[0]; var r = (IList)Activator.CreateInstance(type);
				foreach (var x in (IList)value) { if (!Copyable(et, out var e, x, map)) return false; r.Add(e); }
				v = r; return true;
			}
			// A field of any other reference type, such as a [Serializable] class, is left as the
			// new component's constructor set it in this stub, whereas Unity copies its serialized
			// contents into the clone.
			return false;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool inWorld, keep;
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public Transform transform { get; }
		public bool activeSelf { get; internal set; } = true;
		public GameObject gameObject => this;

		public GameObject(string name)
		{
			_name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			inWorld = StandIn.prefabBuilding == 0;
			if (inWorld) StandIn.objects.Add(this);
		}

		public bool activeInHierarchy
		{
			get { for (var t = transform; t != null; t = t.parent) if (!t.gameObject.activeSelf) return false; return true; }
		}

		public void SetActive(bool value)
		{
			if (activeSelf == value) return;
			activeSelf = value;
			// Only Awake is raised here, and deactivation raises nothing. Unity also calls
			// OnEnable each time an object becomes active and OnDisable when it goes inactive.
			// Unity does the same when Behaviour.enabled changes, which this stub's plain property
			// does not.
			if (value) StandIn.Wake(this);
		}

		public T GetComponent<T>() { foreach (var c in components) if (c is T t && !c.destroyed) return t; return default(T); }

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour) StandIn.Wake(this);
			return c;
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool any = false;
			if (!activeInHierarchy) return;
			foreach (var c in components.ToList()) if (c is MonoBehaviour m && !m.destroyed) any |= StandIn.Call(m, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			var parts = name.Split('/');
			bool rooted = name.StartsWith("/");
			var steps = parts.Where(p => p.Length > 0).ToArray();
			if (steps.Length == 0) return null;
			foreach (var g in StandIn.objects)
			{
				if (g.destroyed || !g.activeInHierarchy || g._name != steps[steps.Length - 1]) continue;
				var t = g.transform; bool ok = true;
				for (int i = steps.Length - 2; i >= 0 && ok; i--) { t = t.parent; ok = t != null && t.name == steps[i]; }
				if (ok && (!rooted || t.parent == null)) return g;
			}
			return null;
		}

		/// <summary>
		/// An undefined tag gives an empty array in this stub, unlike Unity, which throws a
		/// UnityException.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) =>
			StandIn.objects.Where(g => !g.destroyed && g.tag == tag && g.activeInHierarchy).ToArray();

		internal void Kill()
		{
			destroyed = true;
			foreach (var c in components) c.destroyed = true;
		}

		// the end-of-frame part of Destroy: OnDestroy on the awoken behaviours, then the whole tree leaves the world
		internal void DestroyNow()
		{
			if (destroyed) return;
			foreach (var ch in transform.children.ToList()) ch.gameObject.DestroyNow();
			foreach (var c in components.ToList()) if (c is MonoBehaviour m && m.awoken) StandIn.Call(m, "OnDestroy", null);
			Kill();
			transform.parent_?.children.Remove(transform);
			StandIn.objects.Remove(this);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public void SendMessage(string methodName, object value, SendMessageOptions options) => gameObject.SendMessage(methodName, value, options);
		internal void DestroyNow()
		{
			// Destroying a Transform is silently ignored here, whereas Unity logs an error that
			// the transform component cannot be destroyed.
			if (destroyed || this is Transform) return;
			if (this is MonoBehaviour m && m.awoken) StandIn.Call(m, "OnDestroy", null);
			destroyed = true;
			gameObject.components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal bool Live => !destroyed && enabled && gameObject.inWorld && !gameObject.destroyed && gameObject.activeInHierarchy;
	}

	public class Transform : Component
	{
		internal Transform parent_;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent { get => parent_; set => SetParent(value); }
		public Transform root { get { var t = this; while (t.parent_ != null) t = t.parent_; return t; } }
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		public void SetParent(Transform p)
		{
			if (p == parent_) return;
			var pos = position; var rot = rotation; var sc = lossyScale;
			parent_?.children.Remove(this);
			parent_ = p;
			p?.children.Add(this);
			position = pos; rotation = rot;
			var ps = p == null ? Vector3.one : p.lossyScale;
			localScale = new Vector3(Div(sc.x, ps.x), Div(sc.y, ps.y), Div(sc.z, ps.z));
			StandIn.Wake(gameObject);
		}
		static float Div(float a, float b) => b == 0 ? a : a / b;

		/// <summary>
		/// The product of scales ignores the parents' rotations, whereas Unity's lossyScale also
		/// reflects scaling under rotated parents.
		/// </summary>
		public Vector3 lossyScale => parent_ == null ? localScale : Vector3.Scale(parent_.lossyScale, localScale);
		public Vector3 position
		{
			get => parent_ == null ? localPosition : parent_.position + parent_.rotation * Vector3.Scale(parent_.lossyScale, localPosition);
			set
			{
				if (parent_ == null) { localPosition = value; return; }
				var d = Quaternion.Inverse(parent_.rotation) * (value - parent_.position); var s = parent_.lossyScale;
				localPosition = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
			}
		}
		public Quaternion rotation
		{
			get => parent_ == null ? localRotation : parent_.rotation * localRotation;
			set => localRotation = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value;
		}

		public void Rotate(float x, float y, float z) => localRotation = localRotation * Quaternion.Euler(x, y, z);

		public Transform Find(string path)
		{
			var t = this;
			foreach (var part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => !c.destroyed && c.name == part);
				if (t == null) return null;
			}
			return t;
		}
	}
}
