/*
 * Networked pickup that either tops up a shield or grants double damage to the hero or an enemy
 * touching it. Only the owning client detects contact and runs the respawn timers. It streams
 * inUse and position, and other clients replay enable or disable when the received flag changes,
 * so each client plays the same grow-in and fade-out tweens. inOutAnim pauses the idle pulse in
 * Update while those tweens run.
 */
using UnityEngine;
using Holoville.HOTween;

public class PowerUp : Photon.MonoBehaviour {

	private GameManager GameMgr;

	private bool inUse = true;
	private bool newInUse = true;

	public bool isShield;

	private tk2dSprite sprite;
	private tk2dSprite glow;

	private Vector2 pos = new Vector2(0, 0);

	private bool inOutAnim = false;

	private Color spriteColor;
	private Color glowColor;

	private Vector3 scale;

	private float sleepTimer = 0f;

	private float shieldFullMessageTimer = 0f;

	private float pingDoubleDtimer = 0f;

	void Awake() {

		GameMgr = GameObject.Find("GameManager").GetComponent<GameManager>();

		if (!isShield) {
			GameMgr.doubleDamageObject = this;
		}

		sprite = gameObject.GetComponent<tk2dSprite>();
		glow = transform.Find("glow").GetComponent<tk2dSprite>();

		// Keeps the sprite's original z scale; Update only overwrites x and y.
		scale = sprite.scale;

		spriteColor = sprite.color;
		glowColor = glow.color;

	}

	void Start () {
	
	}

	void OnTriggerStay (Collider other) {

		if (photonView.isMine && inUse) {

			if (other.gameObject.name == "hero" && other.GetComponent<Hero>().inUse) {

				if (isShield) {

					// A full shield leaves the pickup in place. The message below is limited to
					// once per 3 s by a timer that Update keeps running.
					if (other.GetComponent<Hero>().shield < other.GetComponent<Hero>().maxShield) {

						other.GetComponent<Hero>().setShield(50, transform.position.x, transform.position.y);
						disable();

					}  else {

						if (shieldFullMessageTimer >= 3f) {

							GameMgr.addPlusOne(GameMgr.GlobalMgr._lang["shieldisfull"], transform.position.x, transform.position.y);
							shieldFullMessageTimer = 0f;

						}

					}

				} else {

					other.GetComponent<Hero>().setDoubleDamage(transform.position.x, transform.position.y);
					disable();

				}

			}

			if (other.gameObject.name == "Enemy") {

				if (isShield) {
					other.GetComponent<Enemy>().setShield();
					disable();
				} else {
					other.GetComponent<Enemy>().setDoubleDamage();
					disable();
				}

			}

		}

	}

	[PunRPC]
	public void spawn(float _x, float _y) {

		// When this client does not own the view, the request goes to the master client instead of
		// being applied here; a pickup that is already live stays where it is.
		if (photonView.isMine && !inUse) {
			transform.position = new Vector3(_x, _y, transform.position.z);
			enable();
		} else if (!photonView.isMine) {

			photonView.RPC("spawn", PhotonTargets.MasterClient, _x, _y);

		}

	}

	[PunRPC]
	public void pingDobleD () {

		if (photonView.isMine) {

			// Restarting the countdown keeps the double-damage pickup hidden until 3 s pass with
			// no ping.
			pingDoubleDtimer = 0f;

		} else {

			photonView.RPC("pingDobleD", PhotonTargets.MasterClient);

		}

	}

	void disable () {

		inUse = false;
		// inOutAnim stays true until the next enable's tween completes, so the idle pulse in
		// Update cannot override the growing scale.
		inOutAnim = true;

		spriteColor.a = 0;
		glowColor.a = 0;

		HOTween.To (sprite, 0.6f, new TweenParms()
			.Prop ("color", spriteColor)
			.Ease(EaseType.EaseOutCubic)
		);

		HOTween.To (glow, 0.6f, new TweenParms()
			.Prop ("color", glowColor)
			.Ease(EaseType.EaseOutCubic)
		);

		HOTween.To (sprite, 0.6f, new TweenParms()
			.Prop ("scale", new Vector3(2, 2, 2))
			.Ease(EaseType.EaseOutCubic)
		);

		if (!isShield) {
			GameMgr.doubleDamageAvailable = false;
		}

	}

	void enable () {

		inUse = true;
		inOutAnim = true;

		// Glow returns to 0.34 alpha, not 1. Killing running tweens first stops a half-finished
		// fade or grow from fighting the new values.
		spriteColor.a = 1f;
		glowColor.a = 0.34f;

		HOTween.Kill(sprite);
		HOTween.Kill(glow);

		sprite.color = spriteColor;
		glow.color = glowColor;

		// Grows from zero to full size; animComplete then hands scale back to the pulse in Update.
		sprite.scale = new Vector3(0, 0, 0);

		HOTween.To (sprite, 0.6f, new TweenParms()
			.Prop ("scale", new Vector3(1, 1, 1))
			.Ease(EaseType.EaseOutCubic).OnComplete(animComplete)
		);

		if (!isShield) {
			GameMgr.doubleDamageAvailable = true;
		}

	}

	private void animComplete () {

		inOutAnim = false;

	}

	private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {

        if (stream.isWriting)
        {

			stream.SendNext(inUse);

			pos.x = transform.position.x;
			pos.y = transform.position.y;

			stream.SendNext(pos);

        } else {

			newInUse = (bool) stream.ReceiveNext();

			// Acting only on a change keeps the tweens from restarting on every serialize tick.
			if (newInUse != inUse) {

				if (newInUse) {

					enable();

				} else {

					disable();

				}

			}

			// Read order must match the write order above: inUse first, then the Vector2 position.
			pos = (Vector2) stream.ReceiveNext();

			transform.position = new Vector3(pos.x, pos.y, transform.position.z);

        }

    }

	void Update () {

		if (inUse && !inOutAnim) {

			// Pulses between 0.9 and 1.1 of full size, one cycle about every 1.26 s.
			float scaleMultiplier = 1f + Mathf.Sin(Time.time * 5f) * 0.1f;

			scale.x = scaleMultiplier;
			scale.y = scaleMultiplier;

			sprite.scale = scale;

		}

		if (photonView.isMine && !inUse && isShield) {

			// Shield pickups reappear 5 s after being taken.
			sleepTimer += Time.deltaTime;

			if (sleepTimer >= 5f) {

				sleepTimer = 0f;
				enable();

			}

		}

		shieldFullMessageTimer += Time.deltaTime;

		if (photonView.isMine && !inUse && !isShield) {

			pingDoubleDtimer += Time.deltaTime;

			if (pingDoubleDtimer >= 3f) {

				pingDoubleDtimer = 0f;
				enable();

			}

		}

	}

}
