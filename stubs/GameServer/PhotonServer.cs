// Stands in for the Photon cloud that the Photon stand-in (stubs/Photon/PhotonNetwork.cs) connects to, on loopback
// (5055): rooms, their players in join order, events relayed to the other players of the room; nothing of the game's
// rules. A message is an op byte and its fields (BinaryWriter). Client -> server: 1 JoinRandom, 2 Create (byte
// maxPlayers, 0 no limit), 3 Event (byte code, i32 length, content). Server -> client: 1 Joined (i32 own id, i32 count,
// count x i32 id), 2 JoinRandomFailed, 3 PlayerJoined (i32 id), 4 PlayerLeft (i32 id), 5 Event (i32 sender id, byte
// code, i32 length, content). Closing the connection leaves the room.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;

namespace GameServer
{
	public class PhotonServer : LoopbackTcpServer
	{
		class Peer
		{
			public int vId;
			public TcpClient vTcp;
			public Room vRoom;
		}

		class Room
		{
			public int vNo;
			public byte vMaxPlayers;
			public List<Peer> vPlayers = new List<Peer>();
		}

		readonly List<Room> mRooms = new List<Room>();
		readonly object mLock = new object();
		int mLastId, mRoomCount;

		protected override void _Serve(TcpClient pTcp)
		{
			Peer lPeer = new Peer { vTcp = pTcp };
			lock (mLock) { lPeer.vId = ++mLastId; }
			Console.WriteLine("PHOTON connect id=" + lPeer.vId);
			try
			{
				BinaryReader lReader = new BinaryReader(pTcp.GetStream());
				while (true)
				{
					byte lOp = lReader.ReadByte();
					byte lArg = lOp == 1 ? (byte)0 : lReader.ReadByte();
					byte[] lContent = lOp == 3 ? lReader.ReadBytes(lReader.ReadInt32()) : null;
					lock (mLock) { _Handle(lPeer, lOp, lArg, lContent); }
				}
			}
			catch (Exception) { }
			lock (mLock)
			{
				Room lRoom = lPeer.vRoom;
				if (lRoom != null)
				{
					lRoom.vPlayers.Remove(lPeer);
					if (lRoom.vPlayers.Count == 0) { mRooms.Remove(lRoom); }
					foreach (Peer lOther in lRoom.vPlayers) { _Send(lOther, w => { w.Write((byte)4); w.Write(lPeer.vId); }); }
				}
			}
			Console.WriteLine("PHOTON close id=" + lPeer.vId);
		}

		// pArg: Create's maxPlayers, Event's code
		void _Handle(Peer pPeer, byte pOp, byte pArg, byte[] pContent)
		{
			if (pOp == 3)
			{
				if (pPeer.vRoom == null) { return; }
				foreach (Peer lOther in pPeer.vRoom.vPlayers)
				{
					if (lOther != pPeer) { _Send(lOther, w => { w.Write((byte)5); w.Write(pPeer.vId); w.Write(pArg); w.Write(pContent.Length); w.Write(pContent); }); }
				}
				return;
			}
			if (pPeer.vRoom != null) { return; }
			Room lRoom = pOp == 1 ? mRooms.Find(r => r.vMaxPlayers == 0 || r.vPlayers.Count < r.vMaxPlayers) : null;
			if (pOp == 1 && lRoom == null)
			{
				Console.WriteLine("PHOTON JoinRandom id=" + pPeer.vId + " failed");
				_Send(pPeer, w => w.Write((byte)2));
				return;
			}
			if (lRoom == null)
			{
				lRoom = new Room { vNo = ++mRoomCount, vMaxPlayers = pArg };
				mRooms.Add(lRoom);
			}
			foreach (Peer lOther in lRoom.vPlayers) { _Send(lOther, w => { w.Write((byte)3); w.Write(pPeer.vId); }); }
			lRoom.vPlayers.Add(pPeer);
			pPeer.vRoom = lRoom;
			Console.WriteLine("PHOTON " + (pOp == 1 ? "JoinRandom" : "Create") + " id=" + pPeer.vId + " room=" + lRoom.vNo + " slot=" + (lRoom.vPlayers.Count - 1));
			_Send(pPeer, w =>
			{
				w.Write((byte)1);
				w.Write(pPeer.vId);
				w.Write(lRoom.vPlayers.Count);
				foreach (Peer lPlayer in lRoom.vPlayers) { w.Write(lPlayer.vId); }
			});
		}

		static void _Send(Peer pPeer, Action<BinaryWriter> pWrite)
		{
			MemoryStream lOut = new MemoryStream();
			pWrite(new BinaryWriter(lOut));
			try { pPeer.vTcp.GetStream().Write(lOut.ToArray()); }
			catch (Exception) { }
		}
	}
}
