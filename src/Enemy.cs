/*
 * Drives an AI ship that stands for a fake player. On the master client it steers with physics
 * toward a wandering point, turns to face hero-tagged objects and fires paired bullets. It also
 * takes damage, respawns on death and turns kills into experience when the round ends. On other
 * clients the rigidbody is kinematic, and the pose is interpolated from serialized position and
 * rotation. Stats scale with level, capped at 40. Hits that reach a non-master instance are
 * relayed to the master client.
 */
using UnityEngine;
using Holoville.HOTween;

public class Enemy : Photon.MonoBehaviour {
	public GameManager GameMgr;
	GlobalManager GlobalMgr;
	public BulletsManagerEnemy BulletsMgr = null;
	
	public AudioClip exp;
	public AudioClip laser;
	
	tk2dSprite heroSprite;
	Color spriteColor;
	bool lerpPos = true;
	float speed = 80;
	/// <summary>
	/// _speed is the base thrust taken from level; speed is that value scaled by the frame's
	/// deltaTime.
	/// </summary>
	float _speed = 80;

	int level = 1;
	int life = 100;
	int maxLife = 100;
	float fireTimer = 0.5f;
	float fireSpeed = 0.3f;
	int damage = 5;
	/// <summary>
	/// Damage multiplier: 1 normally, 2 while powered up. newDoubleDamage holds the received value
	/// so a change can be detected.
	/// </summary>
	int doubleDamage = 1;
	int newDoubleDamage = 1;
	float accuracy = 5;
	
	Vector2 targetPos;

	float selectTargetTimer = 2;
	float reselectTargetTimer = 3;
	/// <summary>
	/// Set to 1 after a kill or respawn; firing and aiming wait until it runs out.
	/// </summary>
	float thinkTimer = 0.5f;

	GameObject[] _targets;
	Transform target;

	Transform bulletStart_1;
	Transform bulletStart_2;

	float pingDoubleDamageTimer;
	float checkDoubleDamageTimer;
	
	int sendRate;
	/// <summary>
	/// fraction counts time since the last received packet; multiplied by sendRate, it gives the
	/// interpolation factor.
	/// </summary>
	float fraction;
	Vector3 lastPlayerPos;
	Quaternion lastPlayerRot;

	float mDx;
	float mDy;
	float mAngle;
	/// <summary>
	/// Heading and desired heading in radians, in the same range as Atan2.
	/// </summary>
	float mAngleNeed;

	float lookAngle;

	Transform nameObject;
	/// <summary>
	/// Indexes both GlobalMgr.fakePlayers and GameMgr.enemies, and is sent to other clients. It
	/// must be set before Start on the master client.
	/// </summary>
	public int FakePlayerIndex = -1;
	
	int kills;
	int death;
	FakePlayer fakePlayer;
	
	public bool _active = true;

	/// <summary>
	/// Makes sure saveData runs only once per round.
	/// </summary>
	bool dataSaved;

	void Awake () {
		this.gameObject.name = "Enemy";
		GameMgr = GameObject.Find("GameManager").GetComponent<GameManager>();
		GlobalMgr = GameMgr.GlobalMgr;
	}
	
	void Start () {
		if (!GlobalMgr.soundEnabled)
		{
			GetComponent<AudioSource>().mute = true;
		}
		
		sendRate = GameMgr.sendRate;
		
		heroSprite = this.gameObject.GetComponent<tk2dSprite>();

		if (GlobalMgr.slowDevice)
		{
			heroSprite.transform.Find ("glow").gameObject.SetActive(false);
			heroSprite.transform.Find ("bottomGlow").gameObject.SetActive(false);
		}

		spriteColor = GlobalMgr.colorYellow;
		
		// Converts degrees to radians so mAngle can be compared with Atan2 results.
		mAngle = transform.rotation.eulerAngles.z / 180 * Mathf.PI;

		targetPos = new Vector2 (GameMgr.ddPoint.x + Random.Range (-60f, 60f), GameMgr.ddPoint.y + Random.Range (-60f, 60f));

		GameObject nameObjectResource = Resources.Load ("playerName") as GameObject;
		nameObject = Instantiate (nameObjectResource).transform;
		nameObject.position = transform.position;

		if (PhotonNetwork.isMasterClient)
		{
			fakePlayer = GlobalMgr.fakePlayers[FakePlayerIndex];
			nameObject.Find ("playerNameText").GetComponent<tk2dTextMesh>().text = fakePlayer.name;
			nameObject.Find ("level").GetComponent<tk2dTextMesh>().text = fakePlayer.level.ToString ();
			GameMgr.enemies[FakePlayerIndex] = this;
			level = fakePlayer.level;
		}
		else
		{
			nameObject.Find ("playerNameText").GetComponent<tk2dTextMesh>().text = string.Empty;
			nameObject.Find ("level").GetComponent<tk2dTextMesh>().text = string.Empty;

			// Integer Random.Range excludes its max, so level falls between GlobalMgr.level-4 and
			// +9, then is raised to at least 1.
			level = Random.Range (GlobalMgr.level - 4, GlobalMgr.level + 10);
			if (level < 1)
			{
				level = 1;
			}
		}

		BulletsMgr = GameMgr.BulletsMgrEne;
		bulletStart_1 = transform.Find ("bulletStart_1");
		bulletStart_2 = transform.Find ("bulletStart_2");

		selectTargetTimer = Random.Range (2f,4f);

		int levelValue = level > 40 ? 40 : level;
		// For example, level 20 gives 0.5, and any level of 40 or more gives 1.
		float levelNormal = (float)levelValue/40;

		// Life runs from min+20 up to max. With a min/max of (100, 300), level 20 gives 100 + 20 +
		// 180 × 0.5 = 210.
		life = Mathf.RoundToInt(GlobalMgr.paramsMinMax[0].x + 20 + (GlobalMgr.paramsMinMax[0].y - GlobalMgr.paramsMinMax[0].x - 20) * levelNormal);
		maxLife = life;
		// fireSpeed is the delay between shots. It shrinks with level from the max toward min+0.1.
		fireSpeed = GlobalMgr.paramsMinMax[1].y - (GlobalMgr.paramsMinMax[1].y - GlobalMgr.paramsMinMax[1].x - 0.1f) * levelNormal;
		// accuracy is the spread in degrees, and it narrows as level rises.
		accuracy = GlobalMgr.paramsMinMax[2].y - (GlobalMgr.paramsMinMax[2].y - GlobalMgr.paramsMinMax[2].x) * levelNormal;
		damage = Mathf.RoundToInt(GlobalMgr.paramsMinMax[3].x + 5 + (GlobalMgr.paramsMinMax[3].y - GlobalMgr.paramsMinMax[3].x - 5) * levelNormal * Random.Range(0.5f,1f));
		_speed = GlobalMgr.paramsMinMax[4].x + 10 + (GlobalMgr.paramsMinMax[4].y - GlobalMgr.paramsMinMax[4].x - 10) * levelNormal;
		
		// Type is 1 to 4 and subtype 1 to 3, so every type branch below has a matching case.
		int shipType = Random.Range (1, 5);
		int shipSubType = Random.Range (1, 4);
		
		if (shipType == 1)
		{
			heroSprite.SetSprite ("fast_"+shipSubType);
		}
		
		if (shipType == 2)
		{
			heroSprite.SetSprite ("ist_"+shipSubType);
		}
		
		if (shipType == 3)
		{
			heroSprite.SetSprite ("destr_"+shipSubType);
		}
		
		if (shipType == 4)
		{
			heroSprite.SetSprite ("tank_"+shipSubType);
		}

		// Semi-axes of the firing-range ellipse, taken from screen size and compared against world
		// offsets in pointInEllipse.
		ellipseRadiusX = Screen.width*0.9f;
		ellipseRadiusY = Screen.height*0.9f;
	}

	void OnDestroy ()
	{
		// The name label is a separate instance, not a child, so it has to be destroyed here.
		if (nameObject != null)
		{
			Destroy (nameObject.gameObject);
			nameObject = null;
		}
	}


	public void disableEnemy()
	{
		_active = false;

	}

	public void enableEnemy ()
	{
		Debug.Log ("Enemy: enable enemy");
		if (!GameMgr)
		{
			GameMgr = GameObject.Find("GameManager").GetComponent<GameManager>();
		}

		_active = true;

		int index = Random.Range (0, GameMgr.spawnPoints.Count);
		// Respawns within ±120 of a random spawn point at z 500.
		Vector3 spawnPos = new Vector3 (GameMgr.spawnPoints[index].x + Random.Range (-120f, 120f), GameMgr.spawnPoints[index].y + Random.Range (-120f, 120f), 500);
		transform.position = spawnPos;
	}

	void OnPhotonSerializeView (PhotonStream stream,	 PhotonMessageInfo info) {
		if (stream.isWriting)
		{
			// Order must match the reader: position, rotation, index, multiplier, active.
			stream.SendNext (transform.position);
			stream.SendNext (transform.rotation);
			
			stream.SendNext (FakePlayerIndex);
			stream.SendNext (doubleDamage);
			
			stream.SendNext (_active);
		}
		else
		{
			correctPos = (Vector3)stream.ReceiveNext();
			correctRot = (Quaternion)stream.ReceiveNext();
			
			FakePlayerIndex = (int)stream.ReceiveNext();
			newDoubleDamage = (int)stream.ReceiveNext();

			_active = (bool)stream.ReceiveNext ();
			
			// The first packet received lets a non-master instance bind its fake player and name
			// labels.
			if (fakePlayer == null)
			{
				setupSlaveData();
			}
			
			// The color changes only on a transition, so it is not reset on every packet.
			if (newDoubleDamage == 1 && doubleDamage == 2)
			{
				setColor (spriteColor);
			}
			
			if (newDoubleDamage == 2 && doubleDamage == 1)
			{
				setColor (GlobalMgr.colorRed);
			}
			
			doubleDamage = newDoubleDamage;
			
			// Restarts interpolation from the current pose toward the new correctPos.
			fraction = 0;
			lastPlayerPos = transform.position;
			lastPlayerRot = transform.rotation;
		}
	}
	
	void setupSlaveData ()
	{
		if (GlobalMgr && nameObject != null)
		{
			fakePlayer = GlobalMgr.fakePlayers[FakePlayerIndex];
			nameObject.Find ("playerNameText").GetComponent<tk2dTextMesh>().text = fakePlayer.name;
			nameObject.Find ("level").GetComponent<tk2dTextMesh>().text = fakePlayer.level.ToString ();
			GameMgr.enemies[FakePlayerIndex] = this;
		}
	}
	
	void controlUpdate ()
	{
		mDx = targetPos.x - transform.position.x;
		mDy = targetPos.y - transform.position.y;
		
		mAngleNeed = Mathf.Atan2 (mDy, mDx);

		// Heading turns at most 5 radians per second.
		float maxdAngle = 5 * Time.deltaTime;
		
		// Moves mAngle by 2π so the gap falls in (-π, π] and the ship turns the short way. For
		// example, mAngle 3.0 against a need of -3.0 becomes -3.28, then rises toward -3.0.
		if (mAngle - mAngleNeed > Mathf.PI)
		{
			mAngle -= 2 * Mathf.PI;
		}
		else if (mAngle - mAngleNeed <= -Mathf.PI)
		{
			mAngle += 2 * Mathf.PI;
		}

		if (Mathf.Abs (mAngle - mAngleNeed) > maxdAngle)
		{
			if (mAngle < mAngleNeed)
			{
				mAngle += maxdAngle;
			}
			else
			{
				mAngle -= maxdAngle;
			}
		
		}
		else
		{
			mAngle = mAngleNeed;
		}
		
		speed = _speed * Time.deltaTime;
		
		// Thrust along the heading, scaled by deltaTime and 1500.
		GetComponent<Rigidbody>().AddForce(
			new Vector3 (
				speed * Mathf.Cos (mAngle) * 1500,
				speed * Mathf.Sin (mAngle) * 1500,
				0
				)
			,ForceMode.Force);

		
		// Facing is separate from movement: torque turns the body toward the target while it
		// travels toward targetPos.
		if (target != null && thinkTimer <= 0)
		{
			mDx = target.position.x - transform.position.x;
			mDy = target.position.y - transform.position.y;
			
			lookAngle = Mathf.Atan2 (mDy, mDx);
			
			float needAngle = lookAngle/Mathf.PI*180;
			float currentZ = transform.rotation.eulerAngles.z;
			
			
			// dZ is wrapped to (-180, 180]. Torque opposes it, and within 4 degrees the rotation
			// snaps and spin is damped.
			float dZ = currentZ - needAngle;
			
			if (dZ > 180)
			{
				dZ +=  -360;
			}
			else if (dZ <= -180 )
			{
				dZ += 360;
			}
			
			if (Mathf.Abs (dZ) > 4)
			{
				GetComponent<Rigidbody>().AddTorque (
					new Vector3 (0,0, dZ * -5000)
					,ForceMode.Force);
			}
			else
			{
				GetComponent<Rigidbody>().MoveRotation (Quaternion.Euler (0,0, needAngle));
				GetComponent<Rigidbody>().angularVelocity *= 0.2f;
			}
		}
		else
		{
			// Runs whenever there is no target or thinkTimer is still positive, so a target is
			// picked each physics step in those cases.
			selectTarget ();
		}
	}
	
	public void setShield ()
	{
		life += 10;
	}
	
	public void setDoubleDamage ()
	{
		setColor (new Color (1,0,0));
		doubleDamage = 2;
	}
	
	void setColor (Color _color)
	{
		if (heroSprite != null)
		{
			heroSprite.color = _color;
			// Glow uses the same color at alpha 0.4.
			heroSprite.transform.Find ("glow").GetComponent<tk2dSprite>().color = new Color (_color.r,_color.g,_color.b, 0.4f);
			heroSprite.transform.Find ("bottomGlow").GetComponent<tk2dSprite>().color = _color;
		}
	}
	
	/// <summary>
	/// Applies a hit from another AI ship directly, without the ownership check in bulletHit. Kill
	/// credit goes to GameMgr.enemies[_enemyIndex].
	/// </summary>
	public void bulletHitEnemy (int _damage, int _expColor, int _enemyIndex)
	{
		GameMgr.BloodMgr.addExp (transform.position.x, transform.position.y, _expColor);
		life -= _damage;
		if (life <= 0)
		{
			death ++;
			fakePlayer.death = death;
			// On death: count the death, refill life, show the flare, credit the killer, teleport,
			// drop coins and reset the power-up.
			life = maxLife;
			
			GameObject flare = GameObject.Find ("flare");
			tk2dSprite flareSprite = flare.GetComponent<tk2dSprite>();
			flareSprite.scale = new Vector3(0,0,0);
			flare.transform.position = transform.position;
			// Flare grows to scale 2 in 0.1 s, then shrinks to 0 over 0.2 s after a 0.11 s delay.
			HOTween.To(flareSprite, 0.1f, new TweenParms().Prop("scale", new Vector3(2,2,2)));
			HOTween.To(flareSprite, 0.2f, new TweenParms().Prop("scale", new Vector3(0,0,0)).Delay(0.11f));
			
			photonView.RPC("playSoundExpl", PhotonTargets.All);
			
			Enemy enemyScript = GameMgr.enemies[_enemyIndex];
			enemyScript.addFrag (transform.position.x, transform.position.y);
			
			GameMgr.BloodMgr.addExp (transform.position.x, transform.position.y, _expColor);
			
			// The death position is saved before teleporting so the coins and any pickup appear
			// where the ship died.
			Vector2 coinPos = new Vector2 (transform.position.x, transform.position.y);
			int spawnIndex = Random.Range (0, GameMgr.spawnPoints.Count);
			Vector3 spawnPos = new Vector3 (GameMgr.spawnPoints[spawnIndex].x + Random.Range (-120f, 120f), GameMgr.spawnPoints[spawnIndex].y + Random.Range (-120f, 120f), 500);
			transform.position = spawnPos;
			
			GameMgr.CoinsMgr.addCoins (7, coinPos.x, coinPos.y);
			if (doubleDamage == 2)
			{
				// A ship that dies powered up respawns the double-damage pickup at its death spot.
				GameMgr.doubleDamageObject.spawn (coinPos.x, coinPos.y);
			}
			
			thinkTimer = 1;
			selectTargetTimer = 1;
			
			doubleDamage = 1;
			
			setColor (spriteColor);

		}
	}

	[PunRPC]
	public void bulletHit (int _damage, PhotonPlayer _player, int _expColor)
	{
		// Only the owner applies damage; other clients forward the hit with their own player as
		// shooter.
		if (photonView.isMine)
		{
			GameMgr.BloodMgr.addExp (transform.position.x, transform.position.y, _expColor);
			life -= _damage;
			if (life <= 0)
			{
				death ++;
				fakePlayer.death = death;
				life = maxLife;
				
				// A null player means the shot came from the master client's own hero.
				if (_player == null)
				{
					GameObject.Find ("hero").GetComponent<Hero>().addFrag (transform.position.x, transform.position.y);
				}
				else
				{
					// The reward runs on the shooter's client through rewardPlayer.
					photonView.RPC("rewardPlayer", _player, transform.position.x, transform.position.y);
				}

				GameObject flare = GameObject.Find ("flare");
				tk2dSprite flareSprite = flare.GetComponent<tk2dSprite>();
				flareSprite.scale = new Vector3(0,0,0);
				flare.transform.position = transform.position;
				HOTween.To(flareSprite, 0.1f, new TweenParms().Prop("scale", new Vector3(2,2,2)));
				HOTween.To(flareSprite, 0.2f, new TweenParms().Prop("scale", new Vector3(0,0,0)).Delay(0.11f));
				
				photonView.RPC("playSoundExpl", PhotonTargets.All);
				
				GameMgr.BloodMgr.addExp (transform.position.x, transform.position.y, _expColor);
				
				Vector2 coinPos = new Vector2 (transform.position.x, transform.position.y);
				int spawnIndex = Random.Range (0, GameMgr.spawnPoints.Count);
				Vector3 spawnPos = new Vector3 (GameMgr.spawnPoints[spawnIndex].x + Random.Range (-120f, 120f), GameMgr.spawnPoints[spawnIndex].y + Random.Range (-120f, 120f), 500);
				transform.position = spawnPos;
				
				GameMgr.CoinsMgr.addCoins (7, coinPos.x, coinPos.y);
				if (doubleDamage == 2)
				{
					GameMgr.doubleDamageObject.spawn (coinPos.x, coinPos.y);
				}
				
				thinkTimer = 1;
				selectTargetTimer = 1;
				
				doubleDamage = 1;
				
				setColor (spriteColor);
			}
		}
		else
		{
			photonView.RPC ("bulletHit", PhotonNetwork.masterClient, _damage, PhotonNetwork.player, _expColor);
		}
	}
	
	[PunRPC]
	void playSoundExpl ()
	{
		GetComponent<AudioSource>().PlayOneShot(exp);
	}
	
	[PunRPC]
	void playSoundLaser ()
	{
		GetComponent<AudioSource>().PlayOneShot(laser, Random.Range (0.4f,1f));
	}
	
	[PunRPC]
	void rewardPlayer (float _x, float _y)
	{
		// Runs on the rewarded client and credits its own hero.
		GameMgr.hero.addFrag (_x, _y);
	}
	
	public void addFrag (float _x, float _y)
	{
		kills ++;
		fakePlayer.kills = kills;

		thinkTimer = 1;
		// After a kill the ship heads for the kill spot for 3 s and picks a new target.
		targetPos = new Vector2 (_x, _y);
		selectTargetTimer = 3;
		selectTarget ();
	}
	
	
	void selectTarget ()
	{
		// Picks a random hero-tagged object. If none exists, target keeps its previous value.
		_targets = GameObject.FindGameObjectsWithTag("hero");
		if (_targets.Length>0)
		{
			target =
				_targets[Random.Range(0,_targets.Length)].transform;
		}
		
		// If it picked itself, it clears the target and tries again while another candidate
		// exists.
		if (target != null && target.gameObject == gameObject)
		{
			target = null;
			if (_targets.Length > 1)
			{
				selectTarget ();
			}
		}
		
		// The next forced reselect comes in 2 to 5 s.
		reselectTargetTimer = Random.Range (2f, 5f);
	}

	float ellipseRadiusX;
	float ellipseRadiusY;

	bool pointInEllipse (float _x, float _y)
	{
		Vector2 diff = new Vector2 (_x-transform.position.x, _y-transform.position.y);
		// Point is inside when the summed normalized squares are at most 1. For radii 900×540, an
		// offset of (450, 0) gives 0.25.
		return diff.x*diff.x/(ellipseRadiusX*ellipseRadiusX) + diff.y*diff.y/(ellipseRadiusY*ellipseRadiusY) <= 1;
	}

	void FixedUpdate ()
	{
		// Physics steering runs only on the master client while a round is in progress.
		if (PhotonNetwork.isMasterClient && GameMgr.roundStarted && !GameMgr.roundEnded)
		{
			controlUpdate ();
		}
	}

	void logicUpdate ()
	{
		if (BulletsMgr == null)
		{
			BulletsMgr = GameMgr.BulletsMgrEne;
		}
		
		selectTargetTimer -= Time.deltaTime;
		if (selectTargetTimer <= 0)
		{
			selectTargetTimer = Random.Range (1f,3f);
			// Wanders to a random point in a ±1000 square every 1 to 3 s.
			targetPos = new Vector2 (Random.Range (-1000f,1000f), Random.Range	(-1000f,1000f));
		}
		
		thinkTimer -= Time.deltaTime;
		fireTimer -= Time.deltaTime;
		// Fires only when both the think and fire timers have run out.
		if (thinkTimer <= 0 && fireTimer <=0)
		{
			if (target != null)
			{
				if (pointInEllipse (target.position.x, target.position.y))
				{
					photonView.RPC("playSoundLaser", PhotonTargets.All);
					fireTimer = fireSpeed;
					
					// Each muzzle gets its own random spread within ±accuracy.
					Quaternion bulletAngle = Quaternion.Euler(0,0,transform.rotation.eulerAngles.z+Random.Range(-accuracy,accuracy));
					// The bullet carries multiplied damage, a double-damage flag and the shooter
					// index for kill credit.
					BulletsMgr.fireBullet(bulletStart_1.position, bulletAngle, damage * doubleDamage, doubleDamage == 1 ? false : true, FakePlayerIndex);
					
					bulletAngle = Quaternion.Euler(0,0,transform.rotation.eulerAngles.z+Random.Range(-accuracy,accuracy));
					BulletsMgr.fireBullet(bulletStart_2.position, bulletAngle, damage * doubleDamage, doubleDamage == 1 ? false : true, FakePlayerIndex);
				}
				else
				{
					selectTarget ();
				}
			}
		}
		
		reselectTargetTimer -= Time.deltaTime;
		if (reselectTargetTimer <= 0)
		{
			selectTarget ();
		}
		
		if (doubleDamage == 2)
		{
			pingDoubleDamageTimer += Time.deltaTime;
			if (pingDoubleDamageTimer >= 1)
			{
				pingDoubleDamageTimer = 0;
				// While powered up, pings the pickup object once a second.
				GameMgr.doubleDamageObject.pingDobleD();
			}
		}
		
		checkDoubleDamageTimer += Time.deltaTime;
		// Every 1.5 s, if the pickup is available, the ship heads for it when within 500 units;
		// otherwise there is a 50% chance.
		if (checkDoubleDamageTimer >= 1.5f)
		{
			checkDoubleDamageTimer = 0;
			if (GameMgr.doubleDamageAvailable)
			{
				mDx = GameMgr.doubleDamageObject.transform.position.x - transform.position.x;
				mDy = GameMgr.doubleDamageObject.transform.position.y - transform.position.y;
				
				if (mDx * mDx + mDy * mDy <= 500 * 500)
				{
					targetPos.x = GameMgr.doubleDamageObject.transform.position.x;
					targetPos.y = GameMgr.doubleDamageObject.transform.position.y;
					selectTargetTimer = 1.5f;
				}
				else if (Random.value > 0.5f)
				{
					targetPos.x = GameMgr.doubleDamageObject.transform.position.x;
					targetPos.y = GameMgr.doubleDamageObject.transform.position.y;
					selectTargetTimer = 1.5f;
				}
			}
		}
	}

	void slaveUpdate ()
	{
		if (lerpPos)
		{
			mDx = correctPos.x - lastPlayerPos.x;
			mDy = correctPos.y - lastPlayerPos.y;
			
			// A jump of 200 units or more, such as a respawn, sets the start to the target, so the
			// ship appears there instead of sweeping across.
			if (mDx * mDx + mDy * mDy >= 200 * 200)
			{
				lastPlayerPos = correctPos;
			}
			
			fraction = fraction + Time.deltaTime;
			// fraction×sendRate reaches 1 after one send interval (0.05 s at sendRate 20), and
			// Lerp clamps past that.
			transform.position = Vector3.Lerp(lastPlayerPos, correctPos, fraction*sendRate);
			transform.rotation = Quaternion.Lerp (lastPlayerRot, correctRot, fraction*sendRate);
		}
		else
		{
			transform.position = correctPos;
			transform.rotation = correctRot;
		}
	}

	void saveData ()
	{
		dataSaved = true;
		
		fakePlayer.kills = kills;
		fakePlayer.death = death;
		
		// Each kill is worth 10 experience.
		float expCurrent = kills * 10;
		float expLevel = fakePlayer.expLevel;
		float expSource = fakePlayer.expCurrent;
		int addLevel = 0;
		
		// Carries levels over, with each threshold 20% higher. Example: expLevel 50, stored 30, 5
		// kills: 80 > 50 gives a new level, remainder 30 and threshold 60. Then 30 ≤ 60 stops the
		// loop, so the result is +1 level, 60, 30.
		while (expSource+expCurrent > expLevel)
		{
			expCurrent = expCurrent-expLevel+expSource;
			expLevel += expLevel * 0.2f;
			expSource = 0;
			addLevel++;
		}
		
		fakePlayer.level += addLevel;
		fakePlayer.expLevel = expLevel;
		fakePlayer.expCurrent = expCurrent+expSource;
	}
	
	Vector3 correctPos = Vector3.zero;
	Quaternion correctRot = Quaternion.identity;
	
	void Update ()
	{
		if (PhotonNetwork.isMasterClient)
		{
			// The master client simulates physics; other clients leave the rigidbody kinematic and
			// only interpolate.
			GetComponent<Rigidbody>().isKinematic = false;
			
			if (_active)
			{
				if (GameMgr.roundStarted && !GameMgr.roundEnded)
				{
					logicUpdate ();
				}
				
				if (GameMgr.roundStarted && GameMgr.roundEnded && !dataSaved)
				{
					saveData ();
				}
			}
			else
			{
				// Inactive ships are parked at (5000, 5000).
				GetComponent<Rigidbody>().MovePosition(new Vector3 (5000, 5000, transform.position.z));
			}
		}
		else
		{
			GetComponent<Rigidbody>().isKinematic = true;
			
			slaveUpdate();
		}
		
		// The name label follows the ship at z 300.
		nameObject.position = new Vector3 (transform.position.x, transform.position.y, 300);
	}
}
