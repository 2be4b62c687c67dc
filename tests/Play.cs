using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one world: the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One launch of the game through the example's scenes and commands, with a save file of its own;
/// Relaunch quits it (the prefs are written, as the Unity player does) and starts it again on the
/// same save.
/// </summary>
public sealed class Play : IDisposable
{
	readonly StringWriter log = new StringWriter();
	readonly string prefs, lang;
	readonly Driver driver;

	public Play(string lang = null, string prefs = null)
	{
		this.lang = lang;
		this.prefs = prefs ?? Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
		driver = new Driver(log, this.prefs, lang);
	}

	/// <summary>Runs the commands (lines, or arrays of them) and returns what they printed.</summary>
	public string Do(params object[] commands)
	{
		int start = log.GetStringBuilder().Length;
		foreach (var c in commands.SelectMany(c => c as string[] ?? new[] { (string)c })) driver.Run(c);
		return log.ToString().Substring(start);
	}

	public string Screen() => Do("screen");

	/// <summary>The text of the active text mesh at PATH, or null.</summary>
	public string Text(string path) => Object(path)?.GetComponent<tk2dTextMesh>().text;

	public GameObject Object(string path) => Driver.Find(path);

	public GlobalManager Global => GameObject.Find("GlobalManager").GetComponent<GlobalManager>();

	public Play Relaunch()
	{
		PlayerPrefs.Save();
		return new Play(lang, prefs);
	}

	public void Dispose() => File.Delete(prefs);

	public const string Menu = "wait 5";
	public static readonly string[] Upgrades = { Menu, "tap btn_play_big", "wait 1", "tap btn_lobby_back", "wait 1" };
	public static readonly string[] Match = { Menu, "tap btn_play_big", "wait 1", "tap btn_lobby_random", "wait 7" };
}
