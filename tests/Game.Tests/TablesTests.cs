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
		public void MapTablesGivePlatformsAndBlocks()
		{
			SyncRandom lRandom = new SyncRandom();
			lRandom.RandomizeStatic(77);
			JumpMapPlatformSpec[] lPlatforms = JumpMapPlatformSpecTable.get.aSpecs;
			Assert.Equal(JumpMapPlatformType.Normal, lPlatforms[0].GetRandomStaticPlatformType(lRandom));
			Assert.Equal(0, lPlatforms[0].aMovingPlatformProb);
			foreach (JumpMapPlatformSpec lSpec in lPlatforms)
			{
				Assert.NotNull(lSpec.aStaticPlatformAssetKeys[1, (int)JumpMapPlatformType.TrapSpring, 4]);
			}
			JumpMapBlockLayerSpec lLayer = JumpMapEnvironmentSpecTable.get.aSpecs[1].aBlockSpecTable.aLayerSpecs[1];
			Assert.True(lLayer.aIsValid);
			Assert.Equal("Blocks/Sky1_Ground", lLayer.aGroundBlockSpec.aPrefabAssetKey.aAssetPath);
			Assert.NotNull(lLayer.GetRandomBlockSpec(lRandom));
		}

		[Fact]
		public void LocalizingTableAnswersAMissingKeyAndAlignsArabic()
		{
			LocalizingTable lTable = new LocalizingTable(LocalizingTable.cCSVTablePath);
			Assert.Equal("NoSuchKey", lTable.GetLocalizingText("NoSuchKey"));
			lTable.SetLanguage(lTable.ParseLocalizingLanguage("Arabic"));
			Assert.True(lTable.aIsRightAlignment);
		}

		[Fact]
		public void CharacterAndSkillTablesAnswerTheirLookups()
		{
			JumpCharacterSpec lGiven = JumpCharacterSpecTable.get.FindSpec(GameConfig.get.aGivenCharacterSpecNames[0]);
			JumpSkillSpec lSkill = JumpSkillSpecTable.get.FindSpec(3);
			Assert.Same(lSkill, lGiven.aComboSkillSpecs[0]);
			Assert.Equal(JumpSkillActivationType.Combo, lSkill.aActivationType);
			Assert.Equal(10000 + 2 * 2000, lSkill.aSkillJumpParam.GetJumpUpDistance(3));
			Assert.Equal(3000, lSkill.aSkillJumpParam.GetTotalJumpUpTime(3));
		}
	}
}
