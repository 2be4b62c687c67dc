// The example's scene and prefab tables: builds the objects that scenes.txt lists in the engine stand-in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Maps short type names to types for the component and member names in scenes.txt.
/// </summary>
public static class Scenes
{
	static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

	public static void Register()
	{
		// TryAdd keeps the first type of each name, so a game type hides an engine type of the
		// same name.
		foreach (var t in typeof(GlobalManager).Assembly.GetTypes().Concat(typeof(GameObject).Assembly.GetTypes())) types.TryAdd(t.Name, t);
		string kind = null, name = null;
		var lines = new List<string>();
		using var reader = new StreamReader(typeof(Scenes).Assembly.GetManifestResourceStream("scenes.txt"));
		// The appended "== end" header flushes the last section, which would otherwise never be
		// registered.
		foreach (var line in reader.ReadToEnd().Split('\n').Select(l => l.Trim()).Append("== end"))
		{
			// Blank lines and lines starting with # are skipped everywhere, inside sections too.
			if (line.Length == 0 || line.StartsWith("#")) continue;
			if (!line.StartsWith("== ")) { lines.Add(line); continue; }
			// Each builder keeps its own list, because lines gets a new list below instead of
			// being cleared.
			var section = lines;
			// Lines before the first header have no kind and are dropped; a scene named level
			// registers the same section as level_1 to level_4.
			if (kind == "prefab") StandIn.AddPrefab(name, () => Build(section));
			else if (kind == "scene")
				foreach (var scene in name == "level" ? new[] { "level_1", "level_2", "level_3", "level_4" } : new[] { name })
					StandIn.AddScene(scene, () => Build(section));
			var words = line.Split(' ');
			// A header is "== kind name"; without a name, name is null.
			kind = words[1]; name = words.Length > 2 ? words[2] : null;
			lines = new List<string>();
		}
	}

	/// <summary>
	/// Each line is "path | components | options"; a parent path must come on an earlier line, and
	/// the first line is the root.
	/// </summary>
	static GameObject Build(List<string> lines)
	{
		var made = new Dictionary<string, GameObject>();
		var wiring = new List<(GameObject, string)>();
		var off = new List<GameObject>();
		GameObject root = null;
		int grid = 0;
		foreach (var line in lines)
		{
			var parts = line.Split('|').Select(p => p.Trim()).ToArray();
			int cut = parts[0].LastIndexOf('/');
			var go = new GameObject(parts[0].Substring(cut + 1));
			if (cut >= 0) go.transform.parent = made[parts[0].Substring(0, cut)].transform;
			root ??= go;
			made[parts[0]] = go;
			foreach (var comp in Words(parts[1])) go.AddComponent(types[comp]);
			bool placed = false;
			foreach (var opt in Words(parts.Length > 2 ? parts[2] : ""))
			{
				if (opt == "off") off.Add(go);
				else if (opt.StartsWith("@")) { var v = Floats(opt.Substring(1)); go.transform.localPosition = new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0); placed = true; }
				else if (opt.StartsWith("tag=")) go.tag = opt.Substring(4);
				else if (opt.StartsWith("size=")) { var v = Floats(opt.Substring(5)); go.GetComponent<Collider>().size = new Vector2(v[0], v[1]); }
				else wiring.Add((go, opt));
			}
			// A collider without a place gets a grid spot of its own, so that no two buttons overlap.
			if (!placed && go.GetComponent<Collider>() != null) { go.transform.localPosition = new Vector3(-505 + 30 * (grid % 34), 365 - 30 * (grid / 34), 0); grid++; }
			// Half the screen height as orthographic size makes one world unit one pixel.
			if (go.GetComponent<Camera>() != null) go.GetComponent<Camera>().orthographicSize = Screen.height / 2;
		}
		// Wiring waits until every object exists, so a reference may name an object on a later
		// line.
		foreach (var (go, opt) in wiring) Wire(go, opt, made);
		// Objects are switched off only after all wiring, so they are built and wired while
		// active.
		foreach (var go in off) go.SetActive(false);
		return root;
	}

	/// <summary>
	/// Sets one member from an option "Component.member=value" on the first component of that type.
	/// </summary>
	static void Wire(GameObject go, string opt, Dictionary<string, GameObject> made)
	{
		int dot = opt.IndexOf('.'), eq = opt.IndexOf('=');
		var comp = Find(go, types[opt.Substring(0, dot)]);
		string member = opt.Substring(dot + 1, eq - dot - 1), value = opt.Substring(eq + 1);
		// DeclaredOnly finds private members only on their declaring type, so each base type is
		// tried in turn; a field wins over a property of the same name.
		for (var t = comp.GetType(); t != null; t = t.BaseType)
		{
			var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			var field = t.GetField(member, flags);
			if (field != null) { field.SetValue(comp, Value(field.FieldType, value, made)); return; }
			var prop = t.GetProperty(member, flags);
			if (prop != null) { prop.SetValue(comp, Value(prop.PropertyType, value, made)); return; }
		}
		throw new ArgumentException("no member " + opt);
	}

	static object Value(Type type, string value, Dictionary<string, GameObject> made)
	{
		if (type == typeof(GameObject)) return made[value];
		if (type == typeof(Transform)) return made[value].transform;
		if (typeof(Component).IsAssignableFrom(type)) return Find(made[value], type);
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
		{
			var list = (IList)Activator.CreateInstance(type);
			// List items are split on commas, so an item can never contain a comma.
			foreach (var v in value.Split(',')) list.Add(Value(type.GetGenericArguments()[0], v, made));
			return list;
		}
		return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
	}

	static Component Find(GameObject go, Type type) =>
		(Component)typeof(GameObject).GetMethod("GetComponent", Type.EmptyTypes).MakeGenericMethod(type).Invoke(go, null);

	static string[] Words(string s) => s.Split(' ', StringSplitOptions.RemoveEmptyEntries);

	static float[] Floats(string s) => s.Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
}
