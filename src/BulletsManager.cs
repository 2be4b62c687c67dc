using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pool of the local hero's bullets. Hits are found on the shooting device only, so a bullet hits
/// a bot or another player's hero but never the shooter's own hero.
/// </summary>
public class BulletsManager : MonoBehaviour {
	protected List<Bullet> bullets = new List<Bullet>();
	protected int lastIndex;

	void Awake () {
		GameObject bulletRes = Resources.Load ("bullet") as GameObject;

		for (int i = 0; i < 30; i ++)
		{
			Bullet bullet = Instantiate(bulletRes).GetComponent<Bullet>();
			bullet.gameObject.SetActive(false);
			bullets.Add (bullet);
		}
	}

	// Exp colors of BloodManager.addExpRPC: 1 green for a hero, 3 red with double damage.
	public void fireBullet (Vector3 pos, Quaternion rot, int damage, bool doubleDamage)
	{
		fire (pos, rot, damage, doubleDamage ? 3 : 1, -1);
	}

	protected void fire (Vector3 pos, Quaternion rot, int damage, int expColor, int fakePlayerIndex)
	{
		bullets[lastIndex].fire (pos, rot, damage, expColor, fakePlayerIndex);
		lastIndex ++;

		if (lastIndex == bullets.Count) lastIndex = 0;
	}
}
