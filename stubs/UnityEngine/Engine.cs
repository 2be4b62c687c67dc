// Stand-in for Unity's engine services (UnityEngine): Time, Debug, Application, Screen, Resources, Input, PlayerPrefs, audio, rendering, GUI (Rect, GUIStyle), WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>
		/// Fixed at 1/60 of a second per frame. In Unity, deltaTime is the time the last frame
		/// actually took.
		/// </summary>
		public static float deltaTime => 1f / 60;
		public static float time => StandIn.time;
	}

	public static class Debug
	{
		public static void Log(object message) => StandIn.Print(message?.ToString() ?? "Null");
		public static void LogError(object message) => StandIn.Print("Error: " + (message?.ToString() ?? "Null"));
	}

	public enum RuntimePlatform { LinuxPlayer, IPhonePlayer }

	public static class Application
	{
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static int targetFrameRate { get; set; } = -1;
		public static void LoadLevel(string name) { StandIn.pendingLevel = name; }
		public static void OpenURL(string url) => StandIn.Print("OpenURL: " + url);
		public static void Quit() { StandIn.Quit = true; }
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size is fixed at 1024 by 768, whereas Unity reports the actual window or
		/// display size.
		/// </summary>
		public static int width => 1024;
		public static int height => 768;
	}

	public static class Resources
	{
		public static Object Load(string path) => StandIn.Prefab(path);
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { Escape, UpArrow, DownArrow, LeftArrow, RightArrow, W, A, S, D }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		internal static Vector3 lastMouse;
		public static Touch[] touches => StandIn.Touches?.ToArray() ?? new Touch[0];
		public static int touchCount => StandIn.Touches?.Count ?? 0;
		public static bool GetKey(KeyCode key) => StandIn.KeysHeld.Contains(key) || StandIn.KeysDown.Contains(key);
		public static bool GetKeyDown(KeyCode key) => StandIn.KeysDown.Contains(key);
		/// <summary>
		/// Only button 0 ever reads as pressed, and only while a touch is held. Unity reads the
		/// real mouse buttons.
		/// </summary>
		public static bool GetMouseButton(int button) => button == 0 && touchCount > 0;
		public static Vector3 mousePosition { get { if (touchCount > 0) lastMouse = StandIn.Touches[0].position; return lastMouse; } }
	}

	public enum TouchScreenKeyboardType { Default }

	public class TouchScreenKeyboard
	{
		public string text { get; set; }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type, bool autocorrection, bool multiline, bool secure, bool alert, string placeholder)
			=> StandIn.Keyboard = new TouchScreenKeyboard { text = text ?? "" };
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string path;

		internal static void Open(string file)
		{
			path = file ?? Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "playerprefs.prefs";
			values = new Dictionary<string, object>();
			if (!File.Exists(path)) return;
			foreach (var line in File.ReadAllLines(path))
			{
				var p = line.Split('\t');
				if (p.Length != 3) continue;
				var k = Unescape(p[1]); var v = Unescape(p[2]);
				values[k] = p[0] == "i" ? int.Parse(v) : p[0] == "f" ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : (object)v;
			}
		}
		static Dictionary<string, object> V { get { if (values == null) Open(null); return values; } }
		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		static string Unescape(string s)
		{
			var b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
				if (s[i] == '\\' && i + 1 < s.Length) { var c = s[++i]; b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c); }
				else b.Append(s[i]);
			return b.ToString();
		}

		public static int GetInt(string key, int defaultValue = 0) => V.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0) => V.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => V.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static void SetInt(string key, int value) { V[key] = value; }
		public static void SetFloat(string key, float value) { V[key] = value; }
		public static void SetString(string key, string value) { V[key] = value ?? ""; }
		public static bool HasKey(string key) => V.ContainsKey(key);
		public static void DeleteKey(string key) { V.Remove(key); }
		public static void Save()
		{
			var lines = V.Select(kv => (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Escape(kv.Key) + "\t" +
				Escape(kv.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString()));
			File.WriteAllLines(path, lines);
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public bool mute { get; set; }
		public float pitch { get; set; } = 1;
		/// <summary>
		/// Both overloads play nothing, unlike Unity, which plays the clip once.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}

	public class Material : Object
	{
		internal Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public void SetColor(string name, Color color) { colors[name] = color; }
	}

	public struct Bounds
	{
		public Vector3 center, extents;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
	}

	// bounds: nothing is drawn, so the bounds are empty: a box of size zero at the transform's position
	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		Material mat;
		public Material material { get => mat ?? (mat = new Material()); set => mat = value; }
		public Bounds bounds => new Bounds(transform.position, Vector3.zero);
	}

	public class ParticleSystem : Component
	{
		public void Play() { }
	}

	public struct Rect
	{
		/// <summary>
		/// The arguments are dropped, so the Rect holds no position or size. Unity's Rect stores
		/// them.
		/// </summary>
		public Rect(float x, float y, float width, float height) { }
	}

	public enum TextAnchor { UpperLeft }
	public class GUIStyleState { public Color textColor; }
	public class GUIStyle
	{
		public TextAnchor alignment;
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
	}

	public static class GUI
	{
		/// <summary>
		/// Draws nothing. In Unity this draws the label during OnGUI.
		/// </summary>
		public static void Label(Rect position, string text, GUIStyle style) { }
	}

	public static class WWW
	{
		public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? "").Replace("%20", "+");
	}
}
