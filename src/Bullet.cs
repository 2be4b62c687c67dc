using UnityEngine;

/// <summary>
/// A bullet flies along its rotation for a short range and stops at the first ship it hits.
/// fakePlayerIndex is -1 for the hero's bullets, else the index of the bot that fired it.
/// </summary>
public class Bullet : MonoBehaviour {
	public float speed = 1200f;
	public float range = 800f;

	int damage;
	int expColor;
	int fakePlayerIndex;
	float distance;

	public void fire (Vector3 pos, Quaternion rot, int _damage, int _expColor, int _fakePlayerIndex)
	{
		transform.position = pos;
		transform.rotation = rot;
		damage = _damage;
		expColor = _expColor;
		fakePlayerIndex = _fakePlayerIndex;
		distance = 0;
		gameObject.SetActive(true);
	}

	void Update ()
	{
		float step = speed * Time.deltaTime;
		transform.position += transform.rotation * new Vector3(step, 0, 0);
		distance += step;

		if (distance >= range)
		{
			gameObject.SetActive(false);
		}
	}

	void OnTriggerEnter (Collider other)
	{
		Hero hero = other.GetComponent<Hero>();
		Enemy enemy = other.GetComponent<Enemy>();

		if (fakePlayerIndex < 0)
		{
			if (enemy != null)
			{
				enemy.bulletHit (damage, PhotonNetwork.player, expColor);
				gameObject.SetActive(false);
			}
			else if (hero != null && !hero.photonView.isMine)
			{
				hero.bulletHit (damage, PhotonNetwork.player, expColor);
				gameObject.SetActive(false);
			}
		}
		else
		{
			if (hero != null)
			{
				hero.bulletHitEnemy (damage, expColor, fakePlayerIndex);
				gameObject.SetActive(false);
			}
			else if (enemy != null && enemy.FakePlayerIndex != fakePlayerIndex)
			{
				enemy.bulletHitEnemy (damage, expColor, fakePlayerIndex);
				gameObject.SetActive(false);
			}
		}
	}
}
