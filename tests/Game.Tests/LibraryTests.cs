using System.Collections.Generic;
using System.IO;
using UnityEngine;
using FingerNetworkModule;
using Xunit;

namespace Game.Tests
{
	// The libraries the jobs rest on: the map's random numbers must repeat from a seed (both battle players build
	// the same map from it).
	[Collection("Engine")]
	public class LibraryTests
	{
		[Fact]
		public void SyncRandomRepeatsItsSequenceFromTheSameSeed()
		{
			SyncRandom lFirst = new SyncRandom(), lSecond = new SyncRandom();
			lFirst.RandomizeStatic(1234);
			lSecond.RandomizeSync(lFirst.aSeedStates, lFirst.aSeedStateIdx);
			SyncRandom lThird = new SyncRandom();
			lThird.RandomizeStatic(1234);
			for (int i = 0; i < 50; i++)
			{
				int lValue = lFirst.Range(1000);
				Assert.InRange(lValue, 0, 999);
				Assert.Equal(lValue, lThird.Range(1000));
				Assert.Equal(lValue, lSecond.Range(1000));
			}
		}
	

		// A battle packet packed (header + encrypted body) reads back through InPacket with the same key.
		[Fact]
		public void FingerPacketPacksAndUnpacksWithTheSequenceKey()
		{
			OutPacket lOut = new OutPacket(FingerPacket.ECLIENTINTER.CI_EnterRoom);
			lOut.Encode4(123456u);
			lOut.EncodeStr("Jumper");
			lOut.EncodeFloat(1.5f);
			List<byte[]> lFrames = new List<byte[]>();
			lOut.Pack(lFrames, 19, 0xBEEF1234u);
			Assert.Single(lFrames);
			InPacket lIn = new InPacket(lFrames[0]);
			lIn.unPack(0xBEEF1234u);
			Assert.Equal(0u, lIn.Decode4());
			Assert.Equal((ushort)FingerPacket.ECLIENTINTER.CI_EnterRoom, lIn.Decode2());
			Assert.Equal(123456u, lIn.Decode4());
			Assert.Equal("Jumper", lIn.DecodeStr());
			Assert.Equal(1.5f, lIn.DecodeFloat());
		}
	

		// The account's options survive a restart: they are kept in PlayerPrefs (a new account reads the defaults).
		[Fact]
		public void PPFAccountKeepsItsOptionsInPlayerPrefs()
		{
			string lPath = Path.Combine(Path.GetTempPath(), "jump-prefs-" + Path.GetRandomFileName() + ".json");
			PlayerPrefs.UseFile(lPath);
			PPFAccount lAccount = new PPFAccount();
			Assert.Equal(1, lAccount.GetEffectOption());
			Assert.Equal(0, lAccount.GetAirplaneModeOption());
			Assert.Equal(PPFAccount.ACCOUNT_TYPE.LOCAL, lAccount.GetAccountType());
			lAccount.SetEffectOption(0);
			lAccount.SetAirplaneModeOption(1);
			lAccount.SetAccountType(PPFAccount.ACCOUNT_TYPE.ONLINE);
			PlayerPrefs.UseFile(lPath);
			PPFAccount lRestarted = new PPFAccount();
			Assert.Equal(0, lRestarted.GetEffectOption());
			Assert.Equal(1, lRestarted.GetAirplaneModeOption());
			Assert.Equal(PPFAccount.ACCOUNT_TYPE.ONLINE, lRestarted.GetAccountType());
			File.Delete(lPath);
		}
	}
}
