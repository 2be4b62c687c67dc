/*
 * Keeps a pool of ten particle systems, but only when the device is not flagged as slow, and
 * replays them as tinted bursts. addExp sends an RPC so every client runs addExpRPC. That method
 * moves the next pooled system to the given point, tints it and plays it, reusing the systems in
 * round-robin order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BloodManager : Photon.MonoBehaviour
{
	private GameManager GameMgr;

	private List<ParticleSystem> explosions = new List<ParticleSystem>();

	private float posZ;

	private GameObject explosionPrefab;

	private ParticleSystem exp;

	private int lastIndex;

	private bool slowDevice;

	private void Start()
	{
		this.GameMgr = GameObject.Find("GameManager").GetComponent<GameManager>();
		this.GameMgr.BloodMgr = this;
		this.posZ = 900f;
		this.slowDevice = this.GameMgr.GlobalMgr.slowDevice;
		if (!this.slowDevice)
		{
			this.explosionPrefab = (Resources.Load("particles") as GameObject);
			for (int i = 0; i < 10; i++)
			{
				this.exp = UnityEngine.Object.Instantiate(this.explosionPrefab).GetComponent<ParticleSystem>();
				// Each instance waits at 1000,1000 until it is first used.
				this.exp.transform.position = new Vector3(1000f, 1000f, this.posZ);
				this.explosions.Add(this.exp);
			}
		}
	}

	public void addExp(float posX, float posY, int _colorType)
	{
		base.photonView.RPC("addExpRPC", PhotonTargets.All, posX, posY, _colorType);
	}

	public void addHeroBlood(float posX, float posY)
	{
	}

	[PunRPC]
	public void addExpRPC(float posX, float posY, int _colorType)
	{
		// No pool is built on slow devices, so indexing the empty list here would throw.
		if (!this.slowDevice)
		{
			// A colour type outside 1 to 3 keeps the default blue.
			Color color = Color.blue;
			if (_colorType == 1)
			{
				color = this.GameMgr.GlobalMgr.colorGreen;
			}
			if (_colorType == 2)
			{
				color = this.GameMgr.GlobalMgr.colorYellow;
			}
			if (_colorType == 3)
			{
				color = this.GameMgr.GlobalMgr.colorRed;
			}
			this.exp = this.explosions[this.lastIndex];
			this.exp.transform.position = new Vector3(posX, posY, this.posZ);
			this.exp.GetComponent<Renderer>().material.SetColor("_TintColor", color);
			this.exp.Play();
			this.lastIndex++;
			// Wraps the index after the tenth burst, so the eleventh burst reuses the first
			// system.
			if (this.lastIndex == this.explosions.Count)
			{
				this.lastIndex = 0;
			}
		}
	}

	[PunRPC]
	public void addHeroBloodRPC(float posX, float posY)
	{
	}
}
