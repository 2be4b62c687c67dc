/*
 * Holds a computer-controlled player's stats: random name, ping range, kills, deaths, level and
 * experience. Call Init first; it fills names and takes one out.
 */
using UnityEngine;
using System.Collections.Generic;

public class FakePlayer {
	public int kills;
	public int death;
	
	public int level = 1;
	public float expLevel = 50;
	public float expCurrent;
	public int minPing;
	public int maxPing;
	
	public string name = string.Empty;
	public List<string> names = new List<string>();
	
	public void Init ()
	{
		names = GameObject.Find ("GlobalManager").GetComponent<GlobalManager>()._locManager.namesCopy;
		
		int index = Random.Range (0, names.Count);
		name = names[index];
		// With the current name removed from names, reselectNameAnyway always picks a different
		// one.
		names.RemoveAt (index);
		
		// minPing is 30 to 120 in steps of 10, and maxPing is 10 above it.
		minPing = Random.Range (3, 13) * 10;
		maxPing = minPing + 10;
		kills = Random.Range (0, 13);
		death = Random.Range (0, 13);
		
		int playerLevel = GameObject.Find ("GlobalManager").GetComponent<GlobalManager>().level;
		// Level is between playerLevel-4 and +9, raised to at least 1.
		level = Random.Range (playerLevel - 4, playerLevel + 10);
		
		if (level < 1)
		{
			level = 1;
		}
	}
	
	public void reselectName ()
	{
		// There is a 30% chance of taking a new name.
		if (Random.value > 0.7f)
		{
			int index = Random.Range (0, names.Count);
			name = names [index];
		}
	}
	
	public void reselectNameAnyway ()
	{
		int index = Random.Range (0, names.Count);
		name = names [index];
	}
}
