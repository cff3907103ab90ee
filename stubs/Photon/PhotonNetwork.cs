// Stand-in for Photon PUN classic (PhotonNetwork, Photon.PunBehaviour, rooms, players, events): a plain room service
// inside the process, no network. Each PhotonClient is one peer, so two peers in one process can meet in a room;
// PhotonNetwork is the game's own peer. As in PUN, answers come on a later frame (from a "PhotonMono" object):
// the game's peer sends them as messages to the active objects (OnConnectedToMaster, OnPhotonRandomJoinFailed,
// OnCreatedRoom, OnJoinedRoom, OnPhotonPlayerConnected/Disconnected, OnLeftRoom, OnDisconnectedFromPhoton),
// another peer hands them to its aOnCallback; events raised in a room reach the other peers' OnEventCall.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Photon
{
	public class PunBehaviour : MonoBehaviour
	{
		public virtual void OnConnectedToMaster() { }
		public virtual void OnJoinedLobby() { }
		public virtual void OnJoinedRoom() { }
	}
}

// The game only imports this namespace.
namespace ExitGames.Client.Photon
{
	public static class PhotonClientNamespace { }
}

public class RoomOptions { public byte MaxPlayers; }
public class TypedLobby { }
public class RaiseEventOptions { }

public class PhotonPlayer
{
	internal readonly PhotonClient mClient;
	public int ID { get; internal set; }
	public string NickName;
	public bool IsLocal { get { return mClient == PhotonNetwork.sClient; } }
	internal PhotonPlayer(PhotonClient pClient, int pId, string pNickName) { mClient = pClient; ID = pId; NickName = pNickName; }
}

public class Room
{
	internal readonly List<PhotonPlayer> mPlayers = new List<PhotonPlayer>();
	public string name { get; internal set; }
	public byte MaxPlayers { get; internal set; }
	public int PlayerCount { get { return mPlayers.Count; } }
}

public class PhotonClient
{
	class Handler : MonoBehaviour { void Update() { while (sPending.Count > 0) sPending.Dequeue()(); } }

	static readonly List<Room> sRooms = new List<Room>();
	static readonly Queue<Action> sPending = new Queue<Action>();
	static Handler sHandler;
	static int sLastPlayerId;

	public readonly PhotonPlayer aPlayer;
	public Room aRoom { get; private set; }
	public bool aIsConnected { get; private set; }
	public Action<string, object> aOnCallback;
	public PhotonNetwork.EventCallback aOnEvent;

	public PhotonClient(string pNickName) { aPlayer = new PhotonPlayer(this, ++sLastPlayerId, pNickName); }

	static void _Post(Action pAction)
	{
		if (sHandler == null)
		{
			GameObject lObject = new GameObject("PhotonMono");
			UnityEngine.Object.DontDestroyOnLoad(lObject);
			sHandler = lObject.AddComponent<Handler>();
		}
		sPending.Enqueue(pAction);
	}
	void _Callback(string pName, object pValue)
	{
		_Post(() =>
		{
			if (aOnCallback != null) { aOnCallback(pName, pValue); return; }
			HashSet<GameObject> lObjects = new HashSet<GameObject>();
			foreach (MonoBehaviour lBehaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
				if (lBehaviour.isActiveAndEnabled) lObjects.Add(lBehaviour.gameObject);
			foreach (GameObject lObject in lObjects) lObject.SendMessage(pName, pValue, SendMessageOptions.DontRequireReceiver);
		});
	}

	public bool ConnectUsingSettings(string pGameVersion)
	{
		if (aIsConnected) return false;
		aIsConnected = true;
		_Callback("OnConnectedToMaster", null);
		return true;
	}

	public bool JoinRandomRoom()
	{
		if (!aIsConnected || aRoom != null) return false;
		Room lRoom = sRooms.Find(r => r.MaxPlayers == 0 || r.PlayerCount < r.MaxPlayers);
		if (lRoom == null) _Callback("OnPhotonRandomJoinFailed", new object[] { (short)32760, "No match found" });
		else _Join(lRoom);
		return true;
	}

	public bool CreateRoom(string pRoomName, RoomOptions pOptions, TypedLobby pLobby)
	{
		if (!aIsConnected || aRoom != null) return false;
		pRoomName = pRoomName ?? Guid.NewGuid().ToString();
		if (sRooms.Exists(r => r.name == pRoomName))
		{
			_Callback("OnPhotonCreateRoomFailed", new object[] { (short)32766, "A game with the specified id already exist." });
			return true;
		}
		Room lRoom = new Room { name = pRoomName, MaxPlayers = pOptions != null ? pOptions.MaxPlayers : (byte)0 };
		sRooms.Add(lRoom);
		_Callback("OnCreatedRoom", null);
		_Join(lRoom);
		return true;
	}

	void _Join(Room pRoom)
	{
		aRoom = pRoom;
		pRoom.mPlayers.Add(aPlayer);
		_Callback("OnJoinedRoom", null);
		foreach (PhotonPlayer lOther in pRoom.mPlayers)
			if (lOther != aPlayer) lOther.mClient._Callback("OnPhotonPlayerConnected", aPlayer);
	}

	public bool LeaveRoom()
	{
		if (aRoom == null) return false;
		Room lRoom = aRoom;
		aRoom = null;
		lRoom.mPlayers.Remove(aPlayer);
		if (lRoom.PlayerCount == 0) sRooms.Remove(lRoom);
		foreach (PhotonPlayer lOther in lRoom.mPlayers) lOther.mClient._Callback("OnPhotonPlayerDisconnected", aPlayer);
		_Callback("OnLeftRoom", null);
		return true;
	}

	public void Disconnect()
	{
		if (!aIsConnected) return;
		LeaveRoom();
		aIsConnected = false;
		_Callback("OnDisconnectedFromPhoton", null);
	}

	// Sends to the other players of the room, in order.
	public bool RaiseEvent(byte pEventCode, object pContent, bool pIsReliable, RaiseEventOptions pOptions)
	{
		if (aRoom == null) return false;
		int lSenderId = aPlayer.ID;
		foreach (PhotonPlayer lOther in aRoom.mPlayers)
		{
			PhotonClient lClient = lOther.mClient;
			if (lClient != this) _Post(() => lClient.aOnEvent?.Invoke(pEventCode, pContent, lSenderId));
		}
		return true;
	}
}

public static class PhotonNetwork
{
	public delegate void EventCallback(byte eventCode, object content, int senderId);

	public static PhotonClient sClient = new PhotonClient("");

	public static EventCallback OnEventCall { get { return sClient.aOnEvent; } set { sClient.aOnEvent = value; } }
	public static string playerName { get { return sClient.aPlayer.NickName; } set { sClient.aPlayer.NickName = value; } }
	public static PhotonPlayer player { get { return sClient.aPlayer; } }
	public static Room room { get { return sClient.aRoom; } }
	public static bool connected { get { return sClient.aIsConnected; } }
	public static bool isMasterClient { get { return room != null && room.mPlayers[0] == player; } }
	public static PhotonPlayer[] playerList { get { return room != null ? room.mPlayers.ToArray() : new PhotonPlayer[0]; } }
	public static PhotonPlayer[] otherPlayers { get { return Array.FindAll(playerList, p => p != player); } }

	public static bool ConnectUsingSettings(string gameVersion) { return sClient.ConnectUsingSettings(gameVersion); }
	public static bool JoinRandomRoom() { return sClient.JoinRandomRoom(); }
	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) { return sClient.CreateRoom(roomName, roomOptions, typedLobby); }
	public static bool LeaveRoom() { return sClient.LeaveRoom(); }
	public static void Disconnect() { sClient.Disconnect(); }
	public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options) { return sClient.RaiseEvent(eventCode, eventContent, sendReliable, options); }
}
