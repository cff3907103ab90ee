// Stand-in for Photon PUN classic (PhotonNetwork, Photon.PunBehaviour, rooms, players, events): the client of the
// room service in the server stand-in (stubs/GameServer/PhotonServer.cs, its messages are described there), at
// 127.0.0.1:$JUMP_PHOTON_PORT (5055). Each PhotonClient is one connection; PhotonNetwork is the game's own. As in PUN,
// answers come on a later frame (from a "PhotonMono" object): the game's client sends them as messages to the active
// objects (OnConnectedToMaster, OnPhotonRandomJoinFailed, OnJoinedRoom, OnPhotonPlayerConnected); events raised in a
// room reach the other clients' OnEventCall. Event contents: int, float, bool, string, int[], float[], object[].
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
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
	internal int mId;
}

public class Room
{
	internal readonly List<PhotonPlayer> mPlayers = new List<PhotonPlayer>();
}

public class PhotonClient
{
	class Handler : MonoBehaviour { void Update() { Action lAction; while (sPending.TryDequeue(out lAction)) lAction(); } }

	static readonly ConcurrentQueue<Action> sPending = new ConcurrentQueue<Action>();
	static Handler sHandler;

	TcpClient mTcp;

	public readonly PhotonPlayer aPlayer = new PhotonPlayer();
	public Room aRoom { get; private set; }
	public PhotonPlayer[] aPlayerList { get { return aRoom != null ? aRoom.mPlayers.ToArray() : new PhotonPlayer[0]; } }
	public PhotonNetwork.EventCallback aOnEvent;

	// Runs on the main thread, a frame later, while that connection is still open.
	void _Post(TcpClient pTcp, Action pAction)
	{
		sPending.Enqueue(() => { if (mTcp == pTcp) pAction(); });
	}

	void _Callback(string pName, object pValue)
	{
		if (this != PhotonNetwork.sClient)
			return;
		HashSet<GameObject> lObjects = new HashSet<GameObject>();
		foreach (MonoBehaviour lBehaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
			if (lBehaviour.isActiveAndEnabled) lObjects.Add(lBehaviour.gameObject);
		foreach (GameObject lObject in lObjects) lObject.SendMessage(pName, pValue, SendMessageOptions.DontRequireReceiver);
	}

	public bool ConnectUsingSettings(string pGameVersion)
	{
		if (mTcp != null) return false;
		string lPort = Environment.GetEnvironmentVariable("JUMP_PHOTON_PORT");
		if (string.IsNullOrEmpty(lPort)) lPort = "5055";
		try { mTcp = new TcpClient("127.0.0.1", int.Parse(lPort)) { NoDelay = true }; }
		catch (SocketException e)
		{
			Debug.LogError("Photon: no room service at 127.0.0.1:" + lPort + " - " + e.Message);
			return false;
		}
		if (sHandler == null)
		{
			GameObject lObject = new GameObject("PhotonMono");
			UnityEngine.Object.DontDestroyOnLoad(lObject);
			sHandler = lObject.AddComponent<Handler>();
		}
		TcpClient lTcp = mTcp;
		new Thread(() => _Receive(lTcp)) { IsBackground = true }.Start();
		_Post(lTcp, () => _Callback("OnConnectedToMaster", null));
		return true;
	}

	void _Receive(TcpClient pTcp)
	{
		try
		{
			BinaryReader lReader = new BinaryReader(pTcp.GetStream());
			while (true)
			{
				switch (lReader.ReadByte())
				{
				case 1:
					Room lRoom = new Room();
					int lOwnId = lReader.ReadInt32();
					for (int i = lReader.ReadInt32(); i > 0; i--)
					{
						int lId = lReader.ReadInt32();
						lRoom.mPlayers.Add(lId == lOwnId ? aPlayer : new PhotonPlayer { mId = lId });
					}
					_Post(pTcp, () => { aRoom = lRoom; _Callback("OnJoinedRoom", null); });
					break;
				case 2:
					_Post(pTcp, () => _Callback("OnPhotonRandomJoinFailed", new object[] { (short)32760, "No match found" }));
					break;
				case 3:
					PhotonPlayer lPlayer = new PhotonPlayer { mId = lReader.ReadInt32() };
					_Post(pTcp, () => { aRoom.mPlayers.Add(lPlayer); _Callback("OnPhotonPlayerConnected", lPlayer); });
					break;
				case 4:
					int lLeftId = lReader.ReadInt32();
					_Post(pTcp, () => aRoom.mPlayers.RemoveAll(p => p.mId == lLeftId));
					break;
				case 5:
					int lSenderId = lReader.ReadInt32();
					byte lCode = lReader.ReadByte();
					object lContent = _Read(new BinaryReader(new MemoryStream(lReader.ReadBytes(lReader.ReadInt32()))));
					_Post(pTcp, () => aOnEvent?.Invoke(lCode, lContent, lSenderId));
					break;
				}
			}
		}
		catch (Exception) { }
	}

	public bool JoinRandomRoom()
	{
		return _Send(1, null);
	}

	// Always a new room: the service names it.
	public bool CreateRoom(string pRoomName, RoomOptions pOptions, TypedLobby pLobby)
	{
		return _Send(2, w => w.Write(pOptions != null ? pOptions.MaxPlayers : (byte)0));
	}

	// Closing the connection leaves the room.
	public void Disconnect()
	{
		if (mTcp == null) return;
		mTcp.Close();
		mTcp = null;
		aRoom = null;
	}

	// Sends to the other players of the room, in order.
	public bool RaiseEvent(byte pEventCode, object pContent, bool pIsReliable, RaiseEventOptions pOptions)
	{
		if (aRoom == null) return false;
		MemoryStream lContent = new MemoryStream();
		_Write(new BinaryWriter(lContent), pContent);
		return _Send(3, w => { w.Write(pEventCode); w.Write((int)lContent.Length); w.Write(lContent.ToArray()); });
	}

	bool _Send(byte pOp, Action<BinaryWriter> pFields)
	{
		if (mTcp == null || (pOp != 3 && aRoom != null)) return false;
		MemoryStream lOut = new MemoryStream();
		BinaryWriter lWriter = new BinaryWriter(lOut);
		lWriter.Write(pOp);
		pFields?.Invoke(lWriter);
		try { mTcp.GetStream().Write(lOut.ToArray()); }
		catch (IOException) { return false; }
		return true;
	}

	static void _Write(BinaryWriter pWriter, object pValue)
	{
		switch (pValue)
		{
		case int lInt: pWriter.Write('i'); pWriter.Write(lInt); break;
		case float lFloat: pWriter.Write('f'); pWriter.Write(lFloat); break;
		case bool lBool: pWriter.Write('b'); pWriter.Write(lBool); break;
		case string lString: pWriter.Write('s'); pWriter.Write(lString); break;
		case Array lArray:
			pWriter.Write(pValue is int[] ? 'I' : pValue is float[] ? 'F' : 'o');
			pWriter.Write(lArray.Length);
			foreach (object lItem in lArray) _Write(pWriter, lItem);
			break;
		default: throw new NotSupportedException("Photon event content " + pValue);
		}
	}

	static object _Read(BinaryReader pReader)
	{
		char lType = pReader.ReadChar();
		switch (lType)
		{
		case 'i': return pReader.ReadInt32();
		case 'f': return pReader.ReadSingle();
		case 'b': return pReader.ReadBoolean();
		case 's': return pReader.ReadString();
		}
		Array lArray = Array.CreateInstance(lType == 'I' ? typeof(int) : lType == 'F' ? typeof(float) : typeof(object), pReader.ReadInt32());
		for (int i = 0; i < lArray.Length; i++) lArray.SetValue(_Read(pReader), i);
		return lArray;
	}
}

public static class PhotonNetwork
{
	public delegate void EventCallback(byte eventCode, object content, int senderId);

	internal static PhotonClient sClient = new PhotonClient();

	public static EventCallback OnEventCall { get { return sClient.aOnEvent; } set { sClient.aOnEvent = value; } }
	public static string playerName;
	public static PhotonPlayer player { get { return sClient.aPlayer; } }
	public static Room room { get { return sClient.aRoom; } }
	public static bool isMasterClient { get { return room != null && room.mPlayers[0] == player; } }
	public static PhotonPlayer[] playerList { get { return sClient.aPlayerList; } }

	public static bool ConnectUsingSettings(string gameVersion) { return sClient.ConnectUsingSettings(gameVersion); }
	public static bool JoinRandomRoom() { return sClient.JoinRandomRoom(); }
	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) { return sClient.CreateRoom(roomName, roomOptions, typedLobby); }
	public static void Disconnect() { sClient.Disconnect(); }
	public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options) { return sClient.RaiseEvent(eventCode, eventContent, sendReliable, options); }
}
