using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using FyberPlugin;
using GameServer;
using SelleDor.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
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
			_Boot();
			JumpPlayer lPlayer = _Player();
			Assert.True(_Play(() => lPlayer.aComboCount >= 3));
			Assert.Equal(lPlayer.aRecordHeight + "M", _Label("CurrentHeightLabel"));
			Assert.Equal(lPlayer.aRewardGold.ToString(), _Label("GoldLabel"));
			Assert.Equal(lPlayer.aComboCount.ToString(), _Label("ComboACountLabel"));
			Assert.True(lPlayer.aRecordHeight > 0 && lPlayer.aRewardGold > 0);

			Assert.True(_Play(() => _Active("TouchInputPanel")));		// a combo skill's cast opens its touch window: two taps, two jumps
			for (int i = 0; i < 2; i++) { Player.Host.Press(true); Player.Host.Press(false); }
			Assert.True(_Play(() => !_Active("TouchInputPanel") && _Stage().aControlPlayer.aJumpUpCount == 2, false));
		}

		[Fact]
		public void StandingStillTheRisingFlameEndsTheGame()
		{
			_Boot();
			Assert.True(_Play(() => _Active("GameOverPopUp"), false));
			Assert.Equal(JumpPlayer.GameOverState.FlameTouch, _Player().aGameOverState);
		}

		[Fact]
		public void MissingAPlatformEndsTheGameByFalling()
		{
			for (int lSeed = 0; lSeed < 10; lSeed++)
			{
				_Boot(lSeed);
				Assert.True(_Play(() => _Active("GameOverPopUp")));
				if (_Player().aGameOverState == JumpPlayer.GameOverState.Falling) return;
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
				Assert.Equal("000:00", _Label("LapTimeLabel"));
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
			Assert.Equal(lPlayer.aRecordHeight + "M", _Label("RecordHeightLabel"));
			Assert.Equal(lPlayer.aRewardGold.ToString(), _Label("RewardGoldLabel"));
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
				Assert.Equal(lTarget.aNickName, _Label("TargetName"));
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
			Assert.Equal("+" + GameManager.main.vGameFaceBook.vPPFFaceBook.GetFirstLoginReward(), _Label("FaceBookPheedRewardLabel"));
			Player.Host.Click("FaceBookPheedButton");
			Assert.True(_Active("PopupFaceBookAlert"));
			Player.Host.Click("FaceBookAlertCloseButton");
			Assert.False(_Active("PopupFaceBookAlert"));
		}

		[Fact]
		public void AnUnpaidContinueEndsWithTheResultPopUp()
		{
			_Boot(11);
			Assert.True(_Play(() => _Active("ContinuePopUp") || _Active("GameOverPopUp"), true, _Stage().vMinContinueRecordHeight));
			Assert.True(_Active("ContinuePopUp"));
			Player.Host.Click("ButtonContinue");
			Assert.True(_Active("ContinueFailPopUp"));
			Assert.Equal(LocalizingTable.get.GetLocalizingText("ContinueFail_Content"), _Label("LabelFail"));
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
			Assert.True(_Play(() => _Active("ContinuePopUp") || _Active("GameOverPopUp"), true, _Stage().vMinContinueRecordHeight));
			Engine.RunFrame();
			Assert.Equal("$ 0.99", _Label("LabelPrice"));
			Player.Host.Click("ButtonContinue");
			Assert.True(_Play(() => _Stage().aIsContinue, false));
			Assert.False(_Active("PopUpPanel"));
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
			Assert.True(_Play(() => SceneManager.GetActiveScene().name == "Lobby", false));
		}

		// ---- helpers ----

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
			mServer = new HttpServer();
			mServer.Start(0);
			Player.Scenes.sLocalServerUrl = "http://127.0.0.1:" + mServer.aPort + "/";
			Player.Program.Boot("Launch", new string[0]);
			Player.Host.Click("StartButton");
			for (int i = 0; i < 1500 && SceneManager.GetActiveScene().name != "Stage"; i++)
			{
				foreach (string lButton in new[] { "Popup_Attendance/ButtonClose", "Popup_Mission/ButtonClose", "GameStart" })
					if (i % 30 == 29 && SceneManager.GetActiveScene().name == "Lobby" && _Active(lButton)) Player.Host.Click(lButton);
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

		// Frames until pUntil (at most about two minutes); with pIsJumping the simple player plays, or with pWellUntilHeight
		// a player who plays well, up to that record height, then stands still.
		static bool _Play(Func<bool> pUntil, bool pIsJumping = true, int pWellUntilHeight = 0)
		{
			for (int i = 0; i < 4000 && !pUntil(); i++)
			{
				Stage lStage = _Stage();
				JumpPlayer lPlayer = lStage == null || lStage.aControlPlayer == null ? null : lStage.aControlPlayer.aJumpPlayer;
				if (pIsJumping && lPlayer != null && lPlayer.aIsPlaying && lPlayer.aGameOverState == JumpPlayer.GameOverState.None && Time.timeScale > 0f)
				{
					JumpObject lObject = lPlayer.aJumpObject;
					JumpMapPlatform lNext = lStage.aJumpRoom.aMap.aPlatformList[lObject.aBottomPlatform.aIdx + 1];
					int lChargeFrames = !lObject.aIsBottomLanding || lObject.aJumpState != JumpObject.JumpState.None || lObject.aIsHoldingMove ? 0
						: pWellUntilHeight > 0 ? (lPlayer.aRecordHeight < pWellUntilHeight ? _WellChargeFrames(lStage.aJumpRoom.aMap, lObject) : 0)
						: Math.Abs(lObject.aCoordX + lObject.aVelocityX * 55 / 100 - lNext.aCenterX) < lNext.aHalfWidth - 150 ? 2 : 0;
					if (lChargeFrames > 0)
					{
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

		// The player who plays well takes, now or some frames later, the charge whose jump comes down highest: its frames
		// when that is now, 0 while it waits.
		static int _WellChargeFrames(JumpMap pMap, JumpObject pObject)
		{
			int lWait = 0, lCharge = 0, lBestY = int.MinValue;
			bool lIsLater = false;
			for (int lWaitFrames = 0; lWaitFrames < 20; lWaitFrames += 3)
				for (int lChargeFrames = 2; lChargeFrames < 33; lChargeFrames += 3)
				{
					int lY = _LandingHeight(pMap, pObject, lWaitFrames, lChargeFrames);
					lIsLater |= lWaitFrames > 0 && lY > int.MinValue;
					if (lY > lBestY) { lBestY = lY; lWait = lWaitFrames; lCharge = lChargeFrames; }
				}
			return lBestY == int.MinValue || lWait > 0 || (lBestY <= pObject.aCoordY && lIsLater) ? 0 : lCharge;
		}

		// The height of the platform that a jump comes down on after pWait frames standing and pCharge frames of charge;
		// int.MinValue if it walks off before, or comes down near an edge, on a moving platform or far below its top.
		static int _LandingHeight(JumpMap pMap, JumpObject pObject, int pWait, int pCharge)
		{
			JumpCharacterSpec lSpec = pObject.aCharacterSpec;
			JumpMapPlatform lOn = pObject.aBottomPlatform;
			bool lIsSpring = lOn.aType == JumpMapPlatformType.Spring;
			int lX = pObject.aCoordX, lY = pObject.aCoordY, lTop = lY, lSpeedX = pObject.aVelocityX, lHalf = lSpec.aColliderHalfWidth;
			int lVy = (lIsSpring ? lSpec.aSpringJumpSpeedMin : lSpec.aNormalJumpSpeedMin) + (lIsSpring ? lSpec.aSpringJumpSpeedMax : lSpec.aNormalJumpSpeedMax) * Math.Min(100, (pCharge - 1) * 10 / 3) / 100;
			lVy = (lVy + pObject.aPassiveJumpSpeedAdd) * (lIsSpring ? pObject.aSpringJumpBonusPercent : 100) / 100 * lOn.aJumpBonusPercent / 100;
			for (int f = 0; f < 240 && lY > pObject.aCoordY - 5000; f++)
			{
				int lLastY = lY;
				bool lIsStanding = f < pWait + pCharge;
				if (!lIsStanding) { lVy += pMap.aGravityAccel * pObject.aMass / 30000; lY += lVy / 30; lTop = Math.Max(lTop, lY); }
				lX += lSpeedX * (lIsStanding ? lOn.aMoveBonusPercent : 100) / 3000;
				if (lX > lSpec.aMoveMaxX || lX < lSpec.aMoveMinX) { lSpeedX = -lSpeedX; lX += 2 * lSpeedX / 30; }
				if (lIsStanding && Math.Abs(lX - lOn.aCenterX) > lOn.aHalfWidth + lHalf - 100) return int.MinValue;
				for (int i = Math.Max(0, lOn.aIdx - 5); i < Math.Min(pMap.aPlatformList.Count, lOn.aIdx + 15); i++)
				{
					JumpMapPlatform lPlatform = pMap.aPlatformList[i];
					if (lVy >= 0 || Math.Abs(lX - lPlatform.aCenterX) > lPlatform.aHalfWidth + lHalf + 150 || lPlatform.aHeightY > lLastY || lPlatform.aHeightY <= lY) continue;
					return Math.Abs(lX - lPlatform.aCenterX) < lPlatform.aHalfWidth + lHalf - 150 && !lPlatform.aIsMoving && lTop - lPlatform.aHeightY < 2600 ? lPlatform.aHeightY : int.MinValue;
				}
			}
			return int.MinValue;
		}

		static bool _Active(string pName) { return Player.Host.FindActive(pName) != null; }

		static string _Label(string pName) { return Player.Host.FindActive(pName).GetComponent<UILabel>().text; }

		// The server's record, through a request of the player's own login (no session: not logged in).
		JsonElement _ServerUserInfo()
		{
			using HttpClient lClient = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:" + mServer.aPort + "/") };
			Func<string, string, JsonElement> lPost = (pName, pBody) => JsonDocument.Parse(lClient.PostAsync(pName, new StringContent(pBody)).Result.Content.ReadAsStringAsync().Result).RootElement;
			Assert.Equal(HttpServer.cNotLoggedIn, lPost("onlineGameUserInfo", "").GetProperty("RESULT").GetString());
			lPost("onlineLogin", "bribevelLoginId=guest_" + SystemInfo.deviceUniqueIdentifier);
			return lPost("onlineGameUserInfo", "").GetProperty("USER_INFO");
		}

	}
}
