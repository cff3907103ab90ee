using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The data jobs: the CSV loader's value rules, and every table loading from the shipped data under
	// src/Assets/Resources/Tables0 and answering the lookups its callers make.
	[Collection("Engine")]
	public class TablesTests
	{
		static TablesTests()
		{
			Player.Scenes.Declare(new string[0]);			// the AssetManager prefab, as the player declares it
		}

		[Fact]
		public void CSVReadsQuotedCellsAndScaledValuesAndLogsABadCell()
		{
			CSVObject lCSV = new CSVObject();
			lCSV.LoadCSV("\uFEFFName,Value\r\nA,\"1,5 \"\"x\"\"\nB\"\r\n,\r\nB,1.5\nC,-0.25\nD,abc\n");
			Assert.Equal(4, lCSV.RowNum);
			Assert.Equal("1,5 \"x\"\nB", lCSV.GetRow(0).GetStringValue("Value"));
			Assert.Equal(1500, lCSV.GetRow(1).GetMilliIntValue("Value"));
			Assert.Equal(150, lCSV.GetRow(1).GetCentiIntValue("Value"));
			Assert.Equal(-25, lCSV.GetRow(2).GetPercentIntValue("Value"));

			CSVRow lBad = lCSV.GetRow(3);
			List<string> lErrors = new List<string>();
			System.Action<string, string, LogType> lOnLog = (pText, pStack, pType) => { if (pType == LogType.Error) lErrors.Add(pText); };
			lBad.SetParsingLogPrefix(pRowInfo => "Test[" + pRowInfo + "]", "D");
			Application.logMessageReceived += lOnLog;
			int lValue;
			Assert.Equal(0, lBad.GetIntValue("Value"));
			Assert.False(lBad.TryIntValue("Value", out lValue, 7));
			Assert.Equal(7, lValue);
			Assert.Equal(9, lBad.TryGetMilliIntValue("Missing", 9));
			Application.logMessageReceived -= lOnLog;
			Assert.Single(lErrors);
			Assert.StartsWith("Test[D]", lErrors[0]);
		}

		[Fact]
		public void GameConfigLoadsAndConvertsHeightsAndRewards()
		{
			GameConfig lConfig = GameConfig.get;
			Assert.False(lConfig.aIsTestFreePlay || lConfig.aIsTestCheatMenu || lConfig.aIsTestBalanceButton || lConfig.aIsTestOptionButton);
			Assert.Equal(GameInputType.Charge, lConfig.aGameInputType);
			Assert.Equal(1500, lConfig.GetMeterToCoord(1.5f));
			Assert.Equal(2.5f, lConfig.GetCoordToMeter(2500));
			Assert.Equal(123, lConfig.GetRecordHeight(123456));
			Assert.Equal(123000, lConfig.GetJumpHeight(123));
			Assert.Equal(600 * 600 / 6000 + 5 + 2, lConfig.GetTotalRewardGold(600, 5, 2));
			Assert.Equal(13, lConfig.GetTotalRanking(2, 3));
			Assert.Equal("3rd", lConfig.GetRankingText(3));
			Assert.Equal("GradeIcons/grade_icon_28", lConfig.GetGradeIconAssetKey(3).aAssetPath);
			Assert.Equal("Items/JumpBoost", lConfig.aItemPrefabAssetKeys[(int)JumpMapItemType.JumpBoost].aAssetPath);
		}

		[Fact]
		public void MapTablesGiveReachablePlatformsDroppingItemsAndBlocks()
		{
			SyncRandom lRandom = new SyncRandom();
			lRandom.RandomizeStatic(77);
			JumpMapPlatformSpec[] lPlatforms = JumpMapPlatformSpecTable.get.aSpecs;
			Assert.Equal(JumpMapPlatformType.Normal, lPlatforms[0].GetRandomStaticPlatformType(lRandom));
			Assert.Equal(0, lPlatforms[0].aMovingPlatformProb);
			foreach (JumpMapPlatformSpec lSpec in lPlatforms)
			{
				Assert.InRange(lSpec.GetRandomTileCount(lRandom, lSpec.GetRandomStaticPlatformType(lRandom)), 2, 4);
				Assert.NotNull(lSpec.aStaticPlatformAssetKeys[1, (int)JumpMapPlatformType.TrapSpring, 4]);
				Assert.InRange(lSpec.aNextPlatformHeightMax, lSpec.aNextPlatformHeightMin, 2000);	// a jump at no charge rises 2.4 m
			}
			Assert.InRange((int)JumpMapMovingPlatformSpecTable.get.aSpecs[1].GetRandomMovingPlatformType(lRandom), 0, 4);
			JumpMapItemSpec lItem = JumpMapItemSpecTable.get.aSpecs[0];
			Assert.InRange((int)lItem.GetRandomItemType(lRandom), 0, 5);
			JumpMapBlockLayerSpec lLayer = JumpMapEnvironmentSpecTable.get.aSpecs[1].aBlockSpecTable.aLayerSpecs[1];
			Assert.True(lLayer.aIsValid);
			Assert.Equal("Blocks/Sky1_Ground", lLayer.aGroundBlockSpec.aPrefabAssetKey.aAssetPath);
			Assert.NotNull(lLayer.GetRandomBlockSpec(lRandom));
		}

		[Fact]
		public void LocalizingTableAnswersByLanguage()
		{
			LocalizingTable lTable = new LocalizingTable(LocalizingTable.cCSVTablePath);
			Assert.Equal("Free", lTable.GetLocalizingText("ShopPurchasePanel_Free", LocalizingLanguage.English));
			Assert.Equal("무료", lTable.GetLocalizingText("ShopPurchasePanel_Free", LocalizingLanguage.Korean));
			Assert.Equal("日本語", lTable.GetLocalizingText("OptionPanel_LanguageName", LocalizingLanguage.Japanese));
			Assert.Equal("NoSuchKey", lTable.GetLocalizingText("NoSuchKey"));
			lTable.SetLanguage(lTable.ParseLocalizingLanguage("Arabic"));
			Assert.True(lTable.aIsRightAlignment);
			Assert.Equal("العربية", lTable.GetLocalizingText("OptionPanel_LanguageName"));
			Assert.Equal("Start", new LocalizingTable("LaunchLocalizingTableCSV").GetLocalizingText("Launch_Start", LocalizingLanguage.English));
		}

		[Fact]
		public void CharacterAndSkillTablesAnswerTheirLookups()
		{
			JumpCharacterSpecTable lTable = JumpCharacterSpecTable.get;
			JumpCharacterSpec lGiven = lTable.FindSpec(GameConfig.get.aGivenCharacterSpecNames[0]);
			Assert.Equal(1001, lGiven.aSpecNo);
			Assert.Equal(JumpCharacterSpec.UnlockMethod.None, lGiven.aUnlockMethod);
			Assert.Same(lTable.FindSpec(2001), lTable.FindSpecByCharacterCode(21));
			Assert.Equal("Runner_Costume", lTable.FindSpecByAOSStoreId("jump.character.2002").aSpecName);
			Assert.Equal(JumpCharacterSpec.UnlockMethod.Cash, lTable.FindSpecByIOSStoreId("jump.character.2002").aUnlockMethod);
			Assert.Null(lTable.TryFindSpec("Nobody"));

			JumpSkillSpec lSkill = JumpSkillSpecTable.get.FindSpec(3);
			Assert.Same(lSkill, lGiven.aComboSkillSpecs[0]);
			Assert.Equal(JumpSkillActivationType.Combo, lSkill.aActivationType);
			Assert.Equal(10000 + 2 * 2000, lSkill.aSkillJumpParam.GetJumpUpDistance(3));
			Assert.Equal(3000, lSkill.aSkillJumpParam.GetTotalJumpUpTime(3));

			// a jump at no charge (v^2 / 2g) rises above the farthest next platform
			long lSpeed = lGiven.aNormalJumpSpeedMin, lGravity = -(long)GameConfig.get.aGravityAccel * lGiven.aMass / 1000;
			Assert.InRange(JumpMapPlatformSpecTable.get.aSpecs[2].aNextPlatformHeightMax, 1, lSpeed * lSpeed / (2 * lGravity));
		}
	}
}
