/*
 * Runs the room lobby on Photon. It builds 20 room rows, connects if needed, and refreshes the
 * rows from PhotonNetwork.GetRoomList every second and on each Photon room list update. Each row's
 * data is a TabItemLobby in tabItems, and its display is the Transform at the same index in items;
 * updateItems copies the data into the display. Joining or creating a room stores the name on
 * GlobalMgr and calls its loadLevelRoom. CreateRoomPressed opens the create panel, and CreateBack
 * or Escape closes it.
 */
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;



public class LobbyManager : MonoBehaviour {

	public GlobalManager GlobalMgr;
	private float updateTimer;
	public GameObject tabMenu;
	private GameObject buttons;
	/// <summary>
	/// Scratch reference reused by the loops; after Start it points at the last of the 20
	/// TabItemLobby objects.
	/// </summary>
	private TabItemLobby item;
	private RoomInfo[] rooms;
	
	private GameObject menuCreate;
	private GameObject enterNameWarning;
	private InputText enterName;
	private List<Transform>items = new List<Transform>();
	private List<TabItemLobby>tabItems = new List<TabItemLobby>();

	void Start () {
		GlobalMgr= GameObject.Find("GlobalManager").GetComponent<GlobalManager>();
		GlobalMgr.enterCustomRoom = false;
		menuCreate = GameObject.Find("menu_create");
		menuCreate.SetActive(false);
		enterNameWarning = menuCreate.transform.Find("warning").gameObject;
		enterNameWarning.SetActive(false);
		enterName = menuCreate.transform.Find ("inputText").GetComponent<InputText>();

		buttons = GameObject.Find ("buttons");
	
		Debug.Log("Lobby Start");
		Debug.Log("GlobalMgr.offlineMode = "+GlobalMgr.offlineMode);
		tabMenu = GameObject.Find("tabMenuLobby");

		var _tabItemResource = Resources.Load("tabItemLobby") as GameObject;
		Transform container = GameObject.Find ("slider").transform;
		// The row count caps the rooms shown: rooms past index 19 fail the i < tabItems.Count
		// check and are skipped.
		for(int i=0;i<20;i++) {
			
			var row = GameObject.Instantiate(_tabItemResource);
			row.layer = 8;
			row.transform.parent = container;
			// Rows are stacked 60 units apart from y = 180, so row 0 is at 180 and row 19 at -960.
			row.transform.localPosition = new Vector3(0, 180-i*60, -10);
			row.transform.Find ("name").gameObject.GetComponent<tk2dTextMesh>().text = "___";
			row.transform.Find ("players").gameObject.GetComponent<tk2dTextMesh>().text = "0/6";

			row.transform.Find("btn_lobby_join_room").GetComponent<Buttons>().disableButton();
			items.Add (row.transform);



			this.item = new TabItemLobby();
			tabItems.Add(this.item);
		}
		GlobalMgr.guiCam = Camera.main;

		// Send rates are set only when this scene makes the connection; a connection that already
		// exists keeps its current settings.
		if (!PhotonNetwork.connected) {
			PhotonNetwork.ConnectUsingSettings("neon_embedded_01");
			Debug.Log("Set Send Rate in Room: "+GlobalMgr.sendRate);
			PhotonNetwork.sendRate = GlobalMgr.sendRate;
			PhotonNetwork.sendRateOnSerialize = GlobalMgr.sendRate;
			PhotonNetwork.MaxResendsBeforeDisconnect = 10;
		}
	}
	void OnJoinedLobby() {
		Debug.Log ("Lobby: OnJoinedLobby");
		Debug.Log("PhotonNetwork.countOfRooms: "+PhotonNetwork.countOfRooms);
		Debug.Log("PhotonNetwork.countOfPlayersInRooms: "+PhotonNetwork.countOfPlayersInRooms);
		Debug.Log("PhotonNetwork.countOfPlayers: "+PhotonNetwork.countOfPlayers);
		
	}

	void OnReceivedRoomListUpdate() {
		Debug.Log("OnReceivedRoomListUpdate");
		// Resets only the one TabItemLobby held in item; the timed refresh in Update is the one
		// that resets every row.
		item.resetData();
		if(PhotonNetwork.countOfRooms>0) {
			
			rooms = PhotonNetwork.GetRoomList ();
			for(int i=0;i<rooms.Length;i++) {
				
				if(i < tabItems.Count) {
					item = tabItems[i];
					tabItems[i].hasData = true;
					tabItems[i].name = rooms[i].name;
					tabItems[i].players = rooms[i].playerCount;
				}
			}
			updateItems ();
		}
	}

	

	public void JoinRoomPressed(string _roomName) {
		GlobalMgr.enterCustomRoom = true;
		GlobalMgr.customRoomName = _roomName;
		GlobalMgr.loadLevelRoom();
		
	}
	

	void OnJoinedRoom() {
		Debug.Log ("Lobby: OnJoinedRoom");
		PhotonNetwork.automaticallySyncScene = true;		
	}




	public void CreateRoomPressed() {
		tabMenu.SetActive (false);
		buttons.SetActive (false);
		
		menuCreate.SetActive(true);
	
	}

	public void CreateCreate() {
	
		// Accepts 3 to 14 characters inclusive; otherwise the warning pops in from half scale with
		// a 0.4 s elastic tween.
		if(enterName.inputName.Length>=3 && enterName.inputName.Length <= 14) {
			
			GlobalMgr.enterCustomRoom = true;
			GlobalMgr.customRoomName = enterName.inputName;
			GlobalMgr.loadLevelRoom();
		}else{
			enterNameWarning.SetActive(true);
			enterNameWarning.transform.localScale = new Vector3(0.5f,0.5f,0.5f);
			HOTween.To(enterNameWarning.transform,0.4f,new TweenParms().Prop ("localScale",new Vector3(1f,1f,1f)).Ease(EaseType.EaseOutElastic));
		}
	}


	public void CreateBack() {
		tabMenu.SetActive (true);
		buttons.SetActive (true);
		menuCreate.SetActive(false);
	}

	public void DisconnectToUpgrades() {
		GlobalMgr.disconnectPhoton(2);
	}

	void updateItems() {
		for(int j =0;j< tabItems.Count;j++) {
			
			
			item = tabItems[j];
			items[j].Find ("name").GetComponent<tk2dTextMesh>().text = item.name;
			items[j].Find ("players").GetComponent<tk2dTextMesh>().text = item.players.ToString() + "/6";
			if(item.hasData) {
				items[j].Find("btn_lobby_join_room").GetComponent<Buttons>().enableButton();
			}else{
				items[j].Find("btn_lobby_join_room").GetComponent<Buttons>().disableButton();
			}
			
		}
		// Because the timer is reset here, a Photon list update also pushes the next timed refresh
		// a full second later.
		updateTimer = 0;
	}

	private void Update() {
		if(Input.GetKeyDown(KeyCode.Escape)) {
			if(menuCreate.activeSelf) {
				CreateBack();
			}else{
				DisconnectToUpgrades();
			}
		}
		
		updateTimer+=Time.deltaTime;
		if(updateTimer>= 1) {
			updateTimer = 0;
			
			// Every row is reset first; then only the first min(room count, 20) rows are refilled
			// and marked hasData.
			for (int j = 0; j < tabItems.Count; j++) {
				item = tabItems [j];
				
				item.resetData();
			}

			if(PhotonNetwork.countOfRooms>0) {
				
				rooms = PhotonNetwork.GetRoomList ();
				for(int i=0;i<rooms.Length;i++) {
					
					if(i < tabItems.Count) {
						item = tabItems[i];
						tabItems[i].hasData = true;
						tabItems[i].name = rooms[i].name;
						tabItems[i].players = rooms[i].playerCount;
					}
				}
			}
			updateItems ();
			 
		}

	}
}
