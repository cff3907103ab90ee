using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using FingerNetworkModule;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	// The two-player battle through the player's "BattleStage" scene: the game is one player, a rival client in the
	// test is the other (over the Finger battle server stand-in, or over the Photon room service stand-in).
	[Collection("Engine")]
	public class BattleTests : SceneTestBase
	{
		FingerServer mFingerServer;
		PhotonServer mPhotonServer;

		public override void Dispose()
		{
			mFingerServer?.Stop();
			mPhotonServer?.Stop();
			base.Dispose();
		}

		[Fact]
		public void TwoPlayersPlayABattleOverTheFingerServer()
		{
			mFingerServer = new FingerServer();
			mFingerServer.Start(0);
			string lPort = Environment.GetEnvironmentVariable("JUMP_FINGER_PORT");
			Environment.SetEnvironmentVariable("JUMP_FINGER_PORT", mFingerServer.aPort.ToString());
			try { _Battle("Finger", () => new FingerRival(mFingerServer.aPort)); }
			finally { Environment.SetEnvironmentVariable("JUMP_FINGER_PORT", lPort); }
		}

		[Fact]
		public void TwoPlayersPlayABattleOverPhoton()
		{
			mPhotonServer = new PhotonServer();
			mPhotonServer.Start(0);
			string lPort = Environment.GetEnvironmentVariable("JUMP_PHOTON_PORT");
			Environment.SetEnvironmentVariable("JUMP_PHOTON_PORT", mPhotonServer.aPort.ToString());
			try { _Battle("Photon", () => new PhotonRival()); }
			finally { Environment.SetEnvironmentVariable("JUMP_PHOTON_PORT", lPort); }
		}

		// The game enters a room alone and waits; the rival enters: both see each other on the same map (seed), become
		// ready and play; each sees the other's height and jumps; the game's player's game over ends its run.
		void _Battle(string pProtocol, Func<Rival> pRival)
		{
			Player.Scenes.Declare(new[] { pProtocol });
			Engine.LoadSceneNow("BattleStage");
			Stage lStage = Object.FindObjectOfType<Stage>();
			Assert.True(_Frames(() => lStage.aControlPlayer != null, null));
			using Rival lRival = pRival();
			lRival.Enter();
			Assert.True(_Frames(() => lStage.aPlayers[1] != null && lRival.aOtherName != null, lRival));
			JumpPlayer lOther = lStage.aPlayers[1].aJumpPlayer;
			Assert.Equal("Rival", lOther.aPlayerName);
			Assert.True(lOther.aIsNetworkUpdating);
			Assert.Equal(GameManager.main.vUserData.aDisplayName, lRival.aOtherName);
			Assert.Equal(lRival.aSeed, lStage.vNetwork.vRandomSeed);
			List<JumpMapPlatform> lPlatforms = lStage.aJumpRoom.aMap.aPlatformList;
			Assert.True(lPlatforms.Count >= 3);								// the ground and the first platforms, built before the play
			Assert.Equal(_Map(lRival.aSeed, lPlatforms.Count), string.Join(";", lPlatforms));

			Assert.True(_Frames(() => lRival.aIsOtherReady, lRival));
			Assert.Equal(0, lStage.aJumpRoom.aSyncTime);					// the play waits for the rival
			lRival.Ready();
			Assert.True(_Frames(() => lStage.aJumpRoom.aSyncTime > 0, lRival));

			// the rival climbs to 3 m and jumps: the game draws it there, with its jump
			for (int i = 1; i <= 20; i++)
			{
				lRival.Send(new CoordXY(lOther.aJumpObject.aCoordX, 150 * i), i == 20 ? JumpPlayerActionEvent.OnJumping : JumpPlayerActionEvent.None, 0, 2);
				_Frame(lRival);
			}
			Assert.True(_Frames(() => lOther.aJumpObject.aCoordY == 3000, lRival));
			Assert.Equal(2, lStage.aPlayers[1].aJumpUpCount);

			// the game's player jumps: the rival sees the jump and where it lands
			JumpPlayer lPlayer = lStage.aControlPlayer.aJumpPlayer;
			Assert.True(_Frames(() => lPlayer.aIsPlaying && lPlayer.aJumpObject.aIsBottomLanding, lRival));
			Player.Host.Press(true);
			Player.Host.Press(false);
			Assert.True(_Frames(() => lRival.aEvents.Any(e => e[0] == (int)JumpPlayerActionEvent.OnJumping), lRival));
			Assert.True(_Frames(() => lPlayer.aJumpObject.aIsBottomLanding && lRival.aCoords.Last().y == lPlayer.aJumpObject.aCoordY, lRival));
			Assert.Contains(lRival.aCoords, c => c.y > 0);

			// game over: its run ends, and the rival is told
			lPlayer.SetTimeUp();
			Assert.True(_Frames(() => lRival.aEvents.Any(e => e[0] == (int)JumpPlayerActionEvent.GameOver && e[1] == (int)JumpPlayer.GameOverState.TimeUp), lRival));
			int lSyncTime = lStage.aJumpRoom.aSyncTime;
			Engine.RunFrames(3);
			Assert.Equal(lSyncTime, lStage.aJumpRoom.aSyncTime);
		}

		// What the server or the room tells the rival, and what it sends.
		abstract class Rival : IDisposable
		{
			public int aSeed = -1, aIdx = -1;
			public string aOtherName;
			public bool aIsOtherReady;
			public List<CoordXY> aCoords = new List<CoordXY>();
			public List<int[]> aEvents = new List<int[]>();			// {event, p1, p2}
			protected float mTime;

			public abstract void Enter();
			public abstract void Ready();
			public abstract void Send(CoordXY pCoord, JumpPlayerActionEvent pEvent, int pParam1, int pParam2);
			public virtual void Poll() { }
			public virtual void Dispose() { }
			public void Tick() { mTime += Engine.sFrameSeconds; }
		}

		// A second client on the Finger server: the 16-byte handshake, then frames as OutPacket packs and InPacket reads.
		class FingerRival : Rival
		{
			readonly TcpClient mTcp;
			uint mSendKey, mRecvKey, mCsn;

			public FingerRival(int pPort)
			{
				mTcp = new TcpClient("127.0.0.1", pPort);
				byte[] lHello = _Read(16);
				mSendKey = BitConverter.ToUInt32(lHello, 4);
				mRecvKey = BitConverter.ToUInt32(lHello, 8);
				mCsn = BitConverter.ToUInt32(lHello, 12);
			}

			public override void Enter()
			{
				OutPacket lPacket = new OutPacket(FingerPacket.ECLIENTINTER.CI_EnterRoom);
				lPacket.Encode4(mCsn);
				lPacket.EncodeStr("Rival");
				lPacket.Encode4(1001);
				_Send(lPacket);
			}

			public override void Ready()
			{
				OutPacket lPacket = new OutPacket(FingerPacket.ECLIENTINTER.CI_ReadyToPlay);
				lPacket.EncodeBoolean(true);
				_Send(lPacket);
			}

			public override void Send(CoordXY pCoord, JumpPlayerActionEvent pEvent, int pParam1, int pParam2)
			{
				OutPacket lPacket = new OutPacket(FingerPacket.ECLIENTINTER.CI_PlayGame);
				lPacket.Encode4(aIdx);
				lPacket.EncodeFloat(mTime);
				lPacket.Encode4(1);
				lPacket.EncodeFloat(mTime);
				lPacket.Encode4(pCoord.x);
				lPacket.Encode4(pCoord.y);
				lPacket.Encode4(pEvent == JumpPlayerActionEvent.None ? 0 : 1);
				if (pEvent != JumpPlayerActionEvent.None)
				{
					lPacket.EncodeFloat(mTime);
					lPacket.Encode4((int)pEvent);
					lPacket.Encode4(pParam1);
					lPacket.Encode4(pParam2);
				}
				_Send(lPacket);
			}

			public override void Poll()
			{
				while (mTcp.Available > 0)
				{
					byte[] lHead = _Read(6);
					byte[] lFrame = lHead.Concat(_Read(BitConverter.ToInt32(lHead, 2))).ToArray();
					InPacket lIn = new InPacket(lFrame);
					lIn.unPack(mRecvKey);
					EncDec.CrtRand(ref mRecvKey);
					lIn.Decode4();
					Assert.Equal((ushort)FingerPacket.EINTERCLIENT.IC_GameLibraryRes, lIn.Decode2());
					switch (lIn.Decode2())
					{
					case 1:
						aSeed = (int)lIn.Decode4();
						int lCount = lIn.Decode2();
						for (int i = 0; i < lCount; i++)
						{
							uint lCsn = lIn.Decode4();
							string lName = lIn.DecodeStr();
							lIn.Decode4();
							bool lIsReady = lIn.DecodeBoolean();
							if (lCsn == mCsn) aIdx = i;
							else { aOtherName = lName; aIsOtherReady = lIsReady; }
						}
						break;
					case 2:
						if (lIn.Decode2() != aIdx) aIsOtherReady = lIn.DecodeBoolean();
						break;
					case 3:
						lIn.Decode4();
						lIn.DecodeFloat();
						int lCoords = (int)lIn.Decode4();
						for (int i = 0; i < lCoords; i++)
						{
							lIn.DecodeFloat();
							aCoords.Add(new CoordXY((int)lIn.Decode4(), (int)lIn.Decode4()));
						}
						int lEvents = (int)lIn.Decode4();
						for (int i = 0; i < lEvents; i++)
						{
							lIn.DecodeFloat();
							aEvents.Add(new[] { (int)lIn.Decode4(), (int)lIn.Decode4(), (int)lIn.Decode4() });
						}
						break;
					}
				}
			}

			public override void Dispose() { mTcp.Close(); }

			void _Send(OutPacket pPacket)
			{
				List<byte[]> lFrames = new List<byte[]>();
				pPacket.Pack(lFrames, 19, mSendKey);
				EncDec.CrtRand(ref mSendKey);
				foreach (byte[] lFrame in lFrames) mTcp.GetStream().Write(lFrame);
			}

			byte[] _Read(int pLength)
			{
				byte[] lBuffer = new byte[pLength];
				mTcp.GetStream().ReadExactly(lBuffer, 0, pLength);
				return lBuffer;
			}
		}

		// A second client of the Photon room service, speaking StagePhotonProtocol's room events.
		class PhotonRival : Rival
		{
			readonly PhotonClient mClient = new PhotonClient();

			public PhotonRival()
			{
				mClient.aOnEvent = (pCode, pContent, pSender) =>
				{
					object[] lData = (object[])pContent;
					if (pCode == 1 && aSeed < 0)
					{
						aSeed = (int)lData[1];
						aIdx = Array.IndexOf(mClient.aPlayerList, mClient.aPlayer);
						mClient.RaiseEvent(1, new object[] { aIdx, aSeed, "Rival", 1001, false }, true, null);
					}
					if (pCode == 1) { aOtherName = (string)lData[2]; aIsOtherReady = (bool)lData[4]; }
					if (pCode == 2) aIsOtherReady = (bool)lData[1];
					if (pCode != 3) return;
					int[] lCoords = (int[])lData[3], lEvents = (int[])lData[5];
					for (int i = 0; i < lCoords.Length; i += 2) aCoords.Add(new CoordXY(lCoords[i], lCoords[i + 1]));
					for (int i = 0; i < lEvents.Length; i += 3) aEvents.Add(lEvents.Skip(i).Take(3).ToArray());
				};
			}

			public override void Enter()
			{
				mClient.ConnectUsingSettings(Application.version);
				mClient.JoinRandomRoom();
			}

			public override void Ready() { mClient.RaiseEvent(2, new object[] { aIdx, true }, true, null); }

			public override void Send(CoordXY pCoord, JumpPlayerActionEvent pEvent, int pParam1, int pParam2)
			{
				bool lIsEvent = pEvent != JumpPlayerActionEvent.None;
				mClient.RaiseEvent(3, new object[] { aIdx, mTime, new[] { mTime }, new[] { pCoord.x, pCoord.y },
					lIsEvent ? new[] { mTime } : new float[0], lIsEvent ? new[] { (int)pEvent, pParam1, pParam2 } : new int[0] }, true, null);
			}

			public override void Dispose() { mClient.Disconnect(); }
		}

		// The client's handshake may come in pieces: the socket waits for all 16 bytes, then reads the frame that came
		// with them; frames both ways are ciphered by EncDec, the key stepping once per packet.
		[Fact]
		public void BlockingSocketWaitsForTheWholeHandshakeAndReadsTheFramesAfterIt()
		{
			TcpListener lListener = new TcpListener(IPAddress.Loopback, 0);
			lListener.Start();
			FingerNetworkManager lManager = new GameObject("Finger").AddComponent<FingerNetworkManager>();
			lManager.SetAddressInfo("127.0.0.1", ((IPEndPoint)lListener.LocalEndpoint).Port);
			List<string> lReceived = new List<string>();
			lManager.AddPacketHandler(FingerPacket.EINTERCLIENT.IC_GameLibraryRes, p => lReceived.Add(p.Decode2() + ":" + p.DecodeStr()));
			bool lIsConnected = false;
			Assert.True(lManager.ConnectGameServer(() => lIsConnected = true));
			using Socket lServer = lListener.AcceptSocket();
			lListener.Stop();

			uint lClientSendKey = 0x12345678, lClientRecvKey = 0x9abcdef0;
			byte[] lHello = new uint[] { 0, lClientSendKey, lClientRecvKey, 77 }.SelectMany(BitConverter.GetBytes).ToArray();
			lServer.Send(lHello, 12, SocketFlags.None);
			_Update(lManager);
			Assert.False(lIsConnected);
			Assert.Empty(lReceived);

			byte[] lBody = new byte[] { 0, 0, 0, 0, 1, 0, 3, 0, 2, 0, (byte)'o', 0, (byte)'k', 0 };	// [u32][IC_GameLibraryRes][u16 3][str "ok"]
			byte[] lSealed = new byte[lBody.Length];
			EncDec.Encrypt(ref lSealed, 0, lBody, 0, (uint)lBody.Length, lClientRecvKey);
			byte[] lFrame = BitConverter.GetBytes((ushort)0).Concat(BitConverter.GetBytes(lBody.Length)).Concat(lSealed).ToArray();
			lServer.Send(lHello.Skip(12).Concat(lFrame).ToArray());
			_Update(lManager);
			Assert.True(lIsConnected);
			Assert.Equal(77u, lManager.CSN);
			Assert.Equal(new[] { "3:ok" }, lReceived);

			for (int i = 0; i < 2; i++)
			{
				OutPacket lPacket = new OutPacket(FingerPacket.ECLIENTINTER.CI_ReadyToPlay);
				lPacket.EncodeBoolean(true);
				lManager.SendPacket(lPacket);
				byte[] lHead = new byte[6], lSent = new byte[7];
				lServer.Receive(lHead);
				lServer.Receive(lSent);
				Assert.Equal((ushort)(19 ^ (lClientSendKey >> 16)), BitConverter.ToUInt16(lHead, 0));
				Assert.Equal(7, BitConverter.ToInt32(lHead, 2));
				InPacket lIn = new InPacket(lHead.Concat(lSent).ToArray());
				lIn.unPack(lClientSendKey);
				Assert.Equal(0u, lIn.Decode4());
				Assert.Equal((ushort)FingerPacket.ECLIENTINTER.CI_ReadyToPlay, lIn.Decode2());
				Assert.True(lIn.DecodeBoolean());
				EncDec.CrtRand(ref lClientSendKey);
			}
			Object.DestroyImmediate(lManager.gameObject);
		}

		// ---- helpers ----

		static void _Update(FingerNetworkManager pManager)
		{
			Thread.Sleep(50);
			pManager.Update();
		}

		// The first platforms of a room from the seed, as the rival's game builds them.
		static string _Map(int pSeed, int pCount)
		{
			JumpRoom lRoom = new JumpRoom();
			lRoom.aSyncRandom.RandomizeStatic(pSeed);
			lRoom.Init(lRoom.aSyncRandom.aSeedStates, lRoom.aSyncRandom.aSeedStateIdx);
			lRoom.CreatePlayer(0, "Rival", JumpCharacterSpecTable.get.FindSpec(1001), false);
			lRoom.aMap.Construct(20000);
			string lMap = string.Join(";", lRoom.aMap.aPlatformList.Take(pCount));
			lRoom.Reset();
			return lMap;
		}

		// Frames (with time for the network) until pUntil, the rival sending its time and reading what came.
		static bool _Frames(Func<bool> pUntil, Rival pRival)
		{
			for (int i = 0; i < 1500; i++)
			{
				pRival?.Poll();
				if (pUntil()) return true;
				_Frame(pRival);
			}
			return pUntil();
		}

		static void _Frame(Rival pRival)
		{
			pRival?.Tick();
			Engine.RunFrame();
			Thread.Sleep(1);
			pRival?.Poll();
		}

	}
}
