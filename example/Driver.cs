// The example's player: starts the first scene and turns the commands of a person (tap, hold, key, type, wait, screen, net) into input for the engine stand-in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public class Driver
{
	readonly TextWriter output;

	public Driver(TextWriter output, string prefsPath, string lang)
	{
		this.output = output;
		StandIn.NewWorld(prefsPath);
		StandIn.Print = output.WriteLine;
		Scenes.Register();
		StandIn.LoadScene("logo");
		StandIn.Frame();
		StandIn.Frame();
		// The native side hands the device language to StoreManager once the GlobalManager is up.
		if (lang != null) GameObject.Find("GlobalManager").SendMessage("setLanguage", lang, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>Runs one command line; false once the game has quit.</summary>
	public bool Run(string line)
	{
		var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return !StandIn.Quit;
		switch (w[0])
		{
			case "wait": StandIn.Run(Number(w[1])); break;
			case "tap": Touch(new[] { w[1] }, new[] { Vector2.zero }, 0); break;
			case "hold":
				var paths = new List<string>(); var offsets = new List<Vector2>();
				for (int i = 1; i + 3 < w.Length; i += 3) { paths.Add(w[i]); offsets.Add(new Vector2(Number(w[i + 1]), Number(w[i + 2]))); }
				Touch(paths.ToArray(), offsets.ToArray(), Number(w[w.Length - 1]));
				break;
			case "key":
				var key = (KeyCode)Enum.Parse(typeof(KeyCode), w[1], true);
				StandIn.KeysHeld.Add(key); StandIn.KeysDown.Add(key);
				StandIn.Frame();
				if (w.Length > 2) StandIn.Run(Number(w[2]));
				StandIn.KeysHeld.Remove(key);
				break;
			case "type":
				if (StandIn.Keyboard == null) output.WriteLine("no keyboard is open");
				else StandIn.Keyboard.text += line.Substring(line.IndexOf("type") + 5);
				StandIn.Frame();
				break;
			case "screen": Screen(); break;
			case "net": StandIn.NetworkDown = w.Length > 1 && w[1] == "down"; break;
			case "quit": return false;
			default: output.WriteLine("unknown command: " + w[0]); break;
		}
		return !StandIn.Quit;
	}

	/// <summary>Touches that begin on one frame at the screen points of the objects (plus offsets), stay for the given seconds, and end on the next frame.</summary>
	void Touch(string[] paths, Vector2[] offsets, float seconds)
	{
		var points = new Vector2[paths.Length];
		for (int i = 0; i < paths.Length; i++)
		{
			var go = Find(paths[i]);
			if (go == null) { output.WriteLine("no active object " + paths[i]); return; }
			Camera cam = GameObject.Find("GlobalManager").GetComponent<GlobalManager>().guiCam;
			var p = cam.WorldToScreenPoint(go.transform.position);
			points[i] = new Vector2(p.x + offsets[i].x, p.y + offsets[i].y);
		}
		SetTouches(points, TouchPhase.Began);
		StandIn.Frame();
		for (int n = (int)Math.Round(seconds * 60); n > 0; n--) { SetTouches(points, TouchPhase.Stationary); StandIn.Frame(); }
		SetTouches(points, TouchPhase.Ended);
		StandIn.Frame();
		StandIn.Touches = new List<Touch>();
	}

	static void SetTouches(Vector2[] points, TouchPhase phase) =>
		StandIn.Touches = points.Select((p, i) => new Touch { fingerId = i, position = p, phase = phase }).ToList();

	/// <summary>The first active object named PATH, or whose path ends in PATH; null if none.</summary>
	public static GameObject Find(string path) =>
		StandIn.ActiveObjects().FirstOrDefault(g => StandIn.PathOf(g) == path || StandIn.PathOf(g).EndsWith("/" + path));

	void Screen()
	{
		output.WriteLine("scene: " + StandIn.SceneName);
		foreach (var go in StandIn.ActiveObjects())
		{
			var text = go.GetComponent<tk2dTextMesh>();
			if (text == null || string.IsNullOrEmpty(text.text)) continue;
			output.WriteLine(StandIn.PathOf(go) + ": " + text.text.Replace("\n", " ") + (text.color.a < 1f ? " (dimmed)" : ""));
		}
	}

	static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);
}
