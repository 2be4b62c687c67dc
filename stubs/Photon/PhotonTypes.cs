// Stand-in for Photon PUN's client types (PhotonView, PhotonPlayer, Room, RoomInfo, RoomOptions, TypedLobby, PhotonTargets, PhotonStream, PhotonMessageInfo, PunRPC, DisconnectCause, Photon.MonoBehaviour) and ExitGames.Client.Photon.Hashtable.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace ExitGames.Client.Photon
{
	// Photon's Hashtable: a dictionary whose indexer gives null for a missing key.
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key]
		{
			get => TryGetValue(key, out var v) ? v : null;
			set => base[key] = value;
		}

		// SetCustomProperties semantics: merges the given entries, a null value removes its key.
		internal void Merge(Hashtable props)
		{
			if (props == null) return;
			foreach (var kv in props) if (kv.Value == null) Remove(kv.Key); else base[kv.Key] = kv.Value;
		}
	}
}

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView => GetComponent<PhotonView>();
	}
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public enum PhotonTargets { All, Others, MasterClient, OthersBuffered }

public enum DisconnectCause { ExceptionOnConnect, DisconnectByClientTimeout }

public class TypedLobby
{
	public static readonly TypedLobby Default = new TypedLobby();
}

public class RoomOptions
{
	public bool isVisible = true;
	public bool IsOpen = true;
	public byte maxPlayers;  // 0: no limit
}

public class PhotonPlayer
{
	public string name = "";
	public int ID { get; internal set; } = -1;  // the actor number in the current room
	public readonly bool isLocal;
	public readonly Hashtable customProperties = new Hashtable();

	internal PhotonPlayer(bool isLocal) { this.isLocal = isLocal; }

	public bool isMasterClient => PhotonNetwork.masterClient == this;
	public void SetCustomProperties(Hashtable propertiesToSet) => customProperties.Merge(propertiesToSet);
	public override string ToString() => "#" + ID.ToString("00") + " '" + name + "'";
}

// What the lobby lists; the stand-in server keeps its room state here too.
public class RoomInfo
{
	public string name { get; }
	public int playerCount => players.Count;
	public int maxPlayers;
	public bool open, visible;
	public readonly Hashtable customProperties = new Hashtable();
	internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
	internal int masterId, lastActor;
	internal float emptySince;

	internal RoomInfo(string name, RoomOptions options)
	{
		this.name = name;
		open = options?.IsOpen ?? true;
		visible = options?.isVisible ?? true;
		maxPlayers = options?.maxPlayers ?? 0;
	}

	internal bool full => maxPlayers > 0 && playerCount >= maxPlayers;
	public override string ToString() => "Room: '" + name + "' " + (visible ? "visible" : "hidden") + "," + (open ? "open" : "closed") + " " + playerCount + "/" + maxPlayers;
}

public class Room : RoomInfo
{
	internal Room(string name, RoomOptions options) : base(name, options) { }
	public void SetCustomProperties(Hashtable propertiesToSet) => customProperties.Merge(propertiesToSet);
}

public struct PhotonMessageInfo
{
}

// What OnPhotonSerializeView writes to or reads from. The lone client has no one to send to, so nothing calls it.
public class PhotonStream
{
	readonly List<object> data = new List<object>();
	int next;
	public bool isWriting { get; }
	public void SendNext(object obj) { if (isWriting) data.Add(obj); }
	public object ReceiveNext() => !isWriting && next < data.Count ? data[next++] : null;
}

public class PhotonView : UnityEngine.MonoBehaviour
{
	public int viewID;
	public int ownerId;  // 0: the room's (scene objects), else the owning player's ID

	static readonly Dictionary<(Type, string), MethodInfo[]> rpcs = new Dictionary<(Type, string), MethodInfo[]>();

	void Awake() { if (viewID == 0) viewID = PhotonNetwork.NextViewId(); }

	public PhotonPlayer owner => ownerId != 0 && ownerId == PhotonNetwork.player.ID ? PhotonNetwork.player : null;
	public bool isMine => ownerId == 0 ? PhotonNetwork.isMasterClient : ownerId == PhotonNetwork.player.ID;

	// Targets that include this client run the method at once, as PUN does for the local client; others are nobody.
	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		bool here = target == PhotonTargets.MasterClient ? PhotonNetwork.isMasterClient : target != PhotonTargets.Others && target != PhotonTargets.OthersBuffered;
		if (CanSend() && here) Execute(methodName, parameters);
	}

	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
	{
		if (!CanSend()) return;
		if (targetPlayer == null) Debug.LogError("RPC \"" + methodName + "\" to a null player.");
		else if (targetPlayer == PhotonNetwork.player) Execute(methodName, parameters);
	}

	static bool CanSend()
	{
		if (PhotonNetwork.connected) return true;
		Debug.LogError("Cannot send messages when not connected. Either connect to Photon OR use offline mode!");
		return false;
	}

	void Execute(string methodName, object[] args)
	{
		if (!gameObject.activeInHierarchy) return;
		args = args ?? new object[0];
		var info = new PhotonMessageInfo();
		bool found = false;
		foreach (var b in StandIn.ActiveBehaviours())
		{
			if (b.gameObject != gameObject) continue;
			foreach (var m in Methods(b.GetType(), methodName))
			{
				var call = Fit(m.GetParameters(), args, info);
				if (call == null) continue;
				found = true;
				m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, call, null);
				break;
			}
		}
		if (!found)
			Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with the [PunRPC] property that takes (" +
				string.Join(", ", args.Select(a => a?.GetType().Name ?? "null")) + ")");
	}

	static MethodInfo[] Methods(Type type, string name)
	{
		if (rpcs.TryGetValue((type, name), out var ms)) return ms;
		var list = new List<MethodInfo>();
		for (var t = type; t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
			list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
				.Where(m => m.Name == name && m.IsDefined(typeof(PunRPC), false)));
		return rpcs[(type, name)] = list.ToArray();
	}

	// The arguments for a method taking exactly these values, plus a trailing PhotonMessageInfo if it declares one; null if they do not fit.
	static object[] Fit(ParameterInfo[] ps, object[] args, PhotonMessageInfo info)
	{
		bool withInfo = ps.Length == args.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo);
		if (ps.Length != args.Length && !withInfo) return null;
		for (int i = 0; i < args.Length; i++)
		{
			var t = ps[i].ParameterType;
			if (args[i] == null ? t.IsValueType : !t.IsInstanceOfType(args[i])) return null;
		}
		return withInfo ? args.Append(info).ToArray() : args;
	}
}
