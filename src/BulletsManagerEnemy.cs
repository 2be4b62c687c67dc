using UnityEngine;

/// <summary>
/// Pool of the bots' bullets, fired on the master client. A bot's bullet hits heroes and the other
/// bots, never the bot that fired it.
/// </summary>
public class BulletsManagerEnemy : BulletsManager {

	// Exp colors of BloodManager.addExpRPC: 2 yellow for a bot, 3 red with double damage.
	public void fireBullet (Vector3 pos, Quaternion rot, int damage, bool doubleDamage, int fakePlayerIndex)
	{
		fire (pos, rot, damage, doubleDamage ? 3 : 2, fakePlayerIndex);
	}
}
