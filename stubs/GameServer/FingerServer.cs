// Stands in for the Finger battle server (StageFingerProtocol, 127.0.0.1:7335): the 16-byte key handshake, then rooms of
// two players: EnterRoom (seed + players to everyone in the room), ReadyToPlay (broadcast), PlayGame (relayed to the others).
// Frames as BlockingSocket/OutPacket/InPacket build them: [u16][i32 len][len bytes ciphered as EncDec, key stepped per packet].
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace GameServer
{
	public class FingerServer : LoopbackTcpServer
	{
		// FingerPacket.ECLIENTINTER ids = StageFingerProtocol.GamePacketType sub-types; EINTERCLIENT.IC_GameLibraryRes = 1
		const ushort cEnterRoom = 1, cReadyToPlay = 2, cPlayGame = 3, cGameLibraryRes = 1;
		public const int cRoomSize = 2;

		class Client
		{
			public TcpClient vTcp;
			public NetworkStream vStream;
			public uint vCsn, vSendKey, vRecvKey, vSpecNo;
			public string vName = string.Empty;
			public bool vIsReady;
			public Room vRoom;
		}

		class Room
		{
			public int vNo, vSeed;
			public List<Client> vPlayers = new List<Client>();
		}

		readonly List<Client> mClients = new List<Client>();
		readonly object mLock = new object();
		Room mOpenRoom;
		uint mLastCsn;
		int mRoomCount;

		protected override void _Serve(TcpClient pTcp)
		{
			Client lClient = new Client { vTcp = pTcp, vStream = pTcp.GetStream(), vSendKey = (uint)Random.Shared.Next(), vRecvKey = (uint)Random.Shared.Next() };
			lock (mLock)
			{
				lClient.vCsn = ++mLastCsn;
				mClients.Add(lClient);
			}
			Console.WriteLine("FINGER connect csn=" + lClient.vCsn);
			try
			{
				// handshake: protocol, the client's send key (= our recv key), the client's recv key (= our send key), CSN
				byte[] lHello = new byte[16];
				BitConverter.GetBytes(lClient.vRecvKey).CopyTo(lHello, 4);
				BitConverter.GetBytes(lClient.vSendKey).CopyTo(lHello, 8);
				BitConverter.GetBytes(lClient.vCsn).CopyTo(lHello, 12);
				lock (lClient) { lClient.vStream.Write(lHello); }

				while (true)
				{
					byte[] lHead = _Read(lClient.vStream, 6);
					byte[] lBody = _Read(lClient.vStream, BitConverter.ToInt32(lHead, 2));
					_Cipher(lBody, lClient.vRecvKey, false);
					lClient.vRecvKey = _Step(lClient.vRecvKey);
					lock (mLock) { _Handle(lClient, BitConverter.ToUInt16(lBody, 4), lBody); }
				}
			}
			catch (Exception) { }
			lock (mLock)
			{
				mClients.Remove(lClient);
				if (lClient.vRoom != null && lClient.vRoom == mOpenRoom) { mOpenRoom = null; }
			}
			Console.WriteLine("FINGER close csn=" + lClient.vCsn);
		}

		// pBody = [u32 0][u16 id][fields]
		void _Handle(Client pClient, ushort pId, byte[] pBody)
		{
			int lPos = 6;
			switch (pId)
			{
				case cEnterRoom:
					if (pClient.vRoom != null) { return; }
					lPos += 4;
					int lLength = BitConverter.ToUInt16(pBody, lPos) * 2;
					pClient.vName = Encoding.Unicode.GetString(pBody, lPos + 2, lLength);
					pClient.vSpecNo = BitConverter.ToUInt32(pBody, lPos + 2 + lLength);
					if (mOpenRoom == null) { mOpenRoom = new Room { vNo = ++mRoomCount, vSeed = Random.Shared.Next() }; }
					pClient.vRoom = mOpenRoom;
					mOpenRoom.vPlayers.Add(pClient);
					if (mOpenRoom.vPlayers.Count >= cRoomSize) { mOpenRoom = null; }
					Console.WriteLine("FINGER EnterRoom csn=" + pClient.vCsn + " name=" + pClient.vName + " spec=" + pClient.vSpecNo + " room=" + pClient.vRoom.vNo + " slot=" + (pClient.vRoom.vPlayers.Count - 1));

					MemoryStream lOut = _Packet(cEnterRoom);
					BinaryWriter lWriter = new BinaryWriter(lOut);
					lWriter.Write(pClient.vRoom.vSeed);
					lWriter.Write((ushort)pClient.vRoom.vPlayers.Count);
					foreach (Client lPlayer in pClient.vRoom.vPlayers)
					{
						lWriter.Write(lPlayer.vCsn);
						lWriter.Write((ushort)lPlayer.vName.Length);
						lWriter.Write(Encoding.Unicode.GetBytes(lPlayer.vName));
						lWriter.Write(lPlayer.vSpecNo);
						lWriter.Write(lPlayer.vIsReady);
					}
					_Broadcast(pClient.vRoom, null, lOut);
					break;
				case cReadyToPlay:
					if (pClient.vRoom == null) { return; }
					pClient.vIsReady = pBody[lPos] != 0;
					Console.WriteLine("FINGER ReadyToPlay csn=" + pClient.vCsn + " ready=" + pClient.vIsReady);
					MemoryStream lReady = _Packet(cReadyToPlay);
					lReady.Write(BitConverter.GetBytes((ushort)pClient.vRoom.vPlayers.IndexOf(pClient)));
					lReady.WriteByte(pBody[lPos]);
					_Broadcast(pClient.vRoom, null, lReady);
					break;
				case cPlayGame:
					if (pClient.vRoom == null) { return; }
					MemoryStream lPlay = _Packet(cPlayGame);
					lPlay.Write(pBody, lPos, pBody.Length - lPos);
					_Broadcast(pClient.vRoom, pClient, lPlay);
					break;
			}
		}

		static MemoryStream _Packet(ushort pType)
		{
			MemoryStream lOut = new MemoryStream();
			lOut.Write(new byte[4]);
			lOut.Write(BitConverter.GetBytes(cGameLibraryRes));
			lOut.Write(BitConverter.GetBytes(pType));
			return lOut;
		}

		void _Broadcast(Room pRoom, Client pExcept, MemoryStream pPacket)
		{
			byte[] lBody = pPacket.ToArray();
			foreach (Client lPlayer in pRoom.vPlayers)
			{
				if (lPlayer == pExcept || mClients.Contains(lPlayer) == false) { continue; }
				byte[] lFrame = new byte[6 + lBody.Length];
				BitConverter.GetBytes(lBody.Length).CopyTo(lFrame, 2);
				lBody.CopyTo(lFrame, 6);
				lock (lPlayer)
				{
					_Cipher(lFrame, lPlayer.vSendKey, true, 6);
					lPlayer.vSendKey = _Step(lPlayer.vSendKey);
					try { lPlayer.vStream.Write(lFrame); }
					catch (Exception) { }
				}
			}
		}

		static byte[] _Read(NetworkStream pStream, int pLength)
		{
			byte[] lBuffer = new byte[pLength];
			pStream.ReadExactly(lBuffer, 0, pLength);
			return lBuffer;
		}

		// EncDec: encrypt = swap odd/even bits then XOR with the low byte of an LCG stream; decrypt the reverse
		static void _Cipher(byte[] pData, uint pSeed, bool pIsEncrypt, int pStart = 0)
		{
			for (int i = pStart; i < pData.Length; ++i)
			{
				if (pIsEncrypt) { pData[i] = (byte)(_Swap(pData[i]) ^ (byte)pSeed); }
				else { pData[i] = _Swap((byte)(pData[i] ^ (byte)pSeed)); }
				pSeed = _Step(pSeed);
			}
		}

		static byte _Swap(byte pByte)
		{
			return (byte)(((pByte & 0xaa) >> 1) | ((pByte & 0x55) << 1));
		}

		static uint _Step(uint pKey)
		{
			return unchecked(pKey * 214013 + 2531011);
		}
	}
}
