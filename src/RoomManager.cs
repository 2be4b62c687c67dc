/*
 * Drives the pre-match waiting room: it joins or creates a Photon room, or a local one offline,
 * counts down to the match, and keeps a six-row scoreboard padded with fake players. The master
 * client owns the countdown, lowering timeToStart and publishing it as a room property every 0.2
 * s; other clients read it back each frame. Photon callbacks chain the join flow. Update falls
 * back to runOfflinePlay when joining takes too long, when the wait passes 16 s, or when average
 * ping is above 180 near the end of the countdown.
 */
using UnityEngine;

using ExitGames.Client.Photon;
using System.Collections;
using System.Collections.Generic;

public class RoomManager : MonoBehaviour {

	public GlobalManager GlobalMgr;
	private tk2dTextMesh startIn;

	/// <summary>
	/// Countdown in seconds; the master lowers it each frame and loads a level once it drops to 1
	/// or below.
	/// </summary>
	private float timeToStart = 6f;
	private ExitGames.Client.Photon.Hashtable roomProps;
	private float roomPropsUpdateTimer;

	private float totalInRoomTimer;

	private ExitGames.Client.Photon.Hashtable playerProps;

	public GameObject tabMenu;
	private List<Transform> items = new List<Transform>();
	private List<TabItem> tabItems = new List<TabItem>();
	private TabItem item;

	private float updateDataTimer = 0;

	private int tabResponsesCount;

	private float dotsTimer = 0f;
	private string dots = "...";
	private int dotsCount = 3;

	private GameObject upgrdCounter;

	private bool startedAsMaster = false;
	private bool triedToChangeMaster = false;

	void Start() {

		GlobalMgr = GameObject.Find("GlobalManager").GetComponent<GlobalManager>();

		GlobalMgr.gamePlayed = false;
		GlobalMgr.inRoomMenu = true;

		// Refreshes names for the five fake players used to pad the scoreboard.
		for (int i = 0; i < 5; i++) {
			GlobalMgr.fakePlayers[i].reselectName();
		}

		Debug.Log ("Room Entered");

		Debug.Log ("GlobalMgr.offlineMode = " + GlobalMgr.offlineMode);

		roomProps = GlobalMgr.roomProps;

			// roomProps refers to the same Hashtable object as GlobalMgr.roomProps, so this write
			// changes that shared instance.
			roomProps ["timeToStart"] = timeToStart;

		startIn = GameObject.Find("startIn").GetComponent<tk2dTextMesh>();
		startIn.text = GlobalMgr._lang["roomconnecting"] + "\n...";

		upgrdCounter = GameObject.Find("upgrades_counter");

		if (GlobalMgr.skillPoints > 0) {		
			upgrdCounter.transform.Find("label").GetComponent<tk2dTextMesh>().text = GlobalMgr.skillPoints.ToString();
		} else {
			upgrdCounter.SetActive(false);
		}

		tabMenu = GameObject.Find("tabMenu");

		GameObject tabMenuItem_obj = (GameObject)Resources.Load("tabItem");

		// Builds six hidden rows, 60 units apart from y 180 down to y -120, each with a matching
		// TabItem; row i always shows tabItems[i].
		for (int i = 0; i < 6; i++) {
			
			GameObject newTabItem = Instantiate(tabMenuItem_obj);
			newTabItem.layer = 8;

			newTabItem.transform.parent = tabMenu.transform;
			newTabItem.transform.localPosition = new Vector3(0, 180 - 60*i, -10);

			newTabItem.transform.Find("name").gameObject.GetComponent<tk2dTextMesh>().text = "___";
			newTabItem.transform.Find("kills").gameObject.GetComponent<tk2dTextMesh>().text = "0 / 0";
			newTabItem.transform.Find("ping").gameObject.GetComponent<tk2dTextMesh>().text = "0";

			newTabItem.SetActive(false);

			items.Add(newTabItem.transform);

			item = new TabItem();
			tabItems.Add(item);

		}

		// Offline with no room: Photon offline mode is switched on and the join flow starts
		// straight away without a connection.
		if (GlobalMgr.offlineMode && !PhotonNetwork.inRoom) {

			Debug.Log("Room: offlineMode");

			PhotonNetwork.offlineMode = true;

			OnJoinedLobby();

		} else {

			Debug.Log("Room: onlineMode");

			// When already connected but outside a room, the join starts immediately instead of
			// waiting for the lobby callback.
			if (!PhotonNetwork.connected)
			{

				Debug.Log("Room: not connected, Connect!");

				Debug.Log("CONNECT TO BEST SERVER ONLY ON ANDROD, NEEd TO ADD ON OTHER PLATFORMS");

				PhotonNetwork.ConnectUsingSettings("neon_embedded_01");

				Debug.Log("Set Send Rate in Room: " + GlobalMgr.sendRate);

				PhotonNetwork.sendRate = GlobalMgr.sendRate;
				PhotonNetwork.sendRateOnSerialize = GlobalMgr.sendRate;
				PhotonNetwork.MaxResendsBeforeDisconnect = 10;

			} else if (!PhotonNetwork.inRoom) {

				Debug.Log("Room: Already Connected but not in the Room");
				Debug.Log("Room: Probably from the lobby screen");

				OnJoinedLobby();

			}

		}

		GlobalMgr.guiCam = Camera.main;

		GameObject.Find("btn_room_upgrades").transform.Find("label").GetComponent<tk2dTextMesh>().text = GlobalMgr._lang["upgrades"];
		GameObject.Find("btn_room_menu").transform.Find("label").GetComponent<tk2dTextMesh>().text = GlobalMgr._lang["menu"];

		// Covers arriving in this scene while already master of a room, where OnJoinedRoom does
		// not fire again.
		if (PhotonNetwork.connected && PhotonNetwork.inRoom && PhotonNetwork.isMasterClient) {

			startedAsMaster = true;

		}

	}

	void OnJoinedLobby(){

		Debug.Log("Room: OnJoinedLobby, JoinRandomRoom");

		Debug.Log("PhotonNetwork.countOfRooms: " + PhotonNetwork.countOfRooms);

		// A requested room name is used once: the flag is cleared so a later join falls back to
		// random matching.
		if (GlobalMgr.enterCustomRoom) {

			RoomOptions roomOptions = new RoomOptions() { isVisible = true, maxPlayers = 6, IsOpen = true};

			string customRoomName = GlobalMgr.customRoomName;

			GlobalMgr.enterCustomRoom = false;

			PhotonNetwork.JoinOrCreateRoom(customRoomName, roomOptions, TypedLobby.Default);

		} else {

			// About 80 percent of joins try a random existing room; the rest create a new room
			// named ROOM_0 to ROOM_10000.
			if (Random.value < 0.8f) {

				PhotonNetwork.JoinRandomRoom();

			} else {

				Debug.Log("Random, create new room");

				RoomOptions roomOptions = new RoomOptions() { isVisible = true, maxPlayers = 6, IsOpen = true};

				string randomRoomName = "ROOM_" + Random.Range(0, 10000 + 1);
				PhotonNetwork.CreateRoom(randomRoomName, roomOptions, TypedLobby.Default);

			}

		}

	}

	void OnPhotonRandomJoinFailed(){

		Debug.Log("Room: OnPhotonRandomJoinFailed, createRoom");

		RoomOptions roomOptions = new RoomOptions() {isVisible = true, maxPlayers = 6, IsOpen = true};

		string randomRoomName = "ROOM_" + Random.Range(0, 10000 + 1);
		// No open room to join, so a new one is created; a name clash leads to
		// OnPhotonCreateRoomFailed, which tries another random name.
		PhotonNetwork.CreateRoom(randomRoomName, roomOptions, TypedLobby.Default);

	}

	void OnJoinedRoom () {

		Debug.Log("Room: OnJoinedRoom");

		Debug.Log("Room: GlobalMgr.offlineMode = " + GlobalMgr.offlineMode);

		// Only the online master seeds the shared properties, which other clients need before they
		// can read timeToStart in Update.
		if (PhotonNetwork.isMasterClient && !GlobalMgr.offlineMode) {

			PhotonNetwork.room.SetCustomProperties(roomProps);

			startedAsMaster = true;

		}

		if (!GlobalMgr.offlineMode) {

			PhotonNetwork.automaticallySyncScene = true;

		}

		sendTabRequest();

	}

	void OnPhotonCreateRoomFailed(object[] codeAndMsg) {

		Debug.Log("Oops! OnPhotonCreateRoomFailed, probably name in use. Try Once more");

		RoomOptions roomOptions = new RoomOptions() {isVisible = true, maxPlayers = 6, IsOpen = true};

		string randomRoomName = "ROOM_" + Random.Range(0, 10000 + 1);
		PhotonNetwork.CreateRoom(randomRoomName, roomOptions, TypedLobby.Default);

	}

	public void leaveRoomToUpgrades () {

		GlobalMgr.disconnectPhoton(2);

	}

	public void leaveRoomToMenu () {

		GlobalMgr.disconnectPhoton(1);

	}

	/// <summary>
	/// Rebuilds tabItems from scratch. Online, real players come first and fake players fill the
	/// empty seats; offline, the local player is followed by five fake players. fillData later
	/// copies these into the visible rows.
	/// </summary>
	private void sendTabRequest () {

		tabResponsesCount = -1;

		for (int i = 0; i < tabItems.Count; i++) {

			tabItems[i].resetData();

		}

		GlobalMgr.roomManager = this;

		if (!GlobalMgr.offlineMode) {

			for (int i = 0; i < PhotonNetwork.playerList.Length; i++) {
		
				PhotonPlayer p = PhotonNetwork.playerList[i];

				item = tabItems[i];

				item.hasData = true;

				item.name = p.name;
				// Each player must already carry kills, death, ping and level custom properties,
				// since ToString is called on each.
				item.kills = p.customProperties["kills"].ToString();
				item.death = p.customProperties["death"].ToString();
				item.ping = p.customProperties["ping"].ToString();
				item.level = p.customProperties["level"].ToString();

				if (p.isMasterClient && GlobalMgr._debugBuild) {

					item.level = item.level + ".";

				}

				if (p.isLocal) {
					item.currentPlayer = true;
				}

			}

			//fill rest
			if (PhotonNetwork.playerList.Length < 6) {

				// Example: with 2 players, seats 2 to 5 take fake players 0 to 3.
				int emptySeats = 6 - PhotonNetwork.playerList.Length;

				for (int i = 0; i < emptySeats; i++) {

					item = tabItems[PhotonNetwork.playerList.Length + i];

					item.hasData = true;
					
					item.name = GlobalMgr.fakePlayers[i].name;
					item.kills = GlobalMgr.fakePlayers[i].kills.ToString();
					item.death = GlobalMgr.fakePlayers[i].death.ToString();
					// Integer Random.Range excludes its max, so ping ranges from minPing up to
					// maxPing minus one.
					item.ping = UnityEngine.Random.Range(GlobalMgr.fakePlayers[i].minPing, GlobalMgr.fakePlayers[i].maxPing).ToString();
					item.level = GlobalMgr.fakePlayers[i].level.ToString();
					
				}

			}

		}

		if (GlobalMgr.offlineMode) {

			item = tabItems[0];

			item.hasData = true;

			item.name = GlobalMgr.playerName;
			item.kills = GlobalMgr.kills.ToString();
			item.death = GlobalMgr.death.ToString();
			item.ping = UnityEngine.Random.Range(40, 50).ToString();
			item.level = GlobalMgr.level.ToString();
			item.currentPlayer = true;

			for (int i = 0; i < 5; i++) {

				item = tabItems[i + 1];

				item.hasData = true;
				
				item.name = GlobalMgr.fakePlayers[i].name;
				item.kills = GlobalMgr.fakePlayers[i].kills.ToString();
				item.death = GlobalMgr.fakePlayers[i].death.ToString();
				item.ping = UnityEngine.Random.Range(GlobalMgr.fakePlayers[i].minPing, GlobalMgr.fakePlayers[i].maxPing).ToString();
				item.level = GlobalMgr.fakePlayers[i].level.ToString();

			}

		}

	}

	/// <summary>
	/// Rows without data are hidden; the local player's name is shown in GlobalMgr.colorGreen.
	/// </summary>
	void fillData () {

		for (int i = 0; i < tabItems.Count; i++) {

			item = tabItems[i];

			if (item.hasData) {

				items[i].gameObject.SetActive(true);

				items[i].Find("name").gameObject.GetComponent<tk2dTextMesh>().text = item.name;
				items[i].Find("kills").gameObject.GetComponent<tk2dTextMesh>().text = item.kills;
				items[i].Find("death").gameObject.GetComponent<tk2dTextMesh>().text = item.death;
				items[i].Find("ping").gameObject.GetComponent<tk2dTextMesh>().text = item.ping;
				items[i].Find("level").gameObject.GetComponent<tk2dTextMesh>().text = item.level;

				if (item.currentPlayer) {

					items[i].Find("name").gameObject.GetComponent<tk2dTextMesh>().color = GlobalMgr.colorGreen;

				} else {

					items[i].Find("name").gameObject.GetComponent<tk2dTextMesh>().color = Color.white;

				}

			} else {

				items[i].gameObject.SetActive(false);

			}

		}

	}

	/// <summary>
	/// Picks the player with the lowest averagePing property and hands master status to that player
	/// only if the local average ping is at least 20 ms worse. Example: local 90 and best 65 gives
	/// 25, so the switch is requested; local 80 and best 65 gives 15, so nothing changes.
	/// triedToChangeMaster is set first, so this runs at most once.
	/// </summary>
	void tryChangeMaster () {

		Debug.Log("Room: Try Change Master");
		triedToChangeMaster = true;

		PhotonPlayer bestPlayer = null;
		int bestPing = 20000;

		for (int i = 0; i < PhotonNetwork.playerList.Length; i++) {

			PhotonPlayer p = PhotonNetwork.playerList[i];

			// Each player's averagePing property must be an int, since it is unboxed directly.
			if ((int)p.customProperties["averagePing"] < bestPing) {

				bestPing = (int)p.customProperties["averagePing"];
				bestPlayer = p;

			}

		}

		if (!bestPlayer.isLocal) {

			Debug.Log("Current Average Ping: " + GlobalMgr.averagePing + " best Ping: " + bestPing);

			if (GlobalMgr.averagePing - bestPing >= 20) {

				bool result = PhotonNetwork.SetMasterClient(bestPlayer);

				Debug.Log("SetMasterClient Result: " + result);

			} else {

				Debug.Log("Ping diference < 20, skip change");

			}

		} else {

			Debug.Log("Best Player is Local");

		}

	}

	void Update() {

		dotsTimer += Time.deltaTime;

		// Cycles through one, two and three dots every 0.33 s until a room is joined.
		if (dotsTimer >= 0.33f && !PhotonNetwork.inRoom) {

			dotsCount += 1;
			if (dotsCount == 4) {dotsCount = 1;}

			if (dotsCount == 1) {dots = ".";}
			if (dotsCount == 2) {dots = "..";}
			if (dotsCount == 3) {dots = "...";}

			startIn.text = GlobalMgr._lang["roomconnecting"] + "\n" + dots;

			dotsTimer = 0f;

		}

		totalInRoomTimer += Time.deltaTime;

		// Gives up on networking and plays offline if no room is joined after 6 s, or after 16 s
		// in any case.
		if (totalInRoomTimer > 6f && !PhotonNetwork.inRoom) {

			runOfflinePlay();

		}

		if (totalInRoomTimer >= 16f) {

			runOfflinePlay();

		}

		if (Input.GetKeyDown(KeyCode.Escape)) {

			leaveRoomToUpgrades();

		}

		roomPropsUpdateTimer += Time.deltaTime;

		//TIMER
		if (PhotonNetwork.isMasterClient && PhotonNetwork.inRoom) {

			timeToStart -= Time.deltaTime;

			// Half-second window, with timeToStart between 1.5 and 2, in which a client that
			// started as master may pass master status on, once.
			if (timeToStart > 1.5f && timeToStart < 2f &&  PhotonNetwork.connected  && PhotonNetwork.isMasterClient  && startedAsMaster && !triedToChangeMaster) {
				tryChangeMaster();
			}

			// Late in the countdown, an average ping above 180 once pingCounter exceeds 5 switches
			// this client to offline play.
			if (timeToStart < 1.2f && GlobalMgr.averagePing > 180 && PhotonNetwork.connected  && GlobalMgr.pingCounter > 5) {

				Debug.Log("Low Ping: Set Offline, Master");
				Debug.Log("Ping is: " + GlobalMgr.averagePing);

				runOfflinePlay();

			}

			// Example: with 5.4 s left the label shows 5; once timeToStart reaches 1 or less, one
			// of level_1 to level_4 loads.
			if (timeToStart > 1) {

				startIn.text = GlobalMgr._lang["roomstartin"] + "\n" + Mathf.FloorToInt(timeToStart);

				if (roomPropsUpdateTimer >= 0.2f) {

					roomPropsUpdateTimer = 0f;

					roomProps ["timeToStart"] = timeToStart;

					if (!GlobalMgr.offlineMode) {			
						PhotonNetwork.room.SetCustomProperties(roomProps);
					}

				}

			} else {

				string rndLvl = Random.Range(1, 5).ToString();

				// Clears the back-reference set by sendTabRequest before the scene changes.
				GlobalMgr.roomManager = null;

				if (GlobalMgr.offlineMode) {

					Application.LoadLevel("level_" + rndLvl);

				} else {

					PhotonNetwork.LoadLevel("level_" + rndLvl);

				}

			}

		}

		if (!PhotonNetwork.isMasterClient && PhotonNetwork.inRoom) {

			// Non-master clients mirror the master's countdown from the room property and keep
			// roomProps in step, so the values are ready if this client becomes master.
			timeToStart = (float)PhotonNetwork.room.customProperties["timeToStart"];

			roomProps ["timeToStart"] = timeToStart;

			startIn.text = GlobalMgr._lang["roomstartin"] + "\n" + Mathf.FloorToInt(timeToStart);

			if (timeToStart < 1.5f && GlobalMgr.averagePing > 180 && PhotonNetwork.connected  && GlobalMgr.pingCounter > 5) {

				Debug.Log("Low Ping: Set Offline, Not Master");

				runOfflinePlay();

			}

		}

		//TAB UPDATE
		if (PhotonNetwork.inRoom) {

			updateDataTimer += Time.deltaTime;

			// Every 0.5 s the rows are drawn from the previous rebuild, then tabItems is rebuilt
			// for the next tick.
			if (updateDataTimer >= 0.5f) {

				updateDataTimer = 0f;

				fillData();
				sendTabRequest();

			}

		}

	}

	/// <summary>
	/// Leaves and disconnects if needed, switches both Photon and GlobalMgr to offline, creates a
	/// local room, and loads a random level from level_1 to level_4.
	/// </summary>
	void runOfflinePlay () {

		if (PhotonNetwork.inRoom) {

			PhotonNetwork.LeaveRoom();

		}

		if (PhotonNetwork.connected) {

			PhotonNetwork.Disconnect();

		}

		PhotonNetwork.offlineMode = true;

		GlobalMgr.offlineMode = true;

		RoomOptions roomOptions = new RoomOptions() {isVisible = true, maxPlayers = 6, IsOpen = true};

		string randomRoomName = "ROOM_" + Random.Range(0, 10000 + 1);
		PhotonNetwork.CreateRoom(randomRoomName, roomOptions, TypedLobby.Default);

		string rndLvl = Random.Range(1, 5).ToString();

		Application.LoadLevel("level_" + rndLvl);

	}

}
