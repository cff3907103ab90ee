using System;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using FyberPlugin;
using SelleDor.Unity;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	// The Stage jobs through the player's "Stage" scene (single play, local protocol): started alone as the editor
	// starts it (offline), or online from the start scenes with the HTTP server stand-in in-process. A simple player taps
	// a short jump whenever it stands and will come down over the next platform.
	[Collection("Engine")]
	public class StageTests : SceneTestBase
	{

		// ---- jobs ----

		[Fact]
		public void TheFirstRunShowsTheTutorialPagesThenSavesTutorialLevel1()
		{
			_Boot(1, false);
			Assert.True(_Active("TutorialPopUp"));
			Assert.Equal(0f, Time.timeScale);
			for (int i = 0; i < 3; i++) { Player.Host.Click("TutorialPopUp"); Engine.RunFrames(10); }
			Assert.False(_Active("TutorialPopUp"));
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(1, GameManager.main.vUserData.aTutorialLevel);

			_Boot(1, false);
			Assert.False(_Active("TutorialPopUp"));
		}

		[Fact]
		public void ChargeAndJumpShowHeightGoldAndComboOnTheHud()
		{
			_Boot(11);
			JumpPlayer lPlayer = _Player();
			Assert.True(_Play(() => lPlayer.aJumpObject.aPlayingSkillSpec != null, true, cWellPlayedSeed11));		// up to the first combo skill, cast standing on a platform
			Assert.Equal(lPlayer.aRecordHeight + "M", _Text("CurrentHeightLabel"));
			Assert.Equal(lPlayer.aRewardGold.ToString(), _Text("GoldLabel"));
			Assert.Equal(lPlayer.aComboCount.ToString(), _Text("ComboACountLabel"));
			Assert.True(lPlayer.aRecordHeight > 0 && lPlayer.aRewardGold > 0 && lPlayer.aComboCount >= 3);

			Assert.True(_Play(() => _Active("TouchInputPanel"), false));		// the cast opens its touch window: two taps, two jumps
			for (int i = 0; i < 2; i++) { Player.Host.Press(true); Player.Host.Press(false); }
			Assert.True(_Play(() => !_Active("TouchInputPanel") && _Stage().aControlPlayer.aJumpUpCount == 2, false));
		}

		// Standing still the rising flame reaches the player; missing a platform, the fall below the play centre ends it.
		[Fact]
		public void TheRisingFlameOrAFallEndsTheGame()
		{
			_Boot();
			Assert.True(_Play(() => _Active("GameOverPopUp"), false));
			JumpMapBottomFlame lFlame = _Stage().aJumpRoom.aMap.aBottomFlame;
			Assert.Equal(JumpPlayer.GameOverState.FlameTouch, _Player().aGameOverState);
			Assert.True(_Player().aJumpObject.aCoordY <= lFlame.aCoordY);
			Assert.Equal(JumpMapBottomFlame.ScrollState.FastScroll, lFlame.aScrollState);
			for (int lSeed = 0; lSeed < 10; lSeed++)
			{
				_Boot(lSeed);
				Assert.True(_Play(() => _Active("GameOverPopUp")));
				if (_Player().aGameOverState != JumpPlayer.GameOverState.Falling) continue;
				Assert.True(_Player().aPlayCenterCoordY - _Player().aJumpObject.aCoordY >= GameConfig.get.aGameOverHeightOffset);
				return;
			}
			Assert.Fail("no run ended by falling");
		}

		[Fact]
		public void InTimeAttackTheTimeRunsOut()
		{
			System.Reflection.PropertyInfo lLimit = typeof(GameConfig).GetProperty("aTimeAttackModeTimeLimit");
			int lTimeLimit = GameConfig.get.aTimeAttackModeTimeLimit;
			try
			{
				lLimit.SetValue(GameConfig.get, 8000);		// a short time attack
				_Boot();
				Assert.Equal(GameMode.TimeAttack, GameManager.main.aGameMode);
				Assert.True(_Play(() => _Active("GameOverPopUp")));
				Assert.Equal(JumpPlayer.GameOverState.TimeUp, _Player().aGameOverState);
				Assert.Equal("000:00", _Text("LapTimeLabel"));
			}
			finally { lLimit.SetValue(GameConfig.get, lTimeLimit); }
		}

		[Fact]
		public void TheResultPopUpRewardsTheRunAndSendsTheRecordToTheServer()
		{
			_BootOnline();
			GameUserData lUser = GameManager.main.vUserData;
			int lGold = lUser.aGold;
			Assert.True(_Play(() => _Active("GameOverPopUp")));
			JumpPlayer lPlayer = _Player();
			Engine.RunFrames(300);		// the counting up
			Assert.Equal(1, lUser.aPlayCount);
			Assert.Equal(lGold + lPlayer.aRewardGold, lUser.aGold);
			Assert.Equal(lPlayer.aRecordHeight, lUser.aPlayerRecord.aBestHeight);
			Assert.Equal(lPlayer.aRecordHeight + "M", _Text("RecordHeightLabel"));
			Assert.Equal(lPlayer.aRewardGold.ToString(), _Text("RewardGoldLabel"));
			Assert.Equal(GameManager.main.aRankingDataTable.aPlayerData.aRanking, lUser.aRanking);
			JsonElement lServer = _ServerUserInfo();
			Assert.Equal("1", lServer.GetProperty("PLAY_COUNT").GetString());
			Assert.Equal(lPlayer.aRecordHeight.ToString(), lServer.GetProperty("BEST_HEIGHT").GetString());
			Assert.Equal(lUser.aGold.ToString(), lServer.GetProperty("GOLD").GetString());
		}

		[Fact]
		public void PassingTheMissionTargetShowsTheMissionResult()
		{
			_Boot();
			MissionUserInfo lTarget = GameMissionSimulator.get.aCurTarget;
			int lTargetHeight = lTarget.aHeight;
			try
			{
				lTarget.aHeight = 8;		// a rival the simple player beats
				int lGold = GameManager.main.vUserData.aGold + GameMissionSimulator.get.GetRewardGold();
				Assert.True(_Play(() => _Active("MissionResultPopUp")));
				Assert.True(_Player().aRecordHeight > 8);
				Assert.Equal(lTarget.aNickName, _Text("TargetName"));
				Assert.Equal(lGold + _Player().aRewardGold, GameManager.main.vUserData.aGold);
				Player.Host.Click("MissionResultOkButton");
				Assert.True(_Active("NextMissionPopUp"));
				Player.Host.Click("MissionCloseButton");
				Assert.False(_Active("MissionResultPopUp"));
			}
			finally { lTarget.aHeight = lTargetHeight; }
		}

		[Fact]
		public void TheRewardedVideoButtonGivesGoldOnceAnAdIsWatched()
		{
			_BootOnline();
			Fyber.sIsAdAvailable = true;
			Assert.True(_Play(() => _Active("RewardedVideoButton")));
			int lGold = GameManager.main.vUserData.aGold;
			Player.Host.Click("RewardedVideoButton");
			Engine.RunFrames(30);
			Assert.Equal(lGold + GameConfig.get.aStageRewardedVideoRewardGold, GameManager.main.vUserData.aGold);
			Assert.False(_Active("RewardedVideoButton"));
		}

		[Fact]
		public void TheFaceBookButtonAsksForALoginAndAlertsWhenItFails()
		{
			_BootOnline();
			Assert.True(_Play(() => _Active("FaceBookPheedButton")));		// the first login's reward is offered
			Assert.Equal("+" + GameManager.main.vGameFaceBook.vPPFFaceBook.GetFirstLoginReward(), _Text("FaceBookPheedRewardLabel"));
			Player.Host.Click("FaceBookPheedButton");
			Assert.True(_Active("PopupFaceBookAlert"));
			Player.Host.Click("FaceBookAlertCloseButton");
			Assert.False(_Active("PopupFaceBookAlert"));
		}

		[Fact]
		public void AnUnpaidContinueEndsWithTheResultPopUp()
		{
			_Boot(11);
			Assert.True(_Play(() => _Active("ContinuePopUp") || _Active("GameOverPopUp"), true, cWellPlayedSeed11));
			Assert.True(_Active("ContinuePopUp"));
			Player.Host.Click("ButtonContinue");
			Assert.True(_Active("ContinueFailPopUp"));
			Assert.Equal(LocalizingTable.get.GetLocalizingText("ContinueFail_Content"), _Text("LabelFail"));
			Player.Host.Click("ButtonConfirm");
			Engine.RunFrames(3);
			Assert.True(_Active("GameOverPopUp"));
			Assert.False(_Stage().aIsContinue);
		}

		[Fact]
		public void APaidContinueBringsThePlayerBackOnce()
		{
			_BootOnline(11);
			PPPlugController.sPurchaseResult = "0";
			Assert.True(_Play(() => _Active("ContinuePopUp") || _Active("GameOverPopUp"), true, cWellPlayedSeed11));
			Engine.RunFrame();
			Assert.Equal("$ 0.99", _Text("LabelPrice"));
			Player.Host.Click("ButtonContinue");
			Assert.True(_Play(() => _Stage().aIsContinue, false));
			Assert.False(_Active("PopUpPanel"));
			Assert.Equal(GameConfig.get.aTimeAttackModeTimeLimit - 30000, _Player().aPlayTime);		// back with 30 s and the first combo skill
			Assert.Same(_Player().aCharacterSpec.aComboSkillSpecs[0], _Player().aJumpObject.aPlayingSkillSpec);
			Assert.Equal(JumpPlayer.GameOverState.None, _Player().aGameOverState);
			Assert.Contains(mLog, l => l.StartsWith("[PP] FinishPurchase"));
			Assert.True(_Play(() => _Active("GameOverPopUp") || _Active("ContinuePopUp")));
			Assert.True(_Active("GameOverPopUp"));
		}

		[Fact]
		public void TheOptionPopUpPausesTheGame()
		{
			_Boot();
			Engine.RunFrames(60);
			Player.Host.Click("OptionButton");
			Assert.True(_Active("OptionMenuPopUp"));
			int lPlayTime = _Player().aPlayTime;
			Engine.RunFrames(60);
			Assert.Equal(lPlayTime, _Player().aPlayTime);
			Player.Host.Click("ResumeButton");
			Engine.RunFrames(30);
			Assert.True(_Player().aPlayTime > lPlayTime);
			Player.Program.Command("key Escape");
			Assert.True(_Active("OptionMenuPopUp"));
		}

		[Fact]
		public void RetryStartsANewRunAndTheLobbyButtonGoesBack()
		{
			_Boot();
			Assert.True(_Play(() => _Active("GameOverPopUp")));
			Player.Host.Click("GameOverRetryButton");
			Engine.RunFrame();
			Assert.Equal(GamePhase.RetryGame, GameManager.main.aGamePhase);
			Assert.Equal(JumpPlayer.GameOverState.None, _Player().aGameOverState);
			Assert.Equal(0, _Player().aRecordHeight);
			Assert.True(_Play(() => _Active("GameOverPopUp")));
			Player.Host.Click("GameOverLobbyButton");
			Assert.True(_Play(() => _Scene() == "Lobby", false));
		}

		// ---- helpers ----

		// A run on the map of seed 11 played well (each jump's landing as high as it can be, found by a planner) past 100 m.
		static readonly int[] cWellPlayedSeed11 = { 66, 32, 0, 17, 0, 32, 7, 2, 0, 32, 0, 29, 0, 14, 6, 32, 0, 17, 34, 2, 0, 32, 5, 2, 0, 17, 0, 14, 0, 20, 0, 26, 0, 2, 8, 20, 0, 26, 0, 20, 0, 2 };

		static Stage _Stage() { return Object.FindObjectOfType<Stage>(); }
		static JumpPlayer _Player() { return _Stage().aControlPlayer.aJumpPlayer; }

		// Starts the Stage scene as the player does; pSeed fixes the map. With pIsTutorialDone the first run's tutorial
		// is passed and a new run started (the tutorial's run offers no continue).
		static void _Boot(int pSeed = 1, bool pIsTutorialDone = true)
		{
			_DestroyAll();
			Player.Scenes.Declare(new string[0]);
			Engine.LoadSceneNow("Stage");
			_StartRun(pSeed, pIsTutorialDone);
		}

		// Online: first launch through the start scenes to the lobby with the server, its first popups closed, then the
		// lobby's start button.
		void _BootOnline(int pSeed = 1)
		{
			_StartServer();
			_Launch();
			for (int i = 0; i < 1500 && _Scene() != "Stage"; i++)
			{
				foreach (string lButton in new[] { "Popup_Attendance/ButtonClose", "Popup_Mission/ButtonClose", "GameStart" })
					if (i % 30 == 29 && _Scene() == "Lobby" && _Active(lButton)) Player.Host.Click(lButton);
				Engine.RunFrame();
			}
			_StartRun(pSeed, true);
			Assert.True(GameManager.main.vHttpNetwork.aIsConnected);
		}

		static void _StartRun(int pSeed, bool pIsTutorialDone)
		{
			_Stage().vNetwork.vRandomSeed = pSeed;
			Engine.RunFrame();
			if (pIsTutorialDone && _Active("TutorialPopUp"))
			{
				for (int i = 0; i < 3; i++) { Player.Host.Click("TutorialPopUp"); Engine.RunFrames(10); }
				Player.Host.Click("OptionButton");
				Player.Host.Click("RetryButton");
				_Stage().vNetwork.vRandomSeed = pSeed;
				Engine.RunFrame();
			}
		}

		// Frames until pUntil (at most about two minutes); with pIsJumping the simple player plays, or with pInputs a player
		// who plays well: per jump, the frames it stands, then the frames it charges.
		static bool _Play(Func<bool> pUntil, bool pIsJumping = true, int[] pInputs = null)
		{
			int lJump = 0, lStood = 0;
			for (int i = 0; i < 4000 && !pUntil(); i++)
			{
				Stage lStage = _Stage();
				JumpPlayer lPlayer = lStage == null || lStage.aControlPlayer == null ? null : lStage.aControlPlayer.aJumpPlayer;
				if (pIsJumping && lPlayer != null && lPlayer.aIsPlaying && lPlayer.aGameOverState == JumpPlayer.GameOverState.None && Time.timeScale > 0f)
				{
					JumpObject lObject = lPlayer.aJumpObject;
					JumpMapPlatform lNext = lStage.aJumpRoom.aMap.aPlatformList[lObject.aBottomPlatform.aIdx + 1];
					int lChargeFrames = !lObject.aIsBottomLanding || lObject.aJumpState != JumpObject.JumpState.None || lObject.aIsHoldingMove ? 0
						: pInputs != null ? (lJump < pInputs.Length && lStood++ == pInputs[lJump] ? pInputs[lJump + 1] : 0)
						: Math.Abs(lObject.aCoordX + lObject.aVelocityX * 55 / 100 - lNext.aCenterX) < lNext.aHalfWidth - 150 ? 2 : 0;
					if (lChargeFrames > 0)
					{
						lJump += 2;
						lStood = 0;
						Player.Host.Press(true);
						Engine.RunFrames(lChargeFrames - 2);
						Player.Host.Press(false);
						continue;
					}
				}
				Engine.RunFrame();
			}
			return pUntil();
		}

		// The server's record, through a login of the player's own.
		JsonElement _ServerUserInfo()
		{
			using HttpClient lClient = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:" + mServer.aPort + "/") };
			Func<string, string, JsonElement> lPost = (pName, pBody) => JsonDocument.Parse(lClient.PostAsync(pName, new StringContent(pBody)).Result.Content.ReadAsStringAsync().Result).RootElement;
			lPost("onlineLogin", "bribevelLoginId=guest_" + SystemInfo.deviceUniqueIdentifier);
			return lPost("onlineGameUserInfo", "").GetProperty("USER_INFO");
		}

	}
}
