using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The jump simulation through StageLocalProtocol as the Stage drives it: a room with one player, one room update
	// per frame until game over, charge/jump input, with the shipped tables (a simple player: full charge, jump
	// whenever it stands).
	[Collection("Engine")]
	public class SimulationTests
	{
		StageLocalProtocol mProtocol;
		JumpRoom mRoom;
		JumpPlayer mPlayer;

		static SimulationTests()
		{
			Player.Scenes.Declare(new string[0]);
		}

		void _Enter(int pSeed)
		{
			GameObject lNetworkObject = new GameObject("Network");
			lNetworkObject.SetActive(false);
			StageNetwork lNetwork = lNetworkObject.AddComponent<StageNetwork>();
			lNetwork.vRandomStates = new int[0];
			lNetwork.vRandomSeed = pSeed;
			GameObject lObject = new GameObject("LocalProtocol");
			lObject.SetActive(false);
			mProtocol = lObject.AddComponent<StageLocalProtocol>();
			mProtocol.vStageNetwork = lNetwork;
			lObject.SetActive(true);
			mProtocol.aOnEnterRoomDelegate = pRoom => mRoom = pRoom;
			mProtocol.aOnSpawnPlayerDelegate = pPlayer => mPlayer = pPlayer;
			mProtocol.CreateOrJoinRoom("Tester", JumpCharacterSpecTable.get.FindSpec(1001));
		}

		bool _IsOver()
		{
			return mPlayer.aGameOverState != JumpPlayer.GameOverState.None;
		}

		void _Frames(int pCount)
		{
			for (int i = 0; i < pCount && !_IsOver(); i++)
				Engine.RunFrame();
		}

		// Frames until pUntil or game over; with pIsJumping the player charges fully and jumps whenever it stands.
		bool _Play(Func<bool> pUntil, bool pIsJumping = true)
		{
			for (int i = 0; i < 3000 && !pUntil() && !_IsOver(); i++)
			{
				JumpObject lObject = mPlayer.aJumpObject;
				if (pIsJumping && mPlayer.aIsCharging && mPlayer.GetChargePercent() >= 100)
					mProtocol.Input_Jump();
				else if (pIsJumping && !mPlayer.aIsCharging && lObject.aIsBottomLanding && lObject.aJumpState == JumpObject.JumpState.None && !lObject.aIsHoldingMove)
					mProtocol.Input_Charge();
				_Frames(1);
			}
			return pUntil();
		}

		[Fact]
		public void LandingHigherRaisesTheComboAndTheComboSkillFiresAtItsCount()
		{
			_Enter(2);
			List<int> lLandingHeights = new List<int>();
			mPlayer.aOnComboCountUpdateDelegate = () => lLandingHeights.Add(mPlayer.aJumpObject.aBottomPlatform.aHeightY);
			Assert.True(_Play(() => mPlayer.aComboCount == 1));
			Assert.True(lLandingHeights[0] > 0);
			JumpSkillSpec lSkill = mPlayer.aCharacterSpec.aComboSkillSpecs[0];
			JumpSkillSpec lCastSkill = null;
			mPlayer.aJumpObject.aOnSkillCastingDelegate = pSkill => lCastSkill = pSkill;
			mPlayer.UpdateComboCount(lSkill.aComboCount - 2);
			Assert.Null(lCastSkill);
			int lCoordY = mPlayer.aJumpObject.aCoordY;
			mPlayer.UpdateComboCount(1);
			Assert.Same(lSkill, lCastSkill);
			Assert.Equal(1, mPlayer.aSkillCounts[0]);
			Assert.True(_Play(() => mPlayer.aJumpObject.aPlayingSkillSpec == null, false));
			Assert.True(mPlayer.aJumpObject.aCoordY - lCoordY >= lSkill.aSkillJumpParam.GetJumpUpDistance(1) / 2);
		}

		[Fact]
		public void AnItemOnAPlatformIsPickedUpAndItsBuffActsAndEnds()
		{
			_Enter(2);
			JumpMapItem lItem = null;
			mPlayer.aOnItemCaptureDelegate = pItem => lItem = pItem;
			Assert.True(_Play(() => lItem != null && lItem.aType != JumpMapItemType.ComboUp && lItem.aType != JumpMapItemType.Spring));
			Assert.Null(mRoom.aMap.aItemList[lItem.aIdx]);
			Assert.Null(lItem.aBottomPlatform.aDropItem);
			JumpBuffType lBuffType = (JumpBuffType)Enum.Parse(typeof(JumpBuffType), lItem.aType.ToString());
			JumpObject lObject = mPlayer.aJumpObject;
			Func<bool> lIsActing = () => lBuffType == JumpBuffType.Slow ? lObject.aBuffMoveSpeedScale < 1000 : lBuffType == JumpBuffType.JumpBoost ? lObject.CheckIsJumpBoost()
				: lBuffType == JumpBuffType.ComboBoost ? lObject.aBuffJumpCountAdd > 0 : mRoom.FindPlayerBuff(lBuffType, mPlayer);
			_Frames(1);
			Assert.True(lIsActing());
			JumpPlayer.BuffRemoveType lRemoveType = JumpPlayer.BuffRemoveType.JustRemove;
			mPlayer.aOnBuffRemoveDelegate = (pType, pRemoveType) => { if (pType == lBuffType) lRemoveType = pRemoveType; };
			Assert.True(_Play(() => !mRoom.FindPlayerBuff(lBuffType, mPlayer)));
			Assert.NotEqual(JumpPlayer.BuffRemoveType.JustRemove, lRemoveType);
			_Frames(1);
			Assert.False(lIsActing());
		}

		// Two spring buffs over the same platforms: they stay springs until the last one ends, then take back their type.
		[Fact]
		public void OverlappingSpringBuffsRevertThePlatformsWhenTheLastEnds()
		{
			JumpRoom lRoom = new JumpRoom();
			lRoom.Init(null, 3);
			JumpPlayer lPlayer = lRoom.CreatePlayer(0, "Tester", JumpCharacterSpecTable.get.FindSpec(1001), false);
			lRoom.aMap.Construct(30000);
			List<JumpMapPlatform> lPlatforms = lRoom.aMap.aPlatformList.FindAll(p => p.aIdx > 0 && p.aHeightY <= 10000);
			List<JumpMapPlatformType> lTypes = lPlatforms.ConvertAll(p => p.aType);
			List<int> lJumpBonuses = lPlatforms.ConvertAll(p => p.aJumpBonusPercent);
			JumpBuff.CreateSpringBuff(lRoom, 0, 1000, 10000);
			JumpBuff.CreateSpringBuff(lRoom, 0, 2000, 10000);
			Assert.All(lPlatforms, p => Assert.Equal(JumpMapPlatformType.Spring, p.aType));
			for (int i = 0; i < 45; i++)
			{
				Engine.RunFrame();
				lRoom.UpdatePlay(lPlayer);
			}
			Assert.Single(lRoom.aBuffList);
			Assert.All(lPlatforms, p => Assert.Equal(JumpMapPlatformType.Spring, p.aType));
			for (int i = 0; i < 30; i++)
			{
				Engine.RunFrame();
				lRoom.UpdatePlay(lPlayer);
			}
			Assert.Empty(lRoom.aBuffList);
			Assert.Equal(lTypes, lPlatforms.ConvertAll(p => p.aType));
			Assert.Equal(lJumpBonuses, lPlatforms.ConvertAll(p => p.aJumpBonusPercent));
			lRoom.Reset();
		}

		[Fact]
		public void GoldFollowsGameConfigsFormula()
		{
			_Enter(2);
			int lShownGold = -1;
			mPlayer.aOnUpdateRewardGoldDelegate = pGold => lShownGold = pGold;
			_Play(() => false);
			int lRecord = mPlayer.aRecordHeight;
			Assert.True(mPlayer.aItemUseCount > 0 && mPlayer.aMaxComboCount > 0);
			Assert.Equal(lRecord * lRecord / 6000 + mPlayer.aMaxComboCount + mPlayer.aItemUseCount, mPlayer.aRewardGold);
			Assert.Equal(mPlayer.aRewardGold, lShownGold);
		}

		[Fact]
		public void TheMapStaysReachableAndTheSameSeedGivesTheSameMap()
		{
			JumpCharacterSpec lSpec = JumpCharacterSpecTable.get.FindSpec(1001);
			Func<int[], int, string> lBuild = (pStates, pSeed) =>
			{
				JumpRoom lRoom = new JumpRoom();
				lRoom.Init(pStates, pSeed);
				JumpObject lObject = lRoom.CreatePlayer(0, "Tester", lSpec, false).aJumpObject;
				lRoom.aMap.Construct(200000);
				List<JumpMapPlatform> lPlatforms = lRoom.aMap.aPlatformList;
				string lMap = "";
				for (int i = 1; i < lPlatforms.Count; i++)
				{
					JumpMapPlatform lPlatform = lPlatforms[i];
					Assert.InRange(lPlatform.aHeightY - lPlatforms[i - 1].aHeightY, 1, lObject.GetJumpUpDistance(lSpec.aNormalJumpSpeedMin));
					Assert.InRange(lPlatform.aGenerationCenterX - lPlatform.aHalfWidth, GameConfig.get.aSideWallMinX, GameConfig.get.aSideWallMaxX - lPlatform.aWidth);
					lMap += lPlatform + (lPlatform.aDropItem == null ? "" : lPlatform.aDropItem.aType.ToString()) + ";";
				}
				foreach (List<JumpMapBlock> lBlocks in lRoom.aMap.aBlockLists)
					Assert.True(lBlocks[lBlocks.Count - 1].aHeightY + lBlocks[lBlocks.Count - 1].aBlockSpec.aBlockHeight >= 200000);
				lRoom.Reset();
				return lMap;
			};
			string lFirst = lBuild(null, 5);
			Assert.Contains("Spring", lFirst);
			Assert.Equal(lFirst, lBuild(null, 5));
			Assert.NotEqual(lFirst, lBuild(null, 6));
			int[] lStates = { 7, 1, 8, 2, 8, 1, 8, 2, 8, 4, 5, 9, 0, 4, 5, 2 };				// a battle room's states
			Assert.Equal(lBuild(lStates, 5), lBuild(lStates, 5));
			Assert.NotEqual(lFirst, lBuild(lStates, 5));
		}
	}
}
