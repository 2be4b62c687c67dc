// Stand-in for Photon PUN's PhotonNetwork and, behind it, the Photon Cloud: an in-process game server holding the rooms of the one local client.
// Unlike the Cloud, which removes a room when its last player leaves, it keeps an empty room for EmptyRoomTtl, so that the one client can list and join a room it left.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public static class PhotonNetwork
{
	enum State { Disconnected, Connecting, Master, Joining, Joined, Leaving }

	const float Step = 0.1f;            // the server's answer time
	const float ConnectTimeout = 1.5f;  // no answer to a connect attempt for this long: it fails
	const float Timeout = 10f;          // Photon's client timeout: an established connection silent this long is dropped
	const float EmptyRoomTtl = 60f;     // an empty room is kept this long, then goes away

	class Pending { public float due, posted; public bool local; public Action act; }

	static State state;
	static bool offline, insideLobby;
	static Room current;  // the room this client is in (online or offline)
	static List<Room> rooms;  // the server's rooms
	static List<Pending> queue;
	static PhotonHandler handler;
	static float silence;
	static int lastViewId;
	static int roundTrip;  // ms from a request being posted to the server's answer running
	static PhotonPlayer local;

	/// <summary>
	/// Nothing reads these fields, so setting them has no effect in this stub. In PUN, sendRate and
	/// sendRateOnSerialize set how many times per second updates are sent and serialized.
	/// </summary>
	public static int sendRate, sendRateOnSerialize, MaxResendsBeforeDisconnect;
	public static bool automaticallySyncScene;

	static PhotonNetwork() { Reset(); StandIn.WorldReset += Reset; }

	static void Reset()
	{
		state = State.Disconnected; offline = insideLobby = false; current = null;
		rooms = new List<Room>(); queue = new List<Pending>(); handler = null; silence = 0; lastViewId = 0;
		roundTrip = 0; local = new PhotonPlayer(true);
		sendRate = 20; sendRateOnSerialize = 10; MaxResendsBeforeDisconnect = 5; automaticallySyncScene = false;
	}

	// ---- state
	static bool online => !offline && state >= State.Master;
	public static bool connected => offline || state >= State.Master;
	public static bool inRoom => current != null;
	public static Room room => current;
	public static PhotonPlayer player => local;
	public static PhotonPlayer[] playerList => current != null ? current.players.ToArray() : new[] { local };
	public static bool isMasterClient => offline || current != null && current.masterId == local.ID;
	/// <summary>
	/// Gives null whenever this client is not the master. PUN instead returns the room's master
	/// player to every client in the room.
	/// </summary>
	public static PhotonPlayer masterClient => isMasterClient ? local : null;
	public static int countOfRooms => online ? rooms.Count : 0;
	public static int countOfPlayersInRooms => online ? rooms.Sum(r => r.playerCount) : 0;
	/// <summary>
	/// Counts only this one client. In PUN this is the number of players connected to the
	/// application across the server.
	/// </summary>
	public static int countOfPlayers => online ? 1 : 0;
	public static RoomInfo[] GetRoomList() => online ? rooms.Where(r => r.visible).ToArray<RoomInfo>() : new RoomInfo[0];
	public static int GetPing() => online ? roundTrip : 0;

	public static bool offlineMode
	{
		get => offline;
		set
		{
			if (value == offline) return;
			if (value && connected) { Debug.LogError("Can't start OFFLINE mode while connected!"); return; }
			GoDisconnected();
			offline = value;
			if (offline) Send("OnConnectedToMaster");
		}
	}

	// ---- connection
	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (offline) { offline = false; current = null; }
		if (state != State.Disconnected) { Debug.Log("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: " + state); return false; }
		state = State.Connecting; silence = 0;
		Post(Step, () =>
		{
			Send("OnConnectedToPhoton");
			Post(Step, () => { state = State.Master; Send("OnConnectedToMaster"); Post(Step, JoinedLobby); });
		});
		return true;
	}

	static void JoinedLobby()
	{
		insideLobby = true;
		Send("OnJoinedLobby");
		Send("OnReceivedRoomListUpdate");
	}

	public static void Disconnect()
	{
		if (offline) { offline = false; current = null; Send("OnDisconnectedFromPhoton"); return; }
		if (state == State.Disconnected) return;
		GoDisconnected();
		Post(0, () => Send("OnDisconnectedFromPhoton"), true);
	}

	static void GoDisconnected()
	{
		ExitRoom();
		queue.Clear();
		state = State.Disconnected; insideLobby = false;
	}

	// ---- rooms
	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		if (offline) return EnterOffline(roomName, roomOptions);
		if (!OnMaster("CreateRoom")) return false;
		roomName = roomName ?? Guid.NewGuid().ToString();
		Answer(() =>
		{
			if (Find(roomName) == null) Enter(new Room(roomName, roomOptions), true);
			else Failed("OnPhotonCreateRoomFailed", 32766, "A game with the specified id already exist.");
		});
		return true;
	}

	public static bool JoinRandomRoom()
	{
		if (offline) return EnterOffline("offline room", null);
		if (!OnMaster("JoinRandomRoom")) return false;
		Answer(() =>
		{
			var r = rooms.FirstOrDefault(x => x.open && x.visible && !x.full);
			if (r != null) Enter(r, false);
			else Failed("OnPhotonRandomJoinFailed", 32760, "No match found");
		});
		return true;
	}

	public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		if (offline) return EnterOffline(roomName, roomOptions);
		if (!OnMaster("JoinOrCreateRoom")) return false;
		Answer(() =>
		{
			var r = Find(roomName);
			if (r == null) Enter(new Room(roomName, roomOptions), true);
			else if (!r.open) Failed("OnPhotonJoinRoomFailed", 32764, "Game closed");
			else if (r.full) Failed("OnPhotonJoinRoomFailed", 32765, "Game full");
			else Enter(r, false);
		});
		return true;
	}

	public static bool LeaveRoom()
	{
		if (offline)
		{
			if (current == null) return false;
			current = null; Send("OnLeftRoom");
			return true;
		}
		if (state != State.Joined) { Debug.Log("PhotonNetwork.LeaveRoom() failed: not in a room"); return false; }
		ExitRoom();
		state = State.Leaving;
		Post(Step, () =>
		{
			Send("OnLeftRoom");
			Post(Step, () => { state = State.Master; Send("OnConnectedToMaster"); JoinedLobby(); });
		});
		return true;
	}

	public static bool SetMasterClient(PhotonPlayer masterClientPlayer)
	{
		if (current == null || !isMasterClient || !current.players.Contains(masterClientPlayer)) return false;
		current.masterId = masterClientPlayer.ID;
		return true;
	}

	static Room Find(string name) => rooms.FirstOrDefault(r => r.name == name);

	static bool OnMaster(string op)
	{
		if (state == State.Master) return true;
		Debug.LogError(op + " failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
		return false;
	}

	// A room operation: the client waits (Joining) for the server's answer on a later frame.
	static void Answer(Action act) { state = State.Joining; Post(Step, act); }

	static void Failed(string callback, short code, string msg)
	{
		state = State.Master;
		Send(callback, new object[] { code, msg });
	}

	static bool EnterOffline(string roomName, RoomOptions options)
	{
		if (current != null) { Debug.LogError("In offline mode you still have to leave a room to enter another."); return false; }
		Enter(new Room(roomName ?? "offline room", options), true);
		return true;
	}

	static void Enter(Room r, bool created)
	{
		if (!offline)
		{
			if (created) rooms.Add(r);
			state = State.Joined; insideLobby = false;
		}
		local.ID = ++r.lastActor;
		if (r.players.Count == 0) r.masterId = local.ID;
		r.players.Add(local);
		current = r;
		if (created) Send("OnCreatedRoom");
		Send("OnJoinedRoom");
	}

	static void ExitRoom()
	{
		if (current == null) return;
		current.players.Remove(local);
		current.emptySince = Time.time;
		current = null;
	}

	// ---- objects
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data = null) =>
		Spawn(prefabName, position, rotation, local.ID, "Instantiate");

	public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data = null)
	{
		if (isMasterClient) return Spawn(prefabName, position, rotation, 0, "InstantiateSceneObject");
		Debug.LogError("Failed to InstantiateSceneObject prefab: " + prefabName + ". Client is not the MasterClient in this room.");
		return null;
	}

	// The prefab's view gets its owner and a new ID before it is copied, so the copy's Awake already sees them.
	static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, int owner, string op)
	{
		if (current == null) { Debug.LogError("Failed to " + op + " prefab: " + prefabName + ". Client should be in a room."); return null; }
		var prefab = Resources.Load(prefabName) as GameObject;
		var view = prefab == null ? null : prefab.GetComponent<PhotonView>();
		if (view == null) { Debug.LogError("Failed to " + op + " prefab: " + prefabName + ". It must be in Resources and have a PhotonView."); return null; }
		int oldId = view.viewID, oldOwner = view.ownerId;
		// The group and data arguments are dropped, so a spawned view carries no instantiation
		// data. PUN hands that data to the new PhotonView's instantiationData.
		view.viewID = NextViewId(); view.ownerId = owner;
		try { return (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation); }
		finally { view.viewID = oldId; view.ownerId = oldOwner; }
	}

	internal static int NextViewId() => ++lastViewId;

	/// <summary>
	/// Only calls Application.LoadLevel. PUN's LoadLevel also pauses the message queue, and when
	/// automaticallySyncScene is set it passes the scene on to the other clients.
	/// </summary>
	public static void LoadLevel(string levelName) => Application.LoadLevel(levelName);

	// ---- callbacks and the per-frame work
	static void Send(string method, object arg = null)
	{
		foreach (var b in StandIn.ActiveBehaviours()) StandIn.Call(b, method, arg);
	}

	// Runs act on a later frame, delay seconds from now; a server answer (not local) waits while the network is down.
	static void Post(float delay, Action act, bool isLocal = false)
	{
		if (handler == null)
		{
			var go = new GameObject("PhotonMono");
			handler = go.AddComponent<PhotonHandler>();
			UnityEngine.Object.DontDestroyOnLoad(go);
		}
		queue.Add(new Pending { due = Time.time + delay, posted = Time.time, local = isLocal, act = act });
	}

	static bool Due(Pending p) => Time.time > p.posted && Time.time >= p.due && (p.local || !StandIn.NetworkDown);

	internal static void Tick()
	{
		if (!offline && state != State.Disconnected && StandIn.NetworkDown)
		{
			silence += Time.deltaTime;
			if (silence >= (state == State.Connecting ? ConnectTimeout : Timeout)) Drop();
		}
		else silence = 0;

		if (rooms.RemoveAll(r => r.playerCount == 0 && Time.time - r.emptySince >= EmptyRoomTtl) > 0 && insideLobby)
			Post(Step, () => { if (insideLobby) Send("OnReceivedRoomListUpdate"); });

		for (Pending p; (p = queue.FirstOrDefault(Due)) != null; )
		{
			queue.Remove(p);
			if (!p.local) roundTrip = Mathf.RoundToInt((Time.time - p.posted) * 1000);
			p.act();
		}
	}

	static void Drop()
	{
		bool connecting = state == State.Connecting;
		GoDisconnected();
		if (connecting) Send("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
		else Send("OnConnectionFail", DisconnectCause.DisconnectByClientTimeout);
		Send("OnDisconnectedFromPhoton");
	}
}

// PUN's hidden per-frame runner (kept across scene loads).
class PhotonHandler : MonoBehaviour
{
	void Update() => PhotonNetwork.Tick();
}
