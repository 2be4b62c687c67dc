/*
 * Runs one player ship in a Photon match: the owning client's copy reads keyboard and mouse or two
 * joysticks, moves and turns its Rigidbody, fires bullets, and handles life, shield, spawn
 * immortality, death, respawn and the camera. Every other client's copy is kinematic and eases
 * toward the pose received in OnPhotonSerializeView, copying the owner's flags when they change.
 * Hits, coins, shields and double damage arrive as RPCs, and a copy that does not own the ship
 * passes each one on to the owner. Only the owner's copy changes those stats, and life and shield
 * then reach the other copies through the stream. Start loads stats through initData, reInit later
 * applies boosters and moves the ship to its spawn, and Update runs UpdateLogic only while a round
 * is live.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using CodeStage.AntiCheat.Storage;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Each client holds one instance per ship in the room, and photonView.isMine decides which branch
/// of almost every method runs.
/// </summary>
public class Hero : Photon.MonoBehaviour
{
	public GameManager GameMgr;
	/// <summary>
	/// Taken from GameMgr in Awake; supplies player data such as hero type, level, upgrades, ship
	/// parameters and sound and device settings.
	/// </summary>
	private GlobalManager GlobalMgr;
	
	// posZ.
	private float posZ = 500.0f;
	// If you do not want to lerp opponents hero, but want it to immediately set it.
	[System.NonSerialized]
	public bool lerpPos = true;
	// If you do not want to use 2x multiplier (low latency)
	public float fractionMul = 2.0f;
	
	/// <summary>
	/// Copied from GlobalMgr in Start; picks keyboard and mouse or joystick handling in
	/// controlUpdate, and its inverse, mobile, picks the fire input.
	/// </summary>
	private bool platformPC = true;

	public BulletsManager BulletsMgr;
	
	// HERO TYPE
	private ObscuredInt heroType = 1;
	private tk2dSprite heroSprite;
	/// <summary>
	/// Base tint of the ship; its alpha is pulsed while immortal, and it is put back after death or
	/// when double damage ends.
	/// </summary>
	private Color spriteColor;
	
	// CAMERA			
	private Transform _camera;
	/// <summary>
	/// Limits for the camera centre, set in Start by moving GameMgr's bounds inward by half a
	/// screen on each side.
	/// </summary>
	public Vector2 cameraBoundsX;
	public Vector2 cameraBoundsY;
	private float halfScreenW;
	private float halfScreenH;
	/// <summary>
	/// True from a death until the camera tween ends; while set, FixedUpdate skips controls and no
	/// shot is fired.
	/// </summary>
	private bool deathCam;
	
	// BULLET POINTS (3 bullets)
	private Transform bulletStart;
	private Transform bulletStart_1;
	private Transform bulletStart_2;
	
	// NETWORKING
	private float speedX;
	private float speedY;
	/// <summary>
	/// Copied from GameMgr; interpolation multiplies elapsed time by it, so one send interval takes
	/// the remote copy all the way to the received pose.
	/// </summary>
	private int sendRate;
	
	/// <summary>
	/// Newest pose received from the owner.
	/// </summary>
	private Vector3 correctPlayerPos;
	/// <summary>
	/// Received position pushed on by the same step that separates it from lastPlayerPos.
	/// </summary>
	private Vector3 nextPlayerPos;
	/// <summary>
	/// Pose the remote copy was showing when the last packet came, which is where interpolation
	/// starts.
	/// </summary>
	private Vector3 lastPlayerPos;
	private Quaternion correctPlayerRot;
	private Quaternion lastPlayerRot;
	
	/// <summary>
	/// Seconds since the last packet, reset to zero on each receive.
	/// </summary>
	private float fraction;
	
	/// <summary>
	/// Only the owner lowers or restores life; on remote copies the stream overwrites it.
	/// </summary>
	public ObscuredInt life = 100;
	public ObscuredInt maxLife = 100;
	private ObscuredBool immortal = true;
	/// <summary>
	/// Immortality as received from the owner; UpdateLogic compares it with immortal to catch the
	/// moment it ends.
	/// </summary>
	private ObscuredBool newImmortal = true;
	/// <summary>
	/// Seconds since the last spawn; immortality ends at 3 or at the first shot.
	/// </summary>
	private ObscuredFloat immortalTimer = 0.0f;
	/// <summary>
	/// Sign of the alpha change in the immortality pulse, flipped at each end of the 0.1 to 1
	/// range.
	/// </summary>
	private ObscuredFloat immortalAnimDirection = -1.0f;
	/// <summary>
	/// Absorbs damage before life does.
	/// </summary>
	public ObscuredInt shield = 0;
	public ObscuredInt maxShield = 50;
	public ObscuredInt coins = 0;
	
	// Hero fire speed.
	private ObscuredFloat fireSpeed = 0.3f;
	/// <summary>
	/// Seconds since the last shot; a shot is allowed once it reaches fireSpeed, so a smaller
	/// fireSpeed fires faster.
	/// </summary>
	private ObscuredFloat fireTimer = 0.0f;
	// Hero damage
	private ObscuredInt damage = 5;
	// Double damage
	private ObscuredInt doubleDamage = 1;
	/// <summary>
	/// Damage multiplier received from the owner, applied in UpdateLogic so the color changes only
	/// when the value changes.
	/// </summary>
	private ObscuredInt newDoubleDamage = 1;
	// Hero bullet accuracy
	private ObscuredFloat accuracy = 8.0f;
	
	/// <summary>
	/// Spawn position saved in Start before the ship is parked far away; reInit moves the ship back
	/// here.
	/// </summary>
	private Vector3 startPlayerPos;
	
	// PLAYER NAME
	private Transform nameObject;
	
	private float mDx;
	private float mDy;
	/// <summary>
	/// Angle from the ship to the mouse, in radians.
	/// </summary>
	private float mAngle;
	
	// Use mobile controls (Joystcik)
	private bool mobile;
	private Joystick joyPos;
	private Joystick joyRot;
	
	// Booster 
	private ObscuredBool boosterRecovery = false;
	/// <summary>
	/// Seconds since the last recovery tick.
	/// </summary>
	private ObscuredFloat recoveryTimer = 0.0f;
	
	// Booster. Double coins.
	private ObscuredBool doubleCoinsActive = false;
	
	//Double XP.
	private ObscuredBool doubleXpActive = false;
	
	// DoubleDamage Object. Ping and display custom message.
	private float pingDoubleDamageTimer = 0f;
	
	// Used for hero inUse
	private bool newInUse = true;
	// Used for hero in use.
	public bool inUse = true;
	
	/// <summary>
	/// Hero level and type pick the sprite and, for remote ships, the row of shipsParams.
	/// </summary>
	private int hLevel = 1;
	private int hType = 1;
	
	// Device. Slow Device. Turn off animations.
	private bool slowDevice;
	
	// Background Root Transform.
	private Transform backgroundRoot;
	
	// Hero speed.
	private ObscuredFloat speed = 80f;
	
	// Sounds.
	public AudioClip exp;
	public AudioClip laser;
	

	/// <summary>
	/// Finds the GameManager object by name and caches its managers. The local player's ship is
	/// tinted green and other ships get colorType3.
	/// </summary>
	void Awake()
	{
		GameMgr = GameObject.Find("GameManager").GetComponent<GameManager>();
		GlobalMgr = GameMgr.GlobalMgr;
		BulletsMgr = GameMgr.BulletsMgr;
		
		heroSprite = this.gameObject.GetComponent<tk2dSprite>();
		if (photonView.isMine)
		{
			spriteColor = GlobalMgr.colorGreen;
		}
		else
		{
			spriteColor = GlobalMgr.colorType3;
		}
	}
	
	/// <summary>
	/// Sets up the ship after every Awake has run. Network data, the camera, the name label and the
	/// stats all depend on whether this client owns the ship.
	/// </summary>
	void Start()
	{
		platformPC = GlobalMgr.platformPC;
		if (!platformPC)
		{
			mobile = true;
		}

		// Every ship's GameObject is renamed "hero", whoever owns it.
		name = "hero";
		
		sendRate = GameMgr.sendRate;
		
		if (!GlobalMgr.soundEnabled)
		{
			this.GetComponent<AudioSource>().mute = true;
		}
		
		heroType = GlobalMgr.heroType;
		
		if (photonView.isMine)
		{	
			// Registers the local ship with GameMgr and moves it to layer 10.
			GameMgr.hero = this;
			gameObject.layer = 10;
			
			// The spawn point is saved and the ship is parked at 5000 on each axis until reInit
			// returns it.
			startPlayerPos = transform.position;
			transform.position = new Vector3(5000, 5000, 5000);
		}
		
		if (GlobalMgr.slowDevice)
		{
			if (!photonView.isMine)
			{
				// On slow devices, remote ships lose their glow and every ship loses its bottom
				// glow.
				heroSprite.transform.Find("glow").gameObject.SetActive(false);
			}
			heroSprite.transform.Find("bottomGlow").gameObject.SetActive(false);
			slowDevice = true;
		}
		
		backgroundRoot = GameMgr.backgroundRoot;
		
		_camera = Camera.main.transform;
		
		if (photonView.isMine)
		{
			// Starts the local camera at GameMgr.ddPoint, keeping its depth.
			_camera.position = new Vector3(GameMgr.ddPoint.x, GameMgr.ddPoint.y, _camera.position.z);
		}

		
		halfScreenH = Screen.height * 0.5f;
		halfScreenW = Screen.width * 0.5f;
		
		// Scales pixel half-sizes by 768 over screen height. For a 2048 by 1536 screen, multiply
		// is 0.5, so the camera centre stays 512 units inside the x bounds and 384 inside the y
		// bounds.
		float multiply = 768f / Screen.height;
		
		cameraBoundsX.x = GameMgr.cameraBoundsX.x + (halfScreenW * multiply);
		cameraBoundsX.y = GameMgr.cameraBoundsX.y - (halfScreenW * multiply);
		cameraBoundsY.x = GameMgr.cameraBoundsY.x + (halfScreenH * multiply);
		cameraBoundsY.y = GameMgr.cameraBoundsY.y - (halfScreenH * multiply);
		
		// Interpolation starts from the ship's own pose, so a remote copy does not slide in from
		// the origin before its first packet.
		correctPlayerPos = transform.position;
		correctPlayerRot = transform.rotation;
		
		lastPlayerPos = correctPlayerPos;
		lastPlayerRot = correctPlayerRot;

		if (!photonView.isMine)
		{
			// Remote copies ignore physics, because UpdateLogic sets their pose directly.
			GetComponent<Rigidbody>().isKinematic = true;
		}
		
		// It uses the position of "bulletStart" object to spawn bullets from.
		bulletStart = transform.Find("bulletStart");
		
		// 3 bullets.
		bulletStart_1 = transform.Find("bulletStart_1");
		bulletStart_2 = transform.Find("bulletStart_2");
		
		joyPos = GameMgr.joyPos.GetComponent<Joystick>();
		joyRot = GameMgr.joyRot.GetComponent<Joystick>();
		
		GameObject player = Resources.Load ("playerName") as GameObject; 
		// The name label is a separate object, not a child, so it is moved each frame and remote
		// copies destroy it in OnDestroy.
		nameObject = Instantiate (player).transform;
		nameObject.position = transform.position;
		
		// Set your name to top of your ship.
		if (GlobalMgr.offlineMode)
		{
			nameObject.Find("playerNameText").GetComponent<tk2dTextMesh>().text = GlobalMgr.playerName;
		}
		else
		{
			nameObject.Find("playerNameText").GetComponent<tk2dTextMesh>().text = photonView.owner.name;
		}

		// Display player level
		if (photonView.isMine)
		{
			nameObject.Find("level").GetComponent<tk2dTextMesh>().text = GlobalMgr.level.ToString();
		}
		else
		{
			// Remote ships read their level from the owner's Photon custom properties.
			nameObject.Find("level").GetComponent<tk2dTextMesh>().text = photonView.owner.customProperties["level"].ToString();
		}
		
		if (photonView.isMine)
		{
			hLevel = GlobalMgr.heroLevel;
			hType = GlobalMgr.heroType;
		}
		else
		{
			// The owner must have set heroLevel and heroType as int custom properties; the
			// unboxing casts throw otherwise.
			hLevel = (int)photonView.owner.customProperties["heroLevel"];
			hType = (int)photonView.owner.customProperties["heroType"];
		}
		
		// Remote ships need hType and hLevel set before this call, because initData uses them to
		// find their stats row.
		initData();
		
		// Sprite name is a type prefix plus the level, so type 3 at level 2 shows "destr_2". Types
		// outside 1 to 4 keep the prefab's sprite.
		if (hType == 1)
		{
			heroSprite.SetSprite("fast_"+hLevel);
		}
		if (hType == 2)
		{
			heroSprite.SetSprite("ist_"+hLevel);
		}
		if (hType == 3)
		{
			heroSprite.SetSprite("destr_"+hLevel);
		}
		if (hType == 4)
		{
			heroSprite.SetSprite("tank_"+hLevel);
		}

		setColor(spriteColor);
	}
	
	// hero parameters by upgrades
	void initData()
	{
		// One-based ship index into shipsParams and upgrades. A remote ship assumes three levels
		// per type, so type 2 at level 3 gives 6, which is row 5.
		int heroCurrent;
		
		if (photonView.isMine)
		{
			heroCurrent = GlobalMgr.heroCurrent;
		}
		else
		{
			heroCurrent = (hType - 1) * 3 + hLevel;
		}
		
		shield = 0;
		
		maxShield = Mathf.RoundToInt(GlobalMgr.shipsParams[heroCurrent - 1][5]);
		
		//GlobalMgr.shipsParams[heroCurrent - 1][0] - basic hp
		//GlobalMgr.shipsParams[heroCurrent - 1][1] - basic fire speed
		//GlobalMgr.shipsParams[heroCurrent - 1][2] - basic accuracy
		//GlobalMgr.shipsParams[heroCurrent - 1][3] - basic damage
		//GlobalMgr.shipsParams[heroCurrent - 1][4] - basic speed
		//GlobalMgr.shipsParams[heroCurrent - 1][5] - basic shield

		speed = GlobalMgr.shipsParams[heroCurrent - 1][4];
		// Each upgrade step adds 1 damage, cuts 0.01 s from the fire interval, cuts 0.5 degrees of
		// spread and adds 10 life. With 5 fire upgrades, a 0.3 s base interval becomes 0.25 s.
		// Upgrade counts come from GlobalMgr for every copy.
		damage = Mathf.RoundToInt(GlobalMgr.shipsParams[heroCurrent - 1][3]) + GameMgr.GlobalMgr.upgrades[heroCurrent - 1][3];
		fireSpeed = GlobalMgr.shipsParams[heroCurrent - 1][1] - 0.01f * GameMgr.GlobalMgr.upgrades[heroCurrent - 1][1];
		accuracy = GlobalMgr.shipsParams[heroCurrent - 1][2] - 0.5f * GameMgr.GlobalMgr.upgrades[heroCurrent - 1][2];
		life = Mathf.RoundToInt(GlobalMgr.shipsParams[heroCurrent - 1][0]) + 10 * GameMgr.GlobalMgr.upgrades[heroCurrent - 1][0];
		// maxLife is the cap for respawn life and for recovery.
		maxLife = life;
	}
	
	/// <summary>
	/// Owner only: overwrites the stats from initData with the boosters chosen in GameMgr, turns on
	/// double coins and double XP from GlobalMgr, and moves the ship from its parking spot to its
	/// spawn.
	/// </summary>
	public void reInit()
	{
		if (photonView.isMine)
		{
			if (GameMgr.boosterShield)
			{
				shield = maxShield;
				GlobalMgr.storeMgr.parseAnalyticsTrackEvent("booster_shield");
				Debug.Log("Booster: Shiel");
			}
			
			if (GameMgr.boosterFireSpeed)
			{
				fireSpeed = 0.15f;
				GlobalMgr.storeMgr.parseAnalyticsTrackEvent("booster_fire");
				Debug.Log("Booster: FireSpeed");
			}
			
			if (GameMgr.boosterSniper)
			{
				accuracy = 0.01f;
				GlobalMgr.storeMgr.parseAnalyticsTrackEvent("booster_sniper");
				Debug.Log("Booster: Sniper");
			}
			
			if (GameMgr.boosterDoubleLife)
			{
				// Doubles whatever maxLife holds at this moment, then fills life to the new
				// maximum.
				maxLife = maxLife + maxLife;
				life = maxLife;
				Debug.Log("Booster: DoubleLife");
			}
			
			if (GameMgr.boosterRecovery)
			{
				boosterRecovery = true;
				Debug.Log("Booster: Recovery");
			}
			
			if (GameMgr.boosterSpeed)
			{
				speed = 100f;
				Debug.Log("Booster: Speed");
			}
			
			if (GlobalMgr.doubleCoinsActive)
			{
				doubleCoinsActive = true;
			}
			
			if (GlobalMgr.doubleExpActive)
			{
				doubleXpActive = true;
			}
			
			transform.position = startPlayerPos;
		}
	}

	/// <summary>
	/// Only remote copies destroy their name label here.
	/// </summary>
	void OnDestroy()
	{
		if (!photonView.isMine)
		{
			if (nameObject != null)
			{
				Destroy (nameObject.gameObject);
				nameObject = null;
			}
		}
	}
	
	/// <summary>
	/// Each pressed direction sets a per-frame step; right overrides left and down overrides up
	/// when both are held. Any key resets GlobalMgr.disconnectTimer.
	/// </summary>
	private void updatePcControl()
	{
		speedX = 0;
		speedY = 0;

		if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
		{
			speedX = -speed * Time.deltaTime;
			GlobalMgr.disconnectTimer = 0;
		}

		if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
		{
			speedX = speed * Time.deltaTime;
			GlobalMgr.disconnectTimer = 0;
		}

		if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W))
		{
			speedY = speed * Time.deltaTime;
			GlobalMgr.disconnectTimer = 0;
		}

		if (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S))
		{
			speedY = -speed * Time.deltaTime;
			GlobalMgr.disconnectTimer = 0;
		}
		
		// Force is step times 1500. With speed 80 and a 0.02 s step, it is 1.6 times 1500, which
		// is 2400 units.
		GetComponent<Rigidbody>().AddForce(new Vector3(speedX * 1500, speedY * 1500, 0));
	}
	
	private void updateMobileControl()
	{
		if (joyPos.dragging)
		{
			speedX = speed * Time.deltaTime;

			// While the move joystick is dragged, a force of fixed size pushes the ship along the
			// joystick's angle in radians, however far the stick is pulled.
			GetComponent<Rigidbody>().AddForce(new Vector3(speedX * Mathf.Cos(joyPos.mAngle) * 1500, speedX * Mathf.Sin(joyPos.mAngle) * 1500, 0));
		}
	}
	
	private void updatePcRotation()
	{
		Vector3 mScreenPos = Camera.main.WorldToScreenPoint(transform.position);

		mDx = Input.mousePosition.x - mScreenPos.x;
		mDy = Input.mousePosition.y - mScreenPos.y;

		// Atan2 gives -180 to 180 degrees once converted, while eulerAngles.z runs from 0 to 360,
		// so the difference is wrapped below.
		mAngle = Mathf.Atan2(mDy, mDx);

		float targetAngle = mAngle / Mathf.PI * 180;
		float angle = transform.rotation.eulerAngles.z;

		float angleDiff = angle - targetAngle;

		// Wraps the difference into the range -180 to 180 so the ship turns the short way. At 350
		// degrees with a target of -10, the difference is 360, which wraps to 0.
		if (angleDiff > 180)
			angleDiff += -360;
		else if (angleDiff <= -180)
			angleDiff += 360;

		// Far from the target, torque grows with the error and has the opposite sign. Within 4
		// degrees the ship snaps to the target and 80% of its spin is removed.
		if (Mathf.Abs (angleDiff) > 4.0f)
		{
			GetComponent<Rigidbody>().AddTorque(new Vector3(0, 0, angleDiff * (-5000)));
		}
		else
		{
			GetComponent<Rigidbody>().MoveRotation(Quaternion.Euler(0, 0, targetAngle));
			GetComponent<Rigidbody>().angularVelocity = GetComponent<Rigidbody>().angularVelocity * 0.2f;
		}
	}
	
	private void updateMobileRotation()
	{
		// Same wrap and snap as updatePcRotation, aimed at the rotation joystick's angle in
		// degrees.
		float targetAngle = joyRot.angle;
		float angle = transform.rotation.eulerAngles.z;
		float angleDiff = angle - targetAngle;
		
		if (angleDiff > 180)
			angleDiff += -360;
		else if (angleDiff <= -180)
			angleDiff += 360;

		if (Mathf.Abs (angleDiff) > 4.0f)
		{
			GetComponent<Rigidbody>().AddTorque(new Vector3(0, 0, angleDiff * (-5000)));
		}
		else
		{
			GetComponent<Rigidbody>().MoveRotation(Quaternion.Euler(0, 0, targetAngle));
			GetComponent<Rigidbody>().angularVelocity = GetComponent<Rigidbody>().angularVelocity * 0.2f;
		}
	}
	
	/// <summary>
	/// The owner writes seven values each tick, and remote copies must read them in the same order
	/// and with the same types.
	/// </summary>
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		// Data sending from all devices.
		if (stream.isWriting)
		{
			stream.SendNext(transform.position);
			stream.SendNext(transform.rotation);
			stream.SendNext((int)life);
			stream.SendNext((bool)immortal);
			stream.SendNext(inUse);
			stream.SendNext((int)doubleDamage);
			stream.SendNext((int)shield);
		}
		// Data gettion for opponent devices.
		else
		{
			// Flags go into new* fields so UpdateLogic can act on changes; life and shield are
			// written straight in.
			correctPlayerPos = (Vector3)stream.ReceiveNext();
			correctPlayerRot = (Quaternion)stream.ReceiveNext();
			life = (int)stream.ReceiveNext();
			newImmortal = (bool)stream.ReceiveNext();
			newInUse = (bool)stream.ReceiveNext();
			newDoubleDamage = (int)stream.ReceiveNext();
			shield = (int)stream.ReceiveNext();

			fraction = 0;
			// speedX and speedY here hold the step from lastPlayerPos to the new position, not
			// input.
			speedX = correctPlayerPos.x - lastPlayerPos.x;
			speedY = correctPlayerPos.y - lastPlayerPos.y;
			
			nextPlayerPos = correctPlayerPos;
			nextPlayerPos.x += speedX;
			nextPlayerPos.y += speedY;

			// The next lerp starts from the pose shown now, so a late packet does not make the
			// ship jump.
			lastPlayerPos = transform.position;
			lastPlayerRot = transform.rotation;	
		}	
	}
	
	void setColor(Color _color)
	{		
		heroSprite.color = _color;
		// The glow always uses alpha 0.4, whatever alpha _color has.
		heroSprite.transform.Find("glow").GetComponent<tk2dSprite>().color = new Color(_color.r, _color.g, _color.b, 0.4f);
		heroSprite.transform.Find("bottomGlow").GetComponent<tk2dSprite>().color = _color;
	}

	
	[PunRPC]
	public void addCoin()
	{
		// Only the owner counts coins, 2 per pickup with double coins and 1 otherwise; any other
		// copy sends the call on to the owner.
		if (photonView.isMine)
		{
			if (doubleCoinsActive)
			{
				coins += 2;
			}
			else
			{
				coins += 1;
			}
			GlobalMgr.SoundMgr.playCoin();
		}
		else
		{
			photonView.RPC("addCoin", photonView.owner);
		}
	}
	
	/// <summary>
	/// Handles hits from GameMgr.enemies on the owner's copy. Immortal ships take no damage.
	/// </summary>
	[PunRPC]
	public void bulletHitEnemy(int _damage, int _expColor, int _enemyIndex)
	{
		if (photonView.isMine)
		{
			if (!immortal)
			{
				// Check if player has been destroyed.
				if (life > 0 && (life + shield - _damage) <= 0)
				{
					GlobalMgr.death++;
					GlobalMgr.totalDeath++;

					if (GlobalMgr.totalDeath >= 1 && !GlobalMgr.achFirstBlood)
					{
	                    GlobalMgr.achFirstBlood = GlobalMgr.submitAchievement("neon_firstblood", 100);
					}

					GlobalMgr.setPlayerProp("death", GlobalMgr.death);
					
					
					// The enemy that scored the kill gets its frag on the master client.
					rewardEnemy(_enemyIndex, transform.position.x, transform.position.y);
				}
				
				// Apply _damage to your player
				if (shield >= _damage)
				{
					shield -= _damage;
				}
				else
				{
					life = life + shield - _damage;
					shield = 0;
				}
				
				GameMgr.BloodMgr.addExp(this.transform.position.x, transform.position.y, _expColor);
			}
		}
		else
		{
			this.photonView.RPC("bulletHitEnemy", this.photonView.owner, _damage, _expColor, _enemyIndex);
		}
	}
	
	[PunRPC]
	private void rewardEnemy (int _enemyIndex, float _x, float _y)
	{
		// Runs addFrag on the enemy on the master client; other clients send the call to the
		// master.
		if (PhotonNetwork.isMasterClient)
		{
			GameMgr.enemies[_enemyIndex].addFrag(_x, _y);
		}
		else
		{
			this.photonView.RPC("rewardEnemy", PhotonNetwork.masterClient, _enemyIndex, _x, _y);
		}
	}
	
	// Bullet hit you from another device.
	[PunRPC]
	public void bulletHit(int _damage, PhotonPlayer _player, int _expColor)
	{
		// Same damage rules as bulletHitEnemy, for hits by another player. A forwarding copy names
		// its own client as the shooter.
		if (photonView.isMine)
		{
			if (!immortal)
			{
				// Check if player has been destroyed.
				if (life > 0 && (life + shield - _damage) <= 0)
				{
					GlobalMgr.death++;
					GlobalMgr.totalDeath++;

					if (GlobalMgr.totalDeath >= 1 && !GlobalMgr.achFirstBlood)
					{
		                GlobalMgr.achFirstBlood = GlobalMgr.submitAchievement("neon_firstblood", 100);
					}

					GlobalMgr.setPlayerProp("death", GlobalMgr.death);
					
					// Sent to the shooter's client, where addFrag updates the shooter's own
					// GlobalMgr.
					photonView.RPC("addFrag", _player, transform.position.x, transform.position.y);
				}
				
				// Apply _damage to your player
				if (shield >= _damage)
				{
					shield -= _damage;
				}
				else
				{
					life = life + shield - _damage;
					shield = 0;
				}
				
				GameMgr.BloodMgr.addExp(this.transform.position.x, transform.position.y, _expColor);
			}
		}
		else
		{
			this.photonView.RPC("bulletHit", this.photonView.owner, _damage, PhotonNetwork.player, _expColor);
		}
	}
	
	[PunRPC]
	private void playSoundExpl()
	{
		// The owner plays its own sound through SoundMgr, so this RPC, sent to All, sounds only on
		// other clients.
		if (!photonView.isMine)
		{
			this.GetComponent<AudioSource>().PlayOneShot(exp);
		}
	}
	
	[PunRPC]
	private void playSoundLaser()
	{
		if (!photonView.isMine)
		{
			// Opponents' laser sounds play at a random volume between 0.4 and 1.
			this.GetComponent<AudioSource>().PlayOneShot(laser, Random.Range(0.4f, 1f));
		}
	}
	
	// Add Frag by player.
	[PunRPC]
	public void addFrag(float _x, float _y)
	{
		// Credits a kill to whichever client runs it. The XP bonus depends on that client's own
		// hero, GameMgr.hero, not on this ship: 20 XP with double XP, 10 otherwise.
		GlobalMgr.kills++;
		GlobalMgr.totalKills++;
		
		GlobalMgr.setPlayerProp("kills", GlobalMgr.kills);

		if (GameMgr.hero.doubleXpActive)
		{
			GameMgr.addPlusOne("+20 XP", _x, _y);
			GameMgr.expEarned += 20;
		}
		else
		{
			GameMgr.addPlusOne("+10 XP", _x, _y);
			GameMgr.expEarned += 10;
		}
	}

	// Add doubledamage object.
	[PunRPC]
	public void setDoubleDamage(float _x, float _y)
	{
		// The owner turns on the 2x multiplier and any other copy sends the call on. Every copy
		// that runs this turns red.
		if (photonView.isMine)
		{
			GameMgr.addPlusOne(GameMgr.GlobalMgr._lang["doubledamage"], _x, _y);
			doubleDamage = 2;
			GlobalMgr.SoundMgr.playBonus();
		}
		else
		{
			photonView.RPC("setDoubleDamage", this.photonView.owner, _x, _y);
		}
		
		setColor(new Color(1f, 0.0f, 0.0f));
	}
	
	// Add shield object.
	[PunRPC]
	public void setShield(int _shield, float _x, float _y)
	{
		if (photonView.isMine)
		{	
			// A full shield ignores the pickup. The message shows only what fits: with maxShield
			// 50, shield 40 and a pickup of 25, it shows "+10 SHIELD" and the shield is capped at
			// 50.
			if (this.shield < maxShield)
			{
				if ((maxShield - shield) < _shield)
				{
					GameMgr.addPlusOne("+" + (maxShield - shield).ToString() + " SHIELD", _x, _y);
				}
				else
				{
					GameMgr.addPlusOne("+" + _shield.ToString() + " SHIELD", _x, _y);
				}
			
				this.shield = this.shield + _shield;
				if (this.shield > maxShield)
				{
					this.shield = maxShield;
				}
				GlobalMgr.SoundMgr.playShield();
			}
		}
		else
		{
			this.photonView.RPC("setShield", this.photonView.owner, _shield, _x, _y);
		}
	}
	
	// Disable immortal after firing.
	private void immortalDisable()
	{
		// Acts once per spawn: ends immortality, restores full alpha, and tints red if double
		// damage is active.
		if (immortal)
		{
			immortal = false;
			spriteColor.a = 1f;
			if (doubleDamage == 1)
			{
				setColor(spriteColor);
			}
			else
			{
				setColor(new Color(1f, 0.0f, 0.0f, 1f));
			}
		}
	}
	
	// Camera anim.
	private void cameraDeathAnim()
	{
		// Tweens the camera, after 0.3 s and over 1.2 s, to the ship's position at call time
		// clamped to the bounds; cameraDeathComplete runs when it ends.
		if(photonView.isMine)
		{			
			float coordY = transform.position.y;
			float coordX = transform.position.x;
			
			if (coordX < cameraBoundsX.x)
			{
				coordX = cameraBoundsX.x;
			}
			if (coordX > cameraBoundsX.y)
			{
				coordX = cameraBoundsX.y;
			}
			if (coordY < cameraBoundsY.x)
			{
				coordY = cameraBoundsY.x;
			}
			if (coordY > cameraBoundsY.y)
			{
				coordY = cameraBoundsY.y;
			}


			HOTween.To(_camera, 1.2f, new TweenParms()
			           .Prop("position", new Vector3(coordX, coordY, _camera.position.z))
			           .OnComplete(cameraDeathComplete)
			           .Delay(0.3f)
				       .Ease(EaseType.EaseInCubic));
		}
	}
	
	private void cameraDeathComplete()
	{
		// Clearing deathCam lets FixedUpdate resume controls and lets the ship fire again.
		deathCam = false;
		
		showHero();
	}
	
	private void hideHero()
	{
		// inUse goes into the stream, so remote copies hide too; the disabled collider stops hits
		// on the hidden ship.
		inUse = false;	

		heroSprite.gameObject.GetComponent<Renderer>().enabled = false;
		heroSprite.transform.Find("glow").gameObject.GetComponent<Renderer>().enabled = false;
		heroSprite.transform.Find("bottomGlow").gameObject.GetComponent<Renderer>().enabled = false;
		
		GetComponent<Collider>().enabled = false;

		nameObject.gameObject.SetActive(false);
	}
	
	private void showHero()
	{
		inUse = true;
		
		heroSprite.gameObject.GetComponent<Renderer>().enabled = true;
		heroSprite.transform.Find("glow").gameObject.GetComponent<Renderer>().enabled = true;
		heroSprite.transform.Find("bottomGlow").gameObject.GetComponent<Renderer>().enabled = true;
		
		GetComponent<Collider>().enabled = true;

		nameObject.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Controls and camera for the owner, run from FixedUpdate.
	/// </summary>
	private void controlUpdate()
	{
		// Mobile control
		if (platformPC)
		{
			updatePcControl();
			updatePcRotation();
		}
		else
		{
			updateMobileControl();
			updateMobileRotation();
		}
		
		// Camera controlling
		float lerpVal = 4.0f * Time.deltaTime;
				
		// Moves the camera part of the way to the ship each step. With a 0.02 s step, lerpVal is
		// 0.08, so the camera covers 8% of the gap.
		float coordY = (_camera.position.y * (1 - lerpVal)) + (transform.position.y * lerpVal);
		float coordX = (_camera.position.x * (1 - lerpVal)) + (transform.position.x * lerpVal);
		
		if (coordX < cameraBoundsX.x)
		{
			coordX = cameraBoundsX.x;
		}
		if (coordX > cameraBoundsX.y)
		{
			coordX = cameraBoundsX.y;
		}
		if (coordY < cameraBoundsY.x)
		{
			coordY = cameraBoundsY.x;
		}
		if (coordY > cameraBoundsY.y)
		{
			coordY = cameraBoundsY.y;
		}
		
		_camera.position = new Vector3(coordX, coordY, _camera.position.z);

		nameObject.position = new Vector3(transform.position.x, transform.position.y, 300f);
		
		if (!slowDevice)
		{
			// The background moves with 12% of the camera position for parallax; slow devices skip
			// it.
			backgroundRoot.localPosition = new Vector3(coordX * 0.12f, coordY * 0.12f, 987f);
		}
	}
	
	// In game loop
	void FixedUpdate()
	{
		// Controls run only for the owner, outside the death camera, during a live, unpaused round
		// after the pre-round menu closes.
		if (photonView.isMine && !deathCam && GameMgr.roundStarted && !GameMgr.roundEnded && !GameMgr.paused && GameMgr.preRoundMenuClosed)
		{
			controlUpdate();
		}
	}
	
	// Update
	void Update()
	{
		if (GameMgr.roundStarted && !GameMgr.roundEnded && !GameMgr.paused && GameMgr.preRoundMenuClosed)
		{
			UpdateLogic();
		}
	}
	
	void UpdateLogic()
	{
		// Fire timer runs on every copy but is read only on the owner.
		fireTimer += Time.deltaTime;
		
		if (photonView.isMine)
		{
			immortalTimer += Time.deltaTime;

			if (immortalTimer >= 3 && immortal)
			{
				immortalDisable();
			}
			
			// Death
			if (life <= 0)
			{
				// Death: refills life, and the shield too if the shield booster is on, starts 3 s
				// of immortality and the camera pan, and hides the ship. It then plays effects,
				// respawns the ship and drops 7 coins at the death spot, plus the double damage
				// object if that was active.
				life = maxLife;
				if (GameMgr.boosterShield)
				{
					shield = maxShield;
				}
				
				immortal = true;
				immortalTimer = 0;
				
				// Camera anim
				deathCam = true;
				cameraDeathAnim();
				
				hideHero();
				
				GameObject flare = GameObject.Find("flare");
				tk2dSprite flareSprite = flare.GetComponent<tk2dSprite>();

				flareSprite.scale = new Vector3 (0,0,0);
				
				flare.transform.position = transform.position;
				// Flare grows to scale 2 in 0.1 s, then shrinks to 0 over 0.2 s starting at 0.11
				// s.
				HOTween.To(flareSprite, 0.1f, new TweenParms().Prop ("scale", new Vector3(2f, 2f, 2f)));
				HOTween.To(flareSprite, 0.2f, new TweenParms().Prop ("scale", new Vector3(0f, 0f, 0f)).Delay(0.11f));

				// Play bomb sound //
				GameMgr.GlobalMgr.SoundMgr.playExp();
				photonView.RPC("playSoundExpl", PhotonTargets.All);

				// Player blood
				GameMgr.BloodMgr.addExp(transform.position.x, transform.position.y, heroType);
				
				Vector2 explodePos = new Vector2(transform.position.x, transform.position.y);
				
				// Respawn at random pos
				int spawnIndex = Random.Range(0, GameMgr.spawnPoints.Count);
				// Respawns within 120 units on each axis of a random spawn point; spawnPoints must
				// not be empty.
				Vector3 randPos = new Vector3(GameMgr.spawnPoints[spawnIndex].x + Random.Range(-120f, 120f), GameMgr.spawnPoints[spawnIndex].y + Random.Range(-120f, 120f), posZ);
				transform.position = randPos;
				
				// Spawn 7 coins
				GameMgr.CoinsMgr.addCoins(7, explodePos.x, explodePos.y);
				
				if (doubleDamage == 2)
				{
					GameMgr.doubleDamageObject.spawn(explodePos.x, explodePos.y);
				}
				doubleDamage = 1;
				
				// Set color
				setColor(spriteColor);
			}

			// && binds tighter than ||, so the test reads as mouse without mobile, or the rotation
			// joystick dragged on mobile.
			if (!mobile && Input.GetMouseButton (0) || mobile && joyRot.dragging)
			{
				GlobalMgr.disconnectTimer = 0;
				
				if (fireTimer >= fireSpeed && !deathCam)
				{
					GlobalMgr.SoundMgr.playLaser();
					
					// Play sound for opponents
					photonView.RPC("playSoundLaser", PhotonTargets.All);

					// Firing ends spawn immortality early.
					immortalDisable();
					
					if (BulletsMgr == null)
					{
						BulletsMgr = GameMgr.BulletsMgr;
					}
					
					fireTimer = 0;

					Color dmgColor = spriteColor;
					
					if (doubleDamage == 1)
					{
						dmgColor = spriteColor;
					}
					
					if (doubleDamage == 2)
					{
						dmgColor = new Color(1f, 0f, 0f, 1f);
					}

					Quaternion bulletRotation;
					
					// Bullet spawn //
					// bulletStart_1
					bulletRotation = Quaternion.Euler(0, 0, transform.rotation.eulerAngles.z + Random.Range(-accuracy, accuracy));
					// Two bullets, each with its own random spread within accuracy degrees; the
					// last argument marks bullets with doubled damage.
					BulletsMgr.fireBullet(bulletStart_1.position, bulletRotation, damage * doubleDamage, (doubleDamage == 1 ? false : true));
					
					// bulletStart_2
					bulletRotation = Quaternion.Euler(0, 0, transform.rotation.eulerAngles.z + Random.Range(-accuracy, accuracy));
					BulletsMgr.fireBullet(bulletStart_2.position, bulletRotation, damage * doubleDamage, (doubleDamage == 1 ? false : true));
				}
			}
			
			if (doubleDamage == 2)
			{
				pingDoubleDamageTimer += Time.deltaTime;
				// While double damage is active, the object is pinged once per second.
				if (pingDoubleDamageTimer >= 1)
				{
					pingDoubleDamageTimer = 0;
					GameMgr.doubleDamageObject.pingDobleD();
				}
			}
			
			// Booster recovery
			if (boosterRecovery)
			{
				recoveryTimer += Time.deltaTime;
				
				// Recovery adds 2 life and 2 shield every 0.25 s, which is 8 per second each,
				// capped at their maxima.
				if (recoveryTimer >= 0.25f)
				{
					recoveryTimer = 0;
					life += 2;
					if (life > maxLife)
					{
						life = maxLife;
					}
					shield += 2;
					if (shield > maxShield)
					{
						shield = maxShield;
					}
				}
			}
		}
		// Smooth moving of ship. Uselerp is used to synchronize position of opponents hero.
		else
		{
			if (lerpPos)
			{
				fraction = fraction + Time.deltaTime;
				// The lerp reaches 1 after one send interval and is clamped there. With sendRate
				// 20, the copy arrives in 0.05 s and stays on the received pose until the next
				// packet.
				transform.position = Vector3.Lerp(lastPlayerPos, correctPlayerPos, fraction * sendRate);
				transform.rotation = Quaternion.Lerp(lastPlayerRot, correctPlayerRot, fraction * sendRate);	
			}
			else
			{
				transform.position = correctPlayerPos;
				transform.rotation = correctPlayerRot;
			}
			
			nameObject.position = new Vector3(transform.position.x, transform.position.y, 300f);
			
			// The color changes only when the received multiplier differs from the current one.
			if (newDoubleDamage == 1 && doubleDamage == 2)
			{
				setColor(spriteColor);
			}
			if (newDoubleDamage == 2 && doubleDamage == 1)
			{
				setColor(new Color(1f, 0f, 0f));
			}
			 
			doubleDamage = newDoubleDamage;
			
			// Immortality ending on the owner restores the remote copy's color and alpha once.
			if (immortal && !newImmortal)
			{
				immortalDisable();
			}
			immortal = newImmortal;
			
			// Hides or shows the remote copy when the owner's inUse flips.
			if (!newInUse && inUse)
			{
				hideHero();
			}
			
			if (newInUse && !inUse)
			{
				showHero();
			}
			
			inUse = newInUse;
		}
		
		// Immortal Anim
		if (immortal)
		{
			// Alpha moves 3 per second and bounces between 0.1 and 1, so one sweep takes 0.3 s.
			// This runs on owner and remote copies alike.
			spriteColor.a += (3 * Time.deltaTime * immortalAnimDirection);
			if (spriteColor.a < 0.1f || spriteColor.a > 1f)
			{
				if (spriteColor.a > 1f)
				{
					spriteColor.a = 1f;
				}
				if (spriteColor.a < 0.1f)
				{
					spriteColor.a = 0.1f;
				}
				immortalAnimDirection = immortalAnimDirection * -1;
			}
			
			heroSprite.color = spriteColor;
		}
		
	}
}
