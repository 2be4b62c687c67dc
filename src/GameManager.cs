using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

/// <summary>
/// Runs a match in a level scene: spawns the hero and the bots, shows the booster screen before
/// the round, the round timer, and the results after it, then goes back to the room.
/// Scene objects it looks up by name: GlobalManager, guiCamera, BulletsManager,
/// BulletsManagerEnemy, spawnPoints (its children are the points), ddPoint, backgroundRoot,
/// joyPos, joyRot, timer, pauseMenu, preRoundMenu (children label, start_text, coins_label,
/// coins_text, btn_booster_1..3/label) and postRoundMenu (children label, kills_text,
/// coinsmatch_label, coinsmatch_text, coinstotal_label, coinstotal_text, bonusexp/label,
/// bonusexp/text, bonusdaily/label, bonusdaily/text).
/// Prefabs: hero and enemy (PhotonNetwork), plusOne, bullet (BulletsManager).
/// </summary>
public class GameManager : MonoBehaviour {
	public GlobalManager GlobalMgr;

	public int sendRate = 30;

	public Hero hero;
	public Enemy[] enemies = new Enemy[5];

	public BulletsManager BulletsMgr;
	public BulletsManagerEnemy BulletsMgrEne;
	public CoinsManager CoinsMgr;
	public BloodManager BloodMgr;

	public PowerUp doubleDamageObject;
	public bool doubleDamageAvailable;

	public List<Vector2> spawnPoints = new List<Vector2>();
	public Vector2 ddPoint;
	public Vector2 cameraBoundsX = new Vector2(-1500f, 1500f);
	public Vector2 cameraBoundsY = new Vector2(-1200f, 1200f);
	public Transform backgroundRoot;

	public GameObject joyPos;
	public GameObject joyRot;

	public bool roundStarted;
	public bool roundEnded;
	public bool paused;
	public bool preRoundMenuClosed;

	public int expEarned;

	// Boosters: each slot holds one of two boosters, type 1 the first, 2 the second.
	public int boostersSelected;
	public int boosterSlot1Type = 1;
	public int boosterSlot2Type = 1;
	public int boosterSlot3Type = 1;
	public bool boosterShield;
	public bool boosterRecovery;
	public bool boosterFireSpeed;
	public bool boosterDoubleLife;
	public bool boosterSniper;
	public bool boosterSpeed;

	private float roundTimer;
	private float preRoundTime;
	private float roundTime;
	private float postRoundTime;
	private float roomPropsUpdateTimer;
	private bool matchLeft;

	private GameObject preRoundMenu;
	private GameObject pauseMenu;
	private GameObject postRoundMenu;
	private tk2dTextMesh timerText;

	private List<PlusOne> plusOnes = new List<PlusOne>();
	private int lastPlusOne;

	/// <summary>
	/// Needs the named scene objects and float values for preRoundTime, roundTime and postRoundTime
	/// in GlobalMgr.roomProps; the (float) casts throw on any other boxed type.
	/// </summary>
	void Awake () {
		GlobalMgr = GameObject.Find("GlobalManager").GetComponent<GlobalManager>();
		GlobalMgr.gameManager = this;
		GlobalMgr.gamePlayed = true;
		GlobalMgr.guiCam = GameObject.Find("guiCamera").GetComponent<Camera>();

		sendRate = GlobalMgr.sendRate;

		GlobalMgr.kills = 0;
		GlobalMgr.death = 0;
		GlobalMgr.setPlayerProp("kills", 0);
		GlobalMgr.setPlayerProp("death", 0);

		BulletsMgr = GameObject.Find("BulletsManager").GetComponent<BulletsManager>();
		BulletsMgrEne = GameObject.Find("BulletsManagerEnemy").GetComponent<BulletsManagerEnemy>();

		Transform points = GameObject.Find("spawnPoints").transform;
		for (int i = 0; i < points.childCount; i++) {
			// Start picks spawns from this list, so a scene with no spawn point children makes
			// spawnPosition throw.
			spawnPoints.Add(new Vector2(points.GetChild(i).position.x, points.GetChild(i).position.y));
		}
		Transform dd = GameObject.Find("ddPoint").transform;
		ddPoint = new Vector2(dd.position.x, dd.position.y);

		backgroundRoot = GameObject.Find("backgroundRoot").transform;
		joyPos = GameObject.Find("joyPos");
		joyRot = GameObject.Find("joyRot");

		timerText = GameObject.Find("timer").GetComponent<tk2dTextMesh>();
		preRoundMenu = GameObject.Find("preRoundMenu");
		pauseMenu = GameObject.Find("pauseMenu");
		postRoundMenu = GameObject.Find("postRoundMenu");
		pauseMenu.SetActive(false);
		postRoundMenu.SetActive(false);

		GameObject plusOneRes = Resources.Load("plusOne") as GameObject;
		// A pool of five: addPlusOne uses them in turn, so the sixth call reuses the first one.
		for (int i = 0; i < 5; i++) {
			plusOnes.Add(Instantiate(plusOneRes).GetComponent<PlusOne>());
		}

		preRoundTime = (float)GlobalMgr.roomProps["preRoundTime"];
		roundTime = (float)GlobalMgr.roomProps["roundTime"];
		postRoundTime = (float)GlobalMgr.roomProps["postRoundTime"];

		// The integer Random.Range excludes its maximum, so each slot gets 1 or 2.
		boosterSlot1Type = Random.Range(1, 3);
		boosterSlot2Type = Random.Range(1, 3);
		boosterSlot3Type = Random.Range(1, 3);
	}

	void Start () {
		PhotonNetwork.Instantiate("hero", spawnPosition(), Quaternion.identity, 0);

		// The master fills the empty seats with bots, one bot less for each other player.
		if (PhotonNetwork.isMasterClient) {
			// Five bots are always created, then one is disabled per other player; if all five
			// start active, three players leave bots 0 to 2.
			for (int i = 0; i < 5; i++) {
				GameObject enemyObj = PhotonNetwork.InstantiateSceneObject("enemy", spawnPosition(), Quaternion.identity, 0, null);
				enemies[i] = enemyObj.GetComponent<Enemy>();
				enemies[i].FakePlayerIndex = i;
			}
			// Starts at 1 because playerList includes the master itself.
			for (int i = 1; i < PhotonNetwork.playerList.Length; i++) {
				removeEnemy();
			}
		}

		reInitPreScreen();
	}

	// A random spot near a random spawn point, as Enemy.enableEnemy picks one.
	Vector3 spawnPosition () {
		Vector2 point = spawnPoints[Random.Range(0, spawnPoints.Count)];
		return new Vector3(point.x + Random.Range(-120f, 120f), point.y + Random.Range(-120f, 120f), 500f);
	}

	/// <summary>
	/// Disables the active bot with the highest index; does nothing when none is active.
	/// </summary>
	public void removeEnemy () {
		for (int i = enemies.Length - 1; i >= 0; i--) {
			if (enemies[i] != null && enemies[i]._active) {
				enemies[i].disableEnemy();
				return;
			}
		}
	}

	/// <summary>
	/// Re-enables the inactive bot with the lowest index; does nothing when all are active.
	/// </summary>
	public void addEnemy () {
		for (int i = 0; i < enemies.Length; i++) {
			if (enemies[i] != null && !enemies[i]._active) {
				enemies[i].enableEnemy();
				return;
			}
		}
	}

	public void addPlusOne (string _text, float _x, float _y) {
		plusOnes[lastPlusOne].animate(_text, _x, _y);
		lastPlusOne++;
		// Wraps to 0, cycling through the pool.
		if (lastPlusOne == plusOnes.Count) lastPlusOne = 0;
	}

	/// <summary>
	/// Toggles; endRound hides the menu but leaves paused as it was.
	/// </summary>
	public void setPause () {
		paused = !paused;
		pauseMenu.SetActive(paused);
	}

	public void setSoundMuteForEnemise (bool _mute) {
		for (int i = 0; i < enemies.Length; i++) {
			if (enemies[i] != null) {
				enemies[i].GetComponent<AudioSource>().mute = _mute;
			}
		}
	}

	/// <summary>
	/// Redraws the booster screen: the two boosters of each slot are 1 to 3 (type 1) or 4 to 6
	/// (type 2), so slot 1 type 2 shows booster4.
	/// </summary>
	public void reInitPreScreen () {
		Transform menu = preRoundMenu.transform;
		menu.Find("label").GetComponent<tk2dTextMesh>().text = GlobalMgr._lang["selectbooster"];
		menu.Find("btn_booster_1/label").GetComponent<tk2dTextMesh>().text = GlobalMgr._lang["booster" + (boosterSlot1Type == 1 ? 1 : 4)];
		menu.Find("btn_booster_2/label").GetComponent<tk2dTextMesh>().text = GlobalMgr._lang["booster" + (boosterSlot2Type == 1 ? 2 : 5)];
		menu.Find("btn_booster_3/label").GetComponent<tk2dTextMesh>().text = GlobalMgr._lang["booster" + (boosterSlot3Type == 1 ? 3 : 6)];
		menu.Find("coins_label").GetComponent<tk2dTextMesh>().text = GlobalMgr._lang["coinsavailable"];
		menu.Find("coins_text").GetComponent<tk2dTextMesh>().text = GlobalMgr.coins.ToString();
	}

	public void preScreenConsAnimate () {
		Transform coinsText = preRoundMenu.transform.Find("coins_text");
		// Starts at half size and bounces back to full size over 0.5 s.
		coinsText.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		HOTween.To(coinsText, 0.5f, new TweenParms().Prop("localScale", new Vector3(1f, 1f, 1f)).Ease(EaseType.EaseOutElastic));
	}

	void startRound () {
		preRoundMenuClosed = true;
		preRoundMenu.SetActive(false);
		roundStarted = true;
		// Update calls this only once hero has been set, since it calls hero.reInit.
		hero.reInit();
	}

	/// <summary>
	/// Adds the match's coins and XP, with a skill point for each level gained as Enemy.saveData
	/// counts levels, and the daily bonus; then saves and shows the results.
	/// </summary>
	void endRound () {
		roundEnded = true;
		postRoundMenu.SetActive(true);
		pauseMenu.SetActive(false);
		Transform menu = postRoundMenu.transform;

		// Match coins are added before the daily bonus, so coinstotal_text includes the 100 bonus.
		GlobalMgr.coins += hero.coins;

		float expCurrent = expEarned;
		float expLevel = GlobalMgr.expLevel;
		float expSource = GlobalMgr.expCurrent;
		int addLevel = 0;
		// Strictly greater: reaching the threshold exactly gives no level. Each level needs 20%
		// more XP. Example: expLevel 100, stored 30, earned 150: 180 > 100, so one level, 80 XP
		// carried, next threshold 120.
		while (expSource + expCurrent > expLevel) {
			expCurrent = expCurrent - expLevel + expSource;
			expLevel += expLevel * 0.2f;
			expSource = 0;
			addLevel++;
		}
		GlobalMgr.level += addLevel;
		GlobalMgr.skillPoints += addLevel;
		GlobalMgr.expLevel = expLevel;
		GlobalMgr.expCurrent = expCurrent + expSource;
		if (addLevel > 0) GlobalMgr.setPlayerProp("level", GlobalMgr.level);

		// The bonus panel shows only on the first level-up ever; firstTimeLevelUp then stays true.
		menu.Find("bonusexp").gameObject.SetActive(addLevel > 0 && !GlobalMgr.firstTimeLevelUp);
		if (addLevel > 0 && !GlobalMgr.firstTimeLevelUp) {
			GlobalMgr.firstTimeLevelUp = true;
			menu.Find("bonusexp/label").GetComponent<tk2dTextMesh>().text = GlobalMgr._lang["bonusexp"];
			menu.Find("bonusexp/text").GetComponent<tk2dTextMesh>().text = GlobalMgr._lang["bonusexptext"];
		}

		bool daily = GlobalMgr.checkDailyReward();
		menu.Find("bonusdaily").gameObject.SetActive(daily);
		if (daily) {
			GlobalMgr.coins += 100;
			menu.Find("bonusdaily/label").GetComponent<tk2dTextMesh>().text = GlobalMgr._lang["bonusdaily"];
			menu.Find("bonusdaily/text").GetComponent<tk2dTextMesh>().text = GlobalMgr._lang["bonusdailytext"];
		}

		menu.Find("label").GetComponent<tk2dTextMesh>().text = GlobalMgr._lang["matchresult"];
		menu.Find("kills_text").GetComponent<tk2dTextMesh>().text = GlobalMgr.kills + " / " + GlobalMgr.death;
		menu.Find("coinsmatch_label").GetComponent<tk2dTextMesh>().text = GlobalMgr._lang["coinsmatch"];
		menu.Find("coinsmatch_text").GetComponent<tk2dTextMesh>().text = hero.coins.ToString();
		menu.Find("coinstotal_label").GetComponent<tk2dTextMesh>().text = GlobalMgr._lang["coinstotal"];
		menu.Find("coinstotal_text").GetComponent<tk2dTextMesh>().text = GlobalMgr.coins.ToString();

		GlobalMgr.roundsPlayed++;
		GlobalMgr.firstTimePlay = false;
		GlobalMgr.submitScore(GlobalMgr.totalKills);
		GlobalMgr.submitAchKillsCount(false);
		GlobalMgr.saveGame();
	}

	void Update () {
		// The master counts the match time and publishes it every 0.2 s; the others copy it.
		if (PhotonNetwork.isMasterClient) {
			roundTimer += Time.deltaTime;
			roomPropsUpdateTimer += Time.deltaTime;
			// Reset to zero, not reduced by 0.2, so sends come at least 0.2 s apart. Offline the
			// props are updated but never sent.
			if (roomPropsUpdateTimer >= 0.2f) {
				roomPropsUpdateTimer = 0f;
				GlobalMgr.roomProps["roundTimer"] = roundTimer;
				GlobalMgr.roomProps["roundStarted"] = roundStarted;
				GlobalMgr.roomProps["roundEnded"] = roundEnded;
				if (!GlobalMgr.offlineMode) {
					PhotonNetwork.room.SetCustomProperties(GlobalMgr.roomProps);
				}
			}
		} else if (PhotonNetwork.inRoom && PhotonNetwork.room.customProperties["roundTimer"] != null) {
			roundTimer = (float)PhotonNetwork.room.customProperties["roundTimer"];
		}

		if (!roundStarted && roundTimer >= preRoundTime && hero != null) {
			startRound();
		}
		// roundEnded makes this run once.
		if (roundStarted && !roundEnded && roundTimer >= preRoundTime + roundTime) {
			endRound();
		}

		if (!roundStarted) {
			// Whole seconds left, rounded down: preRoundTime 10 at roundTimer 3.4 shows 6.
			preRoundMenu.transform.Find("start_text").GetComponent<tk2dTextMesh>().text = GlobalMgr._lang["beginsin"] + "\n" + Mathf.FloorToInt(preRoundTime - roundTimer);
		} else if (!roundEnded) {
			timerText.text = GlobalMgr._lang["beginsmatch"] + "\n" + Mathf.FloorToInt(preRoundTime + roundTime - roundTimer);
		} else {
			timerText.text = string.Empty;
		}

		// matchLeft makes the scene load once; online only the master loads the room.
		if (roundEnded && !matchLeft && roundTimer >= preRoundTime + roundTime + postRoundTime) {
			matchLeft = true;
			if (GlobalMgr.offlineMode) {
				Application.LoadLevel("room");
			} else if (PhotonNetwork.isMasterClient) {
				PhotonNetwork.LoadLevel("room");
			}
		}
	}
}
