/*
 * Keeps the player's persistent state in one object that lives across scene loads: progress,
 * currency, ship tables, timed boosts and offers, saved through ObscuredPrefs and restored at
 * startup. Awake sets up components and sound. Start then seeds the Photon room and player
 * property tables, with initData laying down defaults and overwriting them from a save if one
 * exists, before Start may grant a timed offer, count the launch and save. Update drops an idle
 * connection, keeps a five-sample ping average published as a player property, refreshes boost and
 * offer countdown strings, and forwards touches to hit colliders as messages. Photon callbacks
 * switch to offline mode when a connection fails, and disconnects go through disconnectPhoton,
 * which returns to the main menu.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using CodeStage.AntiCheat.ObscuredTypes;
using Random = UnityEngine.Random;

public class GlobalManager : Photon.MonoBehaviour {
	[HideInInspector]
	public MenuManager MenuMgr;
	public bool nameEntered;
	
	
	/// <summary>
	/// NonSerialized, so an inspector value cannot replace 30; Start applies it to both Photon send
	/// rates.
	/// </summary>
	[System.NonSerialized]
	public int sendRate = 30;
	
	/// <summary>
	/// Created in Start with the round timing keys and their default values.
	/// </summary>
	public ExitGames.Client.Photon.Hashtable roomProps;
	private float roomPropsUpdateTimer = 0;
	
	/// <summary>
	/// The table published as this client's Photon custom properties; setPlayerProp edits one key
	/// and republishes the whole table.
	/// </summary>
	private ExitGames.Client.Photon.Hashtable playerProps;
	
	[System.NonSerialized]
	public string playerName = string.Empty;
	
	/// <summary>
	/// Seconds since the last ping sample; Update takes a sample each time this reaches one second.
	/// </summary>
	private float pingUpdateTimer = 0;
	
	/// <summary>
	/// Five-slot ring of ping samples, seeded with 600 in initData; pingsCollectionCurrentPos is
	/// the next slot to overwrite and wraps from 4 to 0.
	/// </summary>
	private List<int> pingsCollection = new List<int>();
	private int pingsCollectionCurrentPos = 0;
	/// <summary>
	/// Starts at 600 to match the seeded samples, so the average is high until real readings
	/// replace them.
	/// </summary>
	public int averagePing = 600;
	
	/// <summary>
	/// Set to 0 when Photon reports a ping of 0 and incremented right after, so it counts samples
	/// since the last zero reading, that one included.
	/// </summary>
	public int pingCounter = 0;
	
	public RoomManager roomManager;
	public GameManager gameManager;
	
	
	public StoreManager storeMgr;
	
	public Camera guiCam;
	
	public SoundManager SoundMgr;
	
	public bool offlineMode;
	
	public bool firstTimeLevelUp;
	
	/// <summary>
	/// Seconds since the last touch; Update resets it on any touch and disconnects once it reaches
	/// 60 while connected.
	/// </summary>
	public float disconnectTimer;
	
	public string appVersion;
	
	public bool inRoomMenu;
	
	/// <summary>
	/// Grows by frame time in Update and is set back to 300 at the end of Start.
	/// </summary>
	public float promocodeTimer = 300f;
	
	//Save vars:
	public ObscuredInt roundsPlayed = 0;
	/// <summary>
	/// Start reads this count to gate offers before it increments and saves it.
	/// </summary>
	public ObscuredInt appLaunch = 0;
	
	public int heroType = 1;
	public int heroLevel = 1;
	public int heroCurrent = 1;
	
	
	
	//Score:
	public  ObscuredInt kills = 0;
	public  ObscuredInt death = 0;
	public  ObscuredInt totalKills = 0;
	public  ObscuredInt totalDeath = 0;
	
	//Parameters:
	public  ObscuredInt health = 0;
	public  ObscuredInt maxHealth = 0;
	public  ObscuredFloat fireSpeed = 0;
	public  ObscuredFloat accuracy = 0;
	public  ObscuredInt damage = 0;
	
	//Exp:
	public  ObscuredInt level = 0;
	public  ObscuredFloat expCurrent = 0;
	public  ObscuredFloat expLevel = 0;
	
	//Ec
	public  ObscuredInt coins = 0;
	/// <summary>
	/// Saved and loaded with the other progress values under the key "skillPoints".
	/// </summary>
	public  ObscuredInt skillPoints = 0;
	public  ObscuredBool doubleCoinsActive = false;
	/// <summary>
	/// Holds DateTime.ToBinary written as a decimal string; Update parses it back with
	/// Convert.ToInt64 and DateTime.FromBinary to run a 24-hour countdown.
	/// </summary>
	private  string doubleCoinsBuyDate;
	public string doubleCoinsLeftTime = "0:00";
	public  ObscuredBool doubleExpActive = false;
	private  string doubleExpBuyDate;
	public string doubleExpLeftTime = "0:00";
	
	/// <summary>
	/// Paces the countdown refresh in Update to every half second.
	/// </summary>
	private float doubleCoinsTimer = 0;
	/// <summary>
	/// Flipped on each refresh, so the countdown separator alternates between ':' and a space and
	/// appears to blink.
	/// </summary>
	private bool twoDotsActive = true;
	
	//Offers:
	public bool offerBonusCoinsActive;
	private bool offerBonusCoinsShown;
	public bool offerX2X2Active;
	private bool offerX2X2Shown;
	/// <summary>
	/// Both offer start times use the same binary-date string format as the boost dates; initData
	/// presets them to six days back.
	/// </summary>
	private string offerBonusCoinsStartTime = string.Empty;
	private string offerX2X2StartTime = string.Empty;
	/// <summary>
	/// Shared by both offers; when both are active, the bonus coins countdown is written last and
	/// is what remains.
	/// </summary>
	public string offerLeftTime = "00:00";
	private bool offerDotsActive = true;
	
	//Upgrades:
	public List< List<ObscuredInt> > upgrades
		= new List<List<ObscuredInt> >();
	
	/// <summary>
	/// One flag per ship; initData opens only the first, and the save and load loops read indices 0
	/// to 11, so the list needs at least twelve entries.
	/// </summary>
	public List<ObscuredBool> shipsOpened
		= new List<ObscuredBool>();
	
	/// <summary>
	/// Index-aligned with shipsNames; the twelve prices repeat the pattern 0 or 1000, then 5000,
	/// then 9000 for each group of three ships.
	/// </summary>
	public List<ObscuredInt> shipsPrice
	= new List<ObscuredInt>();
	
	/// <summary>
	/// Twelve rows of six values each, the same count as the ranges in paramsMinMax.
	/// </summary>
	public List<List<ObscuredFloat>> shipsParams
	= new List<List<ObscuredFloat>>();
	
	//parameter min/max ranges
	public List<ObscuredVector2> paramsMinMax
	= new List<ObscuredVector2>();
	
	public List<string> shipsNames
		= new List<string>();
	
	/// <summary>
	/// Start fills this with five entries; disconnectPhoton loops over indices 0 to 4 and needs all
	/// of them present.
	/// </summary>
	public List<FakePlayer> fakePlayers
		= new List<FakePlayer>();
	
	
	
	
	
	
	
	/// <summary>
	/// Seven display strings added in Awake; consumers read them by index, so their order matters.
	/// </summary>
	public List<string> shopPrices
		= new List<string>();
	
	
	private void Awake() {
		Debug.Log("GlobalManager Awake");
		gameObject.name = "GlobalManager";
		
		
		
		Application.targetFrameRate = 60;
		// Keeps this object, and every value held in it, alive through the Application.LoadLevel
		// calls made in this class.
		DontDestroyOnLoad(this);
		
		
		storeMgr = GetComponent<StoreManager>();
		
		// Touch handling in Update is skipped while this camera is null.
		guiCam = Camera.main;
		
		
		_locManager = GetComponent<LocalizationManager> ();
		// The English dictionary from LocalizationManager becomes the active string table.
		_lang = _locManager._en;
		
		
		
		offlineMode = false;
		
		platformPC = false;
		
		slowDevice = false;
		
		// With the flag forced off, the FPSDisplay component is always disabled; the object must
		// carry that component, or GetComponent returns null and the next lines throw.
		_debugBuild = false;
		if (!_debugBuild) {
			FPSDisplay _scriptFPS = gameObject.GetComponent<FPSDisplay>();
			_scriptFPS.enabled = false;
		}
		
		// The sound manager prefab is loaded from Resources and instantiated here, in Awake,
		// because initData, called from Start, mutes its AudioSource.
		GameObject SndMgrObj = Resources.Load("SoundManager") as GameObject;
		SoundMgr = Instantiate(SndMgrObj).GetComponent<SoundManager>();
		
		
		shopPrices.Add("$0.99");
		shopPrices.Add("$2.99");
		shopPrices.Add("$4.99");
		shopPrices.Add("$9.99");
		shopPrices.Add("$4.99");
		shopPrices.Add("$4.99");
		shopPrices.Add("$6.99");
	}
	
	
	
	
	
	public Color colorType = Color.white;
	
	public Color colorType1;
	public Color colorType2;
	public Color colorType3;
	public Color colorGreen = new Color(0.396f,1.0f,0f);
	public Color colorYellow = new Color(1f,0.95f,0f);
	public Color colorRed = new Color(1f,0f,0f);
	
	public bool needChartboostAnyway = false;
	
	
	
	
	public bool platformPC = true;
	
	public int showMenuType = 1;
	
	public bool firstTimePlay = true;
	
	public bool soundEnabled = true;
	
	public ObscuredBool adsEnabled = true;
	
	
	
	private void Start()
	{
		Debug.Log("GlobalManager Start");
		
		appVersion = "2.5.0";
		Debug.Log("Date: "+System.DateTime.Now.ToLongDateString());
		
		
		
		// Both the general send rate and the serialize rate use the same value, 30 unless set in
		// code before Start.
		PhotonNetwork.sendRate = sendRate;
		PhotonNetwork.sendRateOnSerialize = sendRate;
		
		
		roomProps = new ExitGames.Client.Photon.Hashtable();
		
		roomProps.Add("timeToStart", 10f);
		roomProps.Add("roundTime", 30f);
		roomProps.Add("roundTimer", 0f);
		roomProps.Add("preRoundTime", 10f);
		roomProps.Add("postRoundTime", 10f);
		roomProps.Add("roundStarted", false);
		roomProps.Add("roundEnded", false);
		
		
		// Random.Range with ints excludes its upper bound, so the default name runs from "Player0"
		// to "Player999"; loadGame in initData replaces it when a save exists.
		playerName = "Player"+Random.Range(0,1000);
		
		
		shipsNames.Add("SCOUT I");
		shipsNames.Add("SCOUT II");
		shipsNames.Add("SCOUT III");
		shipsNames.Add("PROTECTOR I");
		shipsNames.Add("PROTECTOR II");
		shipsNames.Add("PROTECTOR III");
		shipsNames.Add("DESTROYER I");
		shipsNames.Add("DESTROYER II");
		shipsNames.Add("DESTROYER III");
		shipsNames.Add("TITAN I");
		shipsNames.Add("TITAN II");
		shipsNames.Add("TITAN III");
		
		
		// Must run before playerProps is built, because loading a save can change heroType,
		// heroLevel and level, which the table copies.
		initData();
		
		
		
		playerProps = new ExitGames.Client.Photon.Hashtable();
		playerProps.Add("heroType", heroType);
		playerProps.Add("heroLevel", heroLevel);
		playerProps.Add("kills", 0);
		playerProps.Add("death", 0);
		playerProps.Add("ping", 0);
		playerProps.Add("averagePing", 600);
		
		
		
		// The cast stores a plain int in the Photon table instead of the ObscuredInt struct.
		playerProps.Add("level", (int)level);
		
		// Exactly five fake players are created; disconnectPhoton relies on that count.
		for (int i = 0; i < 5; i++)
		{
			FakePlayer tFPlayer = new FakePlayer();
			tFPlayer.Init();
			fakePlayers.Add(tFPlayer);
		}
		
		
		
		
		// Offers are rolled only once the stored launch count exceeds 5, and then only with no
		// offer active and on a 50% chance; for example, a save holding 6 launches is eligible,
		// while one holding 5 is not.
		if (appLaunch > 5) {
			if (!offerBonusCoinsActive && !offerX2X2Active && Random.value > 0.5f) {
				bool x2_canBe = false;
				bool bonus_canBe = false;
				
				// The X2 offer may return only when its last start is more than five days old and
				// neither doubling boost is running; the six-day default set in initData passes
				// this check.
				TimeSpan interval = DateTime.Now.Subtract(DateTime.FromBinary(Convert.ToInt64(offerX2X2StartTime)));
				
				if (interval.TotalDays > 5 && !doubleExpActive && !doubleCoinsActive) {
					Debug.Log("Offers: offerX2_canBe = true;");
					x2_canBe = true;
				}
				
				interval = DateTime.Now.Subtract(DateTime.FromBinary(Convert.ToInt64(offerBonusCoinsStartTime)));
				
				if (interval.TotalDays > 5) {
					Debug.Log("Offers: offerBonus_canBe = true;");
					bonus_canBe = true;
				}
				
				// When both offers qualify, a second coin flip keeps only one of them.
				if (x2_canBe && bonus_canBe) {
					if (Random.value > 0.5f) {
						x2_canBe = false;
					} else {
						bonus_canBe = false;
					}
				}
				
				if (x2_canBe) {
					Debug.Log("Offers: set X2");
					offerX2X2Active = true;
					
					// The start time is backdated by 1 to 4 hours; with -2.5 hours, for example,
					// the first Update refresh shows about 21:30 left rather than the 24:00 set
					// just below.
					double _hoursAgo = Random.Range(1f,4f)*-1;
					offerX2X2StartTime = DateTime.Now.AddHours(_hoursAgo).ToBinary().ToString();
					
					offerLeftTime = "24:00";
					
					if (MenuMgr) MenuMgr.showOfferBadge(true);
				}
				
				if (bonus_canBe) {
					Debug.Log("Offers: set Bonus Coins");
					offerBonusCoinsActive = true;
					
					double _hoursAgo = Random.Range(1f,4f)*-1;
					offerBonusCoinsStartTime = DateTime.Now.AddHours(_hoursAgo).ToBinary().ToString();
					
					offerLeftTime = "24:00";
					
					if (MenuMgr) MenuMgr.showOfferBadge(true);
				}
			} else {
				// Taken when an offer is already active or the first coin flip fails.
				Debug.Log("Offers: active or random not selected");
				needChartboostAnyway = true;
			}
		} else if (appLaunch >= 3) {
			needChartboostAnyway = true;
		}
		
		
		// Incremented only after the gating above, then saved together with any offer that was
		// just granted.
		appLaunch++;
		
		saveGame();
		
		
		storeMgr.wp8customAction("checkPrices");
		
		promocodeTimer = 300f;
	}
	
	
	
	void initData() {
		
		// Five samples of 600 set the starting average to 600; five real readings are needed to
		// flush all of them.
		pingsCollection.Add(600);
		pingsCollection.Add(600);
		pingsCollection.Add(600);
		pingsCollection.Add(600);
		pingsCollection.Add(600);
		
		// Twelve ships with four upgrade slots each, all starting at zero; saveGame and loadGame
		// use the same fixed 12-by-4 bounds.
		for (int i = 0; i < 12; i++)
		{
			List<ObscuredInt> tList = new List<ObscuredInt>();
			for (int j = 0; j < 4; j++)
			{
				tList.Add(0);
			}
			upgrades.Add(tList);
		}
		
		// Only ship 0 starts open.
		shipsOpened.Add(true);
		for (int i = 0; i < 11; i ++) {
			shipsOpened.Add(false);
		}
		
		shipsPrice.Add(0);
		shipsPrice.Add(5000);
		shipsPrice.Add(9000);
		shipsPrice.Add(1000);
		shipsPrice.Add(5000);
		shipsPrice.Add(9000);
		shipsPrice.Add(1000);
		shipsPrice.Add(5000);
		shipsPrice.Add(9000);
		shipsPrice.Add(1000);
		shipsPrice.Add(5000);
		shipsPrice.Add(9000);
		
		shipsParams.Add(new List<ObscuredFloat>() {120f,0.4f,9f,7f,75f,40f});
		shipsParams.Add(new List<ObscuredFloat>() {180f,0.35f,7f,10f,77f,60f});
		shipsParams.Add(new List<ObscuredFloat>() {240f,0.3f,5f,13f,79f,80f});
		shipsParams.Add(new List<ObscuredFloat>() {100f,0.4f,7f,5f,86f,160f});
		shipsParams.Add(new List<ObscuredFloat>() {150f,0.35f,5f,7f,88f,180f});
		shipsParams.Add(new List<ObscuredFloat>() {200f,0.3f,3f,10f,90f,200f});
		shipsParams.Add(new List<ObscuredFloat>() {80f,0.3f,9f,10f,75f,30f});
		shipsParams.Add(new List<ObscuredFloat>() {120f,0.25f,7f,15f,77f,40f});
		shipsParams.Add(new List<ObscuredFloat>() {160f,0.2f,5f,20f,79f,50f});
		shipsParams.Add(new List<ObscuredFloat>() {160f,0.45f,7f,7f,65f,60f});
		shipsParams.Add(new List<ObscuredFloat>() {240f,0.4f,5f,10f,67f,80f});
		shipsParams.Add(new List<ObscuredFloat>() {320f,0.35f,3f,13f,69f,100f});
		
		
		// Six min/max ranges, one per labeled parameter, in this fixed order.
		paramsMinMax.Add(new Vector2(70,370)); //health
		paramsMinMax.Add(new Vector2(0.1f,0.5f)); //firespeed
		paramsMinMax.Add(new Vector2(0,10)); //accuracy
		paramsMinMax.Add(new Vector2(0,25)); //damage
		paramsMinMax.Add(new Vector2(50,95)); //MaxAngle
		paramsMinMax.Add(new Vector2(-10,220)); //MaxRange
		
		
		// Defaults for a fresh install; loadGame below overwrites any of them that were saved.
		skillPoints = 0;
		heroType = 1;
		heroLevel = 1;
		colorType = colorType1;
		
		health = 100;
		maxHealth = health;
		fireSpeed = 0.3f;
		accuracy = 8;
		damage = 10;
		level = 1;
		expLevel = 90;
		expCurrent = 0;
		
		
		coins = 900;
		
		
		// Set to yesterday, so the first checkDailyReward on a fresh install takes the next-day
		// branch and grants a reward.
		_lastRewardDate = System.DateTime.Now.AddDays(-1);
		
		// Six days back puts both offers past the five-day wait that Start checks.
		offerX2X2StartTime = System.DateTime.Now.AddDays(-6).ToBinary().ToString();
		offerBonusCoinsStartTime = System.DateTime.Now.AddDays(-6).ToBinary().ToString();
		
		
		
		
		// Only the plain PlayerPrefs marker decides whether a save exists; saveGame writes it
		// first.
		if (PlayerPrefs.HasKey("saveExist")) {
			loadGame();
		}
		
		
		Debug.Log("Sound enabled from saves: "+soundEnabled);
		
		// Both this object's AudioSource and the sound manager's follow the loaded soundEnabled
		// value.
		GetComponent<AudioSource>().mute = !soundEnabled;
		SoundMgr.GetComponent<AudioSource>().mute = !soundEnabled;
		
		// MenuMgr is hidden from the inspector and may still be unset here, so the call is
		// guarded.
		if (MenuMgr) {
			MenuMgr.initMainMenu();
		}
	}
	
	public void checkSaves () {
		
	}
	
	/// <summary>
	/// Key names here must match loadGame exactly. The saveExist marker and version markers go to
	/// plain PlayerPrefs, everything else to ObscuredPrefs, and both stores are flushed at the end.
	/// </summary>
	public void saveGame () {
		PlayerPrefs.SetString("saveExist","true");
		ObscuredPrefs.SetString("playerName",playerName);
		ObscuredPrefs.SetBool("nameEntered",nameEntered);
		ObscuredPrefs.SetInt("totalKills", totalKills);
		ObscuredPrefs.SetInt("totalDeath", totalDeath);
		ObscuredPrefs.SetInt("level", level);
		ObscuredPrefs.SetInt("coins", coins);
		ObscuredPrefs.SetInt("skillPoints", skillPoints);
		ObscuredPrefs.SetFloat("expLevel", expLevel);
		ObscuredPrefs.SetFloat("expCurrent", expCurrent);
		ObscuredPrefs.SetInt("heroLevel",heroLevel);
		ObscuredPrefs.SetInt("heroType",heroType);
		ObscuredPrefs.SetInt("heroCurrent",heroCurrent);
		ObscuredPrefs.SetBool("firstTimeLevelUp",firstTimeLevelUp);
		ObscuredPrefs.SetBool("firstTimePlay",firstTimePlay);
		
		ObscuredPrefs.SetInt("roundsPlayed", roundsPlayed);
		ObscuredPrefs.SetInt("appLaunch", appLaunch);
		
		
		ObscuredPrefs.SetBool("adsEnabled",adsEnabled);
									
		ObscuredPrefs.SetInt("purchasesCount",purchasesCount);
		
		// The date is stored and read back in the invariant culture, so a change of the device's
		// region between sessions does not change its format.
		ObscuredPrefs.SetString("lastRewardDate",_lastRewardDate.ToString(CultureInfo.InvariantCulture));
		
		
		// Fixed bounds of 12 ships and 4 upgrade slots, matching initData.
		for (int i = 0; i < 12; i ++)
		{
			ObscuredPrefs.SetBool("shipsOpened"+i,shipsOpened[i]);
		}
		for (int i = 0; i < 12; i ++)
		{
			for (int j = 0; j < 4; j++) {
				ObscuredPrefs.SetInt("upgrades_"+i+"_"+j,upgrades[i][j]);
			}
		}
		ObscuredPrefs.SetBool("doubleCoinsActive",doubleCoinsActive);
		ObscuredPrefs.SetString("doubleCoinsBuyDate",doubleCoinsBuyDate);
		
		ObscuredPrefs.SetBool("doubleExpActive",doubleExpActive);
		ObscuredPrefs.SetString("doubleExpBuyDate",doubleExpBuyDate);
		
		
		ObscuredPrefs.SetBool("offerBonusCoinsActive",offerBonusCoinsActive);
		ObscuredPrefs.SetString("offerBonusCoinsStartTime",offerBonusCoinsStartTime);
		
		ObscuredPrefs.SetBool("offerX2X2Active",offerX2X2Active);
		ObscuredPrefs.SetString("offerX2X2StartTime",offerX2X2StartTime);
		
		ObscuredPrefs.SetBool("postedTwitter",postedTwitter);
		
		
		ObscuredPrefs.SetBool("soundEnabled",soundEnabled);
		
		
		// These markers tell loadGame that the boost, offer and sound/share groups are present in
		// the save.
		PlayerPrefs.SetString("saveExist101","true");
		
		PlayerPrefs.SetString("saveExist103","true");
		
		PlayerPrefs.SetString("saveExist104","true");
		
		ObscuredPrefs.Save();
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Values for keys never written come back as whatever ObscuredPrefs returns by default for
	/// that type.
	/// </summary>
	public void loadGame() {
		if (PlayerPrefs.HasKey ("saveExist")) {
			playerName = ObscuredPrefs.GetString("playerName");
			nameEntered = ObscuredPrefs.GetBool("nameEntered");
			totalKills = ObscuredPrefs.GetInt("totalKills");
			totalDeath = ObscuredPrefs.GetInt("totalDeath");
			level = ObscuredPrefs.GetInt("level");
			coins = ObscuredPrefs.GetInt("coins");
			skillPoints = ObscuredPrefs.GetInt("skillPoints");
			expLevel = ObscuredPrefs.GetFloat("expLevel");
			expCurrent = ObscuredPrefs.GetFloat("expCurrent");
			heroLevel = ObscuredPrefs.GetInt("heroLevel");
			heroType = ObscuredPrefs.GetInt("heroType");
			heroCurrent = ObscuredPrefs.GetInt("heroCurrent");
			
			firstTimeLevelUp = ObscuredPrefs.GetBool("firstTimeLevelUp");
			
			firstTimePlay = ObscuredPrefs.GetBool("firstTimePlay");
			
			
			roundsPlayed = ObscuredPrefs.GetInt("roundsPlayed");
			appLaunch = ObscuredPrefs.GetInt("appLaunch");
			
			adsEnabled = ObscuredPrefs.GetBool("adsEnabled");
			
			purchasesCount = ObscuredPrefs.GetInt("purchasesCount");
			
			
			// A date that an older save wrote in another region's format is not read; the next
			// reward then counts as a first day.
			DateTime.TryParse(ObscuredPrefs.GetString("lastRewardDate"), CultureInfo.InvariantCulture, DateTimeStyles.None, out _lastRewardDate);
			
			
			for (int i = 0; i < 12; i ++)
			{
				shipsOpened[i] = ObscuredPrefs.GetBool("shipsOpened"+i);
			}
			for (int i = 0; i < 12; i ++)
			{
				for (int j = 0; j < 4; j++) {
					upgrades[i][j] = ObscuredPrefs.GetInt("upgrades_"+i+"_"+j);
				}
			}
			
			// Each marker gates one group of keys. When the marker is present, the group is read;
			// when it is absent, the current in-memory values, the initData defaults, are written
			// and the marker is set, so the next load reads them.
			if (PlayerPrefs.HasKey("saveExist101")) {
				doubleCoinsActive = ObscuredPrefs.GetBool("doubleCoinsActive");
				doubleCoinsBuyDate = ObscuredPrefs.GetString("doubleCoinsBuyDate");
				
				doubleExpActive = ObscuredPrefs.GetBool("doubleExpActive");
				doubleExpBuyDate = ObscuredPrefs.GetString("doubleExpBuyDate");
			} else {
				ObscuredPrefs.SetBool("doubleCoinsActive",doubleCoinsActive);
				ObscuredPrefs.SetString("doubleCoinsBuyDate",doubleCoinsBuyDate);
				ObscuredPrefs.SetBool("doubleExpActive",doubleExpActive);
				ObscuredPrefs.SetString("doubleExpBuyDate",doubleExpBuyDate);
				
				PlayerPrefs.SetString("saveExist101","true");
				
				ObscuredPrefs.Save();
				PlayerPrefs.Save();
			}
			
			// Without this marker, the six-days-back offer times from initData are the ones
			// stored.
			if (PlayerPrefs.HasKey("saveExist103")) {
				offerBonusCoinsActive = ObscuredPrefs.GetBool("offerBonusCoinsActive");
				offerBonusCoinsStartTime = ObscuredPrefs.GetString("offerBonusCoinsStartTime");
				
				offerX2X2Active = ObscuredPrefs.GetBool("offerX2X2Active");
				offerX2X2StartTime = ObscuredPrefs.GetString("offerX2X2StartTime");
			} else {
				ObscuredPrefs.SetBool("offerBonusCoinsActive",offerBonusCoinsActive);
				ObscuredPrefs.SetString("offerBonusCoinsStartTime",offerBonusCoinsStartTime);
				ObscuredPrefs.SetBool("offerX2X2Active",offerX2X2Active);
				ObscuredPrefs.SetString("offerX2X2StartTime",offerX2X2StartTime);
				
				PlayerPrefs.SetString("saveExist103","true");
				
				ObscuredPrefs.Save();
				PlayerPrefs.Save();
			}
			
			// Same pattern for the share flag and the sound setting, which initData applies to the
			// audio sources right after loading.
			if (PlayerPrefs.HasKey("saveExist104")) {
				postedTwitter = ObscuredPrefs.GetBool("postedTwitter");
				soundEnabled = ObscuredPrefs.GetBool("soundEnabled");
			} else {
				ObscuredPrefs.SetBool("postedTwitter",postedTwitter);
				ObscuredPrefs.SetBool("soundEnabled",soundEnabled);
				
				PlayerPrefs.SetString("saveExist104","true");
				
				ObscuredPrefs.Save();
				PlayerPrefs.Save();
			}
			
			
			
			
			Debug.Log ("Total Kills: "+totalKills);
			Debug.Log ("Total Death: "+totalDeath);
			
			Debug.Log ("Rounds Played: "+roundsPlayed);
			Debug.Log ("App Launch: "+appLaunch);
		}
	}
	
	
	public bool postedTwitter;
	
	/// <summary>
	/// Deletes only the marker; on the next launch initData keeps its defaults, and Start's
	/// saveGame then overwrites the old values.
	/// </summary>
	public void resetGameSaves() {
		PlayerPrefs.DeleteKey("saveExist");
		
	}
	
	/// <summary>
	/// Does nothing when the local user is not authenticated; the callback only logs the result.
	/// </summary>
	public void submitScore(int _score) {
		if (Social.localUser.authenticated) {
			Social.ReportScore (_score, "YOUR_KILLS_LEADERBOARD_ID", (bool success) => {
				Debug.Log(success ? "Reported score successfully" : "Failed to report score");
			});
		}
	}
	
	public bool achFirstBlood;
	public bool ach100enemies;
	public bool ach1000enemies;
	public bool achFullUpgrade;
	
	/// <summary>
	/// Each matching name reports one progress value: firstblood and fullupgrade always report 100,
	/// while the enemy counts report _value. The result stays false for an unauthenticated user or
	/// an unknown name; otherwise it is set inside the report callbacks.
	/// </summary>
	public bool submitAchievement(string _ach, double _value) {
		bool achSent = false;
		
		if (Social.localUser.authenticated) {
			
			if (_ach == "neon_firstblood") {
				Social.ReportProgress("YOUR_FIRSTBLOOD_ACHIEVEMENT_ID", 100, (bool success) => {
					Debug.Log(success ? "Reported Achievement neon_firstblood successfully" : "Failed to report Achievement");
					if (success) {
						achSent = true;
					}
				});
			}
			
			if (_ach == "neon_100enemies") {
				Social.ReportProgress("YOUR_100ENEMIES_ACHIEVEMENT_ID",_value, (bool success) => {
					Debug.Log(success ? "Reported Achievement neon_100enemies successfully with value:" + _value : "Failed to report Achievement neon_100enemies");
					if (success) {
						achSent = true;
					}
				});
			}
			
			if (_ach == "neon_1000enemies") {
				Social.ReportProgress("YOUR_1000ENEMIES_ACHIEVEMENT_ID", _value, (bool success) => {
					Debug.Log(success ? "Reported Achievement neon_1000enemies successfully with value:" + _value : "Failed to report Achievement neon_1000enemies");
					if (success) {
						achSent = true;
					}
				});
			}
			
			if (_ach == "neon_fullupgrade") {
				Social.ReportProgress("YOUR_FULLUPGRADE_ACHIEVEMENT_ID", 100, (bool success) => {
					Debug.Log(success ? "Reported Achievement neon_fullupgrade successfully" : "Failed to report Achievement neon_fullupgrade");
					if (success) {
						achSent = true;
					}
				});
			}
			
		}
		
		return achSent;
	}
	
	/// <summary>
	/// Each kill threshold is reported with a value of 100 while its flag is false; for example,
	/// 1500 total kills passes both checks. A true return stops further submissions for that
	/// threshold.
	/// </summary>
	public void submitAchKillsCount(bool _submitAnyway) {
		if (totalKills >= 100) {
			if (!ach100enemies) ach100enemies = submitAchievement("neon_100enemies",100);
		}
		if (totalKills >= 1000) {
			if (!ach1000enemies) ach1000enemies = submitAchievement("neon_1000enemies",100);
		}
	}
	
	public void showLeaderboardNative() {
		GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("YOUR_KILLS_LEADERBOARD_ID");
	}
	
	public void showAchievementsNative() {
		Social.ShowAchievementsUI();
	}
	
	public int fullscreenAdCounter;
	private DateTime _lastRewardDate;
	
	
	
	
	public int purchasesCount = 0;
	
	
	
	
	
	
	
	/// <summary>
	/// Compares calendar days as long date strings. The same day returns false and leaves the date
	/// unchanged. The day after, for example last reward Monday and now Tuesday, returns true, and
	/// so does any other gap, such as Thursday, and both update the date. The new date persists
	/// only when saveGame runs later.
	/// </summary>
	public bool checkDailyReward () {
		
		if (_lastRewardDate.ToLongDateString() == DateTime.Now.ToLongDateString()) {
			Debug.Log ("REWARD: Already got today");
			return false;
		} else if (_lastRewardDate.AddDays(1).ToLongDateString() == DateTime.Now.ToLongDateString()) {
			Debug.Log ("REWARD: Ok! Show reward");
			_lastRewardDate = System.DateTime.Now;
			return true;
		} else {
			Debug.Log ("REWARD: Reseted. First day.");
			_lastRewardDate = System.DateTime.Now;
			return true;
		}
	}
	
	public bool videoAdAvailable;
	
	/// <summary>
	/// The purchase time is stored as a binary-date string for Update's 24-hour countdown and saved
	/// at once, so the boost survives a restart.
	/// </summary>
	public void buyDoubleCoins() {
		doubleCoinsActive = true;
		doubleCoinsBuyDate = DateTime.Now.ToBinary().ToString();
		doubleCoinsLeftTime = "24:00";
		saveGame();
	}
	
	public void buyDoubleExp() {
		doubleExpActive = true;
		doubleExpBuyDate = DateTime.Now.ToBinary().ToString();
		doubleExpLeftTime = "24:00";
		saveGame();
	}
	
	public bool _debugBuild;
	
	
	
	//Network:
	
	public bool gamePlayed;
	
	private void OnConnectedToPhoton() {
		Debug.Log ("OnConnectedToPhoton");
	}
	
	private void OnConnectedToMaster() {
		Debug.Log("OnConnectedToMaster");
	}
	
	/// <summary>
	/// A failed connection switches to offline mode and loads the lobby scene directly.
	/// </summary>
	private void OnFailedToConnectToPhoton(DisconnectCause cause) {
		Debug.Log("OnFailedToConnectToPhoton: "+cause);
		Debug.Log("Enable Offline Mode");
		offlineMode = true;
		
		loadLevel();
	}
	
	/// <summary>
	/// A dropped connection returns to the main menu with menu type 3.
	/// </summary>
	private void OnConnectionFail(DisconnectCause cause) {
		Debug.Log("OnConnectionFail: "+cause);
		disconnectPhoton(3);
	}
	
	/// <summary>
	/// Only the master client adjusts enemies: a joining player removes one, and a leaving player
	/// adds one back.
	/// </summary>
	private void OnPhotonPlayerConnected(PhotonPlayer newPlayer) {
		if (PhotonNetwork.isMasterClient) {
			if (gameManager!=null) gameManager.removeEnemy();
		}
	}
	
	private void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) {
		if (PhotonNetwork.isMasterClient) {
			if (gameManager!=null) gameManager.addEnemy();
		}
	}
	
	private void OnPhotonMaxCccuReached()
	{
		Debug.Log("!!! Serwer is full, try to connect later. !!!");
	}
	
	/// <summary>
	/// Pushes the name and the full property table set up in Start to Photon.
	/// </summary>
	public void OnJoinedLobby() {
		Debug.Log("OnJoinedLobby");
		
		PhotonNetwork.player.name = playerName;
		
		PhotonNetwork.player.SetCustomProperties(playerProps);
		
	}

	/// <summary>
	/// The local table always updates; the network copy updates only while online.
	/// </summary>
	public void setPlayerProp(string _prop, int _value) {
		playerProps[_prop] = _value;
		
		if (!offlineMode) {
			PhotonNetwork.player.SetCustomProperties(playerProps);
		}
	}
	
	public bool enterCustomRoom;
	public string customRoomName = string.Empty;
	
	
	public void loadLevel() { //AutoLoad
		Application.LoadLevel("lobby");
	}
	
	public void loadLevelRoom() { //AutoLoad
		Application.LoadLevel("room");
	}
	
	/// <summary>
	/// Clears offline mode, leaves any room, disconnects, and records which menu to show before
	/// loading the main menu; menu types 3 and 4 come from the connection-loss and inactivity
	/// paths.
	/// </summary>
	public void disconnectPhoton(int _menuType) {
		if (offlineMode){
			offlineMode = false;
		}
		
		if (PhotonNetwork.inRoom) {
			PhotonNetwork.LeaveRoom();
		}
		
		if (PhotonNetwork.connected) {
			PhotonNetwork.Disconnect();
		}
		
		showMenuType = _menuType;
		Application.LoadLevel("main_menu");
		
		
		// Names are restored, and all five fake players pick names again, each time the player
		// returns to the menu.
		_locManager.restoreNames();
		
		for (int i = 0; i < 5; i++)
		{
			fakePlayers[i].reselectNameAnyway();
		}
		
		
		
		
	}
	
	/// <summary>
	/// Maps the touch's phase to exactly one of five messages; with DontRequireReceiver, colliders
	/// without a matching method ignore the message.
	/// </summary>
	private void sendTouchMessage(RaycastHit hit, int touchIndex) { //for input detect
		
		if (Input.touches[touchIndex].phase == TouchPhase.Began)
		{
			hit.collider.SendMessage ("OnMouseDownHit", touchIndex, SendMessageOptions.DontRequireReceiver);
		}
		if (Input.touches[touchIndex].phase == TouchPhase.Ended)
		{
			hit.collider.SendMessage ("OnMouseUpHit", touchIndex, SendMessageOptions.DontRequireReceiver);
		}
		
		if (Input.touches[touchIndex].phase == TouchPhase.Canceled)
		{
			hit.collider.SendMessage ("OnMouseCanceledHit", touchIndex, SendMessageOptions.DontRequireReceiver);
		}
		
		if (Input.touches[touchIndex].phase == TouchPhase.Moved)
		{
			hit.collider.SendMessage ("OnMouseMovedHit", touchIndex, SendMessageOptions.DontRequireReceiver);
		}
		
		if (Input.touches[touchIndex].phase == TouchPhase.Stationary)
		{
			hit.collider.SendMessage ("OnMouseStationaryHit", touchIndex, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public LocalizationManager _locManager;
	public Dictionary<string, string> _lang;
	
	public bool windowAllertActive;
	
	public bool slowDevice;
	
	private void Update() { //Main Update
		
		promocodeTimer += Time.deltaTime;
		
		disconnectTimer += Time.deltaTime;
		
		// Only touches reset the idle timer, so 60 seconds without any touch while connected
		// disconnects with menu type 4.
		if (disconnectTimer >= 60f && PhotonNetwork.connected) {
			disconnectTimer = 0f;
			Debug.Log("Disconnect Due To Inactivity");
			disconnectPhoton(4);
		}
		
		pingUpdateTimer += Time.deltaTime;
		
		if (pingUpdateTimer>=1f) {
			int _ping = PhotonNetwork.GetPing();
			
			// The raw reading is published before a zero is replaced, so the "ping" property can
			// be 0 while the average counts that sample as 600.
			setPlayerProp("ping",_ping);
			
			pingUpdateTimer = 0;
			
			if (_ping==0) {
				_ping = 600;
				pingCounter = 0;
			}
			
			// Overwrites the oldest slot, which turns the list into a moving window of the last
			// five seconds.
			pingsCollection[pingsCollectionCurrentPos] = _ping;
			pingCounter++;
			
			pingsCollectionCurrentPos++;
			if (pingsCollectionCurrentPos==5) {
				pingsCollectionCurrentPos=0;
			}
			
			// Dividing by 5f before rounding keeps the fraction; samples of 600, 600, 600, 80 and
			// 100 give 1980 / 5 = 396.
			averagePing = Mathf.RoundToInt((pingsCollection[0]
			                                + pingsCollection[1]
			                                + pingsCollection[2]
			                                + pingsCollection[3]
			                                + pingsCollection[4])/5f);
			
			setPlayerProp("averagePing",averagePing);
		}
		
		doubleCoinsTimer += Time.deltaTime;
		
		if (doubleCoinsTimer>=0.5f) {
			doubleCoinsTimer = 0f;
			if (doubleCoinsActive) {
				// Remaining time is 24 hours minus the time since purchase. Bought 1 h 30 min ago,
				// for example, leaves 22.5 hours: the floor gives 22 and Minutes gives 30, so the
				// string reads "22:30" or "22 30".
				TimeSpan interval = DateTime.Now.Subtract(DateTime.FromBinary(Convert.ToInt64(doubleCoinsBuyDate)));
				TimeSpan lastday = new TimeSpan(24,0,0);
				lastday = lastday.Subtract(interval);
				
				
				doubleCoinsLeftTime = Mathf.Floor((float)lastday.TotalHours).ToString();
				
				doubleCoinsLeftTime += (twoDotsActive?":":" ")+lastday.Minutes.ToString("00");
				
				
				
				// Once the remaining time goes negative, the boost switches off and its string is
				// reset in the same pass.
				if (lastday < TimeSpan.Zero)
				{
					doubleCoinsActive = false;
					doubleCoinsLeftTime = "0:0";
				}
			}
			
			if (doubleExpActive) {
				TimeSpan interval = DateTime.Now.Subtract(DateTime.FromBinary(Convert.ToInt64(doubleExpBuyDate)));
				TimeSpan lastday = new TimeSpan(24,0,0);
				lastday = lastday.Subtract(interval);
				
				
				doubleExpLeftTime = Mathf.Floor((float)lastday.TotalHours).ToString();
				
				doubleExpLeftTime += (twoDotsActive?":":" ")+lastday.Minutes.ToString("00");
				
				
				
				if (lastday < TimeSpan.Zero)
				{
					doubleExpActive = false;
					doubleExpLeftTime = "0:0";
				}
			}
			
			// Both offers use the same 24-hour countdown measured from their start time.
			if (offerX2X2Active) {
				TimeSpan interval = DateTime.Now.Subtract(DateTime.FromBinary(Convert.ToInt64(offerX2X2StartTime)));
				TimeSpan lastday = new TimeSpan(24,0,0);
				lastday = lastday.Subtract(interval);
				
				
				offerLeftTime = Mathf.Floor((float)lastday.TotalHours).ToString();
				
				offerLeftTime += (twoDotsActive?":":" ")+lastday.Minutes.ToString("00");
				
				
				
				if (lastday < TimeSpan.Zero)
				{
					offerX2X2Active = false;
					offerLeftTime = "0:0";
				}
			}
			
			
			if (offerBonusCoinsActive) {
				TimeSpan interval = DateTime.Now.Subtract(DateTime.FromBinary(Convert.ToInt64(offerBonusCoinsStartTime)));
				TimeSpan lastday = new TimeSpan(24,0,0);
				lastday = lastday.Subtract(interval);
				
				
				offerLeftTime = Mathf.Floor((float)lastday.TotalHours).ToString();
				
				offerLeftTime += (twoDotsActive?":":" ")+lastday.Minutes.ToString("00");
				
				
				
				if (lastday < TimeSpan.Zero)
				{
					offerBonusCoinsActive = false;
					offerLeftTime = "0:0";
				}
			}
			
			
			if (MenuMgr) {
				if (offerX2X2Active || offerBonusCoinsActive) MenuMgr.showOfferBadge(false);
			}
			
			// Flipped once per refresh, shared by every countdown, so all separators blink
			// together.
			twoDotsActive = !twoDotsActive;
		}
		
		
		if (Input.touchCount>0 && guiCam) {
			// Any touch counts as activity for the inactivity disconnect.
			disconnectTimer = 0f;
			RaycastHit hit;
			
			for (int i = 0; i < Input.touchCount; i++)
			{
				Ray ray = guiCam.ScreenPointToRay(new Vector3(Input.touches[i].position.x,Input.touches[i].position.y,0));	
				// RaycastAll sends a message to every collider along the ray, not just the nearest
				// one.
				RaycastHit[] _hits = Physics.RaycastAll(ray);
				
				foreach (RaycastHit _hit in _hits) {
					hit = _hit;
					// While a modal window is up, only colliders whose object names appear in this
					// list receive touches; a button renamed in the scene stops responding until
					// the list is changed to match.
					if (!windowAllertActive) {
						sendTouchMessage(hit,i);
					} else {
						if (
							hit.collider.gameObject.name == "btn_noMoney_back" ||
							hit.collider.gameObject.name == "btn_buyCoins_1" ||
							hit.collider.gameObject.name == "btn_buyCoins_2" ||
							hit.collider.gameObject.name == "btn_ad_close" ||
							hit.collider.gameObject.name == "btn_ad_pony" ||
							hit.collider.gameObject.name == "btn_ad_crazy" ||
							hit.collider.gameObject.name == "btn_buyCoins_3" ||
							hit.collider.gameObject.name == "slider_hit" ||
							hit.collider.gameObject.name == "btn_slider_buy" ||
							hit.collider.gameObject.name == "btn_nocoins_tw" ||
							hit.collider.gameObject.name == "btn_speedup_back" ||
							hit.collider.gameObject.name == "btn_message_ok" ||
							hit.collider.gameObject.name == "btn_offer_back" ||
							hit.collider.gameObject.name == "btn_buy_offer_coins" ||
							hit.collider.gameObject.name == "btn_buy_offer_x2" ||
							hit.collider.gameObject.name == "btn_reset_points_back" ||
							hit.collider.gameObject.name == "btn_reset_points_add" ||
							hit.collider.gameObject.name == "btn_reset_points_ok" ||
							hit.collider.gameObject.name == "btn_promocode_modal") {
							sendTouchMessage(hit,i);
						}
					}
				}
			}
		}
		
		
	}
}
