// The example: plays the Unity player's part so that a person can run the game from a terminal, one command a line.
using System;

public static class Program
{
	public static void Main(string[] args)
	{
		int at = Array.IndexOf(args, "--lang");
		var driver = new Driver(Console.Out, null, at >= 0 && at + 1 < args.Length ? args[at + 1] : null);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (Console.IsInputRedirected) Console.WriteLine("> " + line);
			if (!driver.Run(line.Trim())) break;
		}
		// The Unity player writes the prefs when the game quits.
		UnityEngine.PlayerPrefs.Save();
	}
}
