/*
 * Pulses the alpha of the tk2dSprite on the same object every frame while enabled: it either
 * sweeps alpha back and forth between 0.4 and 1, or sets a random value from 0.8 to 1 when
 * randomBlink is set. Calling disable fixes alpha at 0.3 and stops updates until enable is called.
 */
using System;
using UnityEngine;

public class AlphaBlink : MonoBehaviour
{
	private tk2dSprite sprite;

	private Color color;

	public bool randomBlink;

	private bool _enabled = true;

	private float direction = -1f;

	private void Awake()
	{
		this.sprite = base.gameObject.GetComponent<tk2dSprite>();
		this.color = this.sprite.color;
	}

	public void disable()
	{
		this.color.a = 0.3f;
		this.sprite.color = this.color;
		this._enabled = false;
	}

	public void enable()
	{
		this._enabled = true;
	}

	private void Update()
	{
		if (this._enabled)
		{
			if (!this.randomBlink)
			{
				// At 1.5 alpha per second, one sweep from 1 down to 0.4 takes about 0.4 seconds.
				this.color.a += 1.5f * Time.deltaTime * this.direction;
				if (this.color.a > 1f)
				{
					this.color.a = 1f;
					this.direction *= -1f;
				}
				if (this.color.a < 0.4f)
				{
					this.color.a = 0.4f;
					this.direction *= -1f;
				}
				this.sprite.color = this.color;
			}
			else
			{
				this.color.a = UnityEngine.Random.Range(0.8f, 1f);
				this.sprite.color = this.color;
			}
		}
	}
}
