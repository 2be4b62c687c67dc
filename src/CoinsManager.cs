/*
 * Keeps a pool of 50 coin objects that are created at startup, parked far off-screen and reused in
 * ring order. Only the owner of the photonView places and steps coins. Other clients forward spawn
 * requests to the master client by RPC. They receive each coin's position and active flag through
 * serialization, in list order.
 */
using UnityEngine;
using System.Collections.Generic;

public class CoinsManager : Photon.MonoBehaviour {
	public GameManager GameMgr;
	GameObject coin;
	List<Coin> coins = new List<Coin>();
	
	int lastIndex;

	void Start () {
		GameMgr = GameObject.Find ("GameManager").GetComponent<GameManager>();
		GameMgr.CoinsMgr = this;

		GameObject coinRes = Resources.Load ("coin") as GameObject;
		
		for (int i = 0; i < 50; i ++)
		{
			coin = Instantiate(coinRes);
			// Each pooled coin waits at (5000, 0, 500) until addCoins places it.
			coin.transform.position = new Vector3 (5000, 0, 500);
			coin.transform.rotation = Quaternion.Euler(0, 0, 0);

			coins.Add (coin.GetComponent<Coin>());
		}
	}

	[PunRPC]
	public void addCoins (int count, float posX, float posY)
	{
		if (photonView.isMine)
		{
			for (int i = 0; i < count; i ++)
			{
				coins[lastIndex].addCoin (posX, posY);
				lastIndex ++;
				
				// lastIndex wraps to 0, so with 50 coins the 51st coin requested reuses the first
				// one, whatever it is doing.
				if (lastIndex == coins.Count) lastIndex = 0;
			}
		}
		else
		{
			photonView.RPC ("addCoins", PhotonTargets.MasterClient, count, posX, posY);
		}
	}

	
	void OnPhotonSerializeView (PhotonStream stream,	 PhotonMessageInfo info) {
		if (stream.isWriting)
		{
			for (int i = 0; i < coins.Count; i ++)
			{
				// Writer and reader walk the same list in the same order, position then active
				// flag, so both sides need the same coin count.
				stream.SendNext (coins[i].pos);
				stream.SendNext (coins[i]._active);
			}
		}
		else
		{
			for (int i = 0; i < coins.Count; i ++)
			{
				coins[i].slaveStep ((Vector2)stream.ReceiveNext(), (bool)stream.ReceiveNext());
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (photonView.isMine)
		{
			for (int i = 0; i < coins.Count; i ++)
			{
				coins[i].masterStep();
			}
		}
	}
}
