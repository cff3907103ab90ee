using System;
using System.IO;
using System.Linq;
using GameServer;
using SelleDor.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	// The lobby's jobs through the player's Lobby scene (reached from Launch, offline or with the HTTP server stand-in
	// in-process), typed as the player types them (taps on named objects, keys), and the rules they rest on.
	[Collection("Engine")]
	public class LobbyTests : SceneTestBase
	{

		static LobbyManager Manager { get { return LobbyClassBridge.lobbyManager; } }
		static LobbyControl Control { get { return LobbyClassBridge.lobbyControl; } }
		static GameUserData UserData { get { return GameManager.main.vUserData; } }

		// ---- jobs ----

		[Fact]
		public void BrowsesCharactersAndCostumesAndShowsTheInfoPopup()
		{
			_Lobby();
			_Click("ButtonCharRight");
			Assert.Equal(2001, Control.aSelectedCharacterSpec.aSpecNo);
			Assert.Equal("Runner", _Text("PlayerInfoLobby/CharacterName"));
			Assert.True(_Active("ButtonBuyGold"));
			_Click("ButtonUpgrade");
			Assert.Equal(2002, Control.aSelectedCharacterSpec.aSpecNo);
			_Click("ButtonCharInfo");
			Assert.Equal(LobbyManager.UiState.PlayerInfo, Manager.currentState);
			Assert.Equal("Runner Costume", _Text("PopUpPlayerInfo/Name"));
			Assert.Equal(0.8f, Player.Host.FindActive("PopUpPlayerInfo/JumpGauge").GetComponent<Slider>().value, 3);
			Assert.Equal("RankAPlus", Player.Host.FindActive("PopUpPlayerInfo/JumpRank").GetComponent<Image>().sprite.name);
			Assert.Equal("Hyper Jump", _Text("SkillB/Label"));
			_Click("InfoRight");
			Assert.Equal("Ninja", _Text("PopUpPlayerInfo/Name"));
			Assert.Equal("RankS", Player.Host.FindActive("PopUpPlayerInfo/JumpRank").GetComponent<Image>().sprite.name);
		}

		[Fact]
		public void UnlocksWithGoldWhenTheServerConfirms()
		{
			_StartServer();
			_Lobby();
			UserData.ChangeGold(GameNetworkProtocol.GoldChangeType.Shop, 1500);
			_Run(30);
			_Click("ButtonUpgrade");
			Assert.Equal(1002, Control.aSelectedCharacterSpec.aSpecNo);
			_Click("ButtonBuyGold");
			_Click("PopUp_Char_Purchase/ButtonBuy");
			_RunUntil(() => _Active("PopUp_PurchaseComp"));
			Assert.True(UserData.CheckIsCharacterUnlocked(Control.aSelectedCharacterSpec));
			Assert.Equal(UserData.aGold.ToString(), _Text("UpperBar/Root/Gold"));
			Assert.Equal(GameConfig.get.aStartGold + 1600 - 1000, UserData.aGold);
		}

		[Fact]
		public void UnlockWithoutEnoughGoldOrOfflineOpensItsPopup()
		{
			_StartServer();
			_Lobby();
			_Click("ButtonCharRight");
			_Click("ButtonBuyGold");
			_Click("PopUp_Char_Purchase/ButtonBuy");
			Assert.True(_Active("PopUp_PurchaseNoGold"));
			_Click("PopUp_PurchaseNoGold/ButtonClose");

			mServer.Stop();
			GameManager.main.vHttpNetwork.Request_Change_Nickname("Off", DateTime.Now, string.Empty, (pError, pInfo) => { });
			_RunUntil(() => !GameManager.main.aNetworkProtocol.aIsConnected);
			_Click("ButtonBuyGold");
			_Click("PopUp_Char_Purchase/ButtonBuy");
			Assert.True(_Active("Popup_PurchaseWanning"));
			Assert.False(UserData.CheckIsCharacterUnlocked(Control.aSelectedCharacterSpec));
		}

		[Fact]
		public void UnlockWithCashUnpaidOpensTheFailPopupAndRestoreAnswers()
		{
			_StartServer();
			_Lobby();
			_Click("ButtonCharRight");
			_Click("ButtonCharRight");
			Assert.Equal(3001, Control.aSelectedCharacterSpec.aSpecNo);
			_Click("ButtonBuyCash2");
			_RunUntil(() => _Active("Popup_PurchaseFail"));
			Assert.False(UserData.CheckIsCharacterUnlocked(Control.aSelectedCharacterSpec));
			_Click("Popup_PurchaseFail/ButtonClose");

			_Click("ButtonShop");
			_Click("ButtonRestore");
			_RunUntil(() => _Active("PopUp_PopUpRestoreComp"));
		}

		[Fact]
		public void TrialCharacterStartsAGameOnceADay()
		{
			_Lobby();
			_Click("ButtonCharRight");
			_Click("ButtonTrial");
			_Click("ButtonTrialStart");
			_RunUntil(() => _Scene() == "Stage");
			Assert.True(GameManager.main.aIsTrialCharacter);
			Assert.Equal(2002, UserData.aPlayerCharacterSpec.aSpecNo);

			GameManager.main.LoadLobby();
			_RunUntil(() => _Scene() == "Lobby" && Manager != null);
			_Run(5);
			TrialCharacterInfo lInfo = Object.FindObjectOfType<TrialCharacterInfo>();
			Assert.False(lInfo.vTrialCharacterButton.enabled);
			Assert.Matches(@"\d\d : \d\d : \d\d", lInfo.vText.text);
			Assert.Equal(DateTime.Today.AddDays(1), UserData.OpenTrialCharacterDateTime());
		}

		[Fact]
		public void GameStartLoadsTheStage()
		{
			_Lobby();
			_Click("GameStart");
			Assert.Equal(LobbyManager.UiState.GameStart, Manager.currentState);
			_RunUntil(() => _Scene() == "Stage");
			Assert.Equal(1001, UserData.aPlayerCharacterSpec.aSpecNo);
		}

		[Fact]
		public void RankingListOpensAndClosesAfterItsAnimation()
		{
			_Lobby();
			_Click("3dUI_ButtonRankingRoot");
			Assert.Equal(LobbyManager.UiState.Ranking, Manager.currentState);
			_Run(30);
			Assert.All(Manager.rankPanelList, p => Assert.True(p.gameObject.activeInHierarchy));
			Assert.Equal("1st", Manager.rankPanelList[0].rankText.text);
			_Run(10);
			_Click("3dUI_ButtonRankingRoot");
			Assert.Equal(LobbyManager.UiState.Lobby, Manager.currentState);
		}

		[Fact]
		public void GradeInfoOpensAndAGradeUpPaysItsReward()
		{
			_Lobby();
			_Click("ButtonGrade");
			Assert.Equal(LobbyManager.UiState.gradeSingle, Manager.currentState);
			Assert.True(_Active("RankInfo"));
			_Click("RankInfo/ButtonClose");
			Assert.Equal(LobbyManager.UiState.Lobby, Manager.currentState);

			int lGold = UserData.aGold, lGrade = UserData.aGrade;
			UserData.SetBestHeight(100000);
			GameManager.main.LoadLobby();
			_RunUntil(() => Manager != null && Manager.currentState == LobbyManager.UiState.PreGradeAction);
			_Click("RankInfo/ButtonClose");
			_RunUntil(() => Manager.delayTime == 0f);
			int lReward = Enumerable.Range(UserData.aGrade, lGrade - UserData.aGrade).Sum(g => JumpAccountGradeSpecTable.get.FindSpec(g).aRandUpGold);
			Assert.True(lReward > 0);
			Assert.Equal(lGold + lReward, UserData.aGold);
			_Click("RankInfo/ButtonClose");
			Assert.Equal(LobbyManager.UiState.Grade, Manager.currentState);
		}

		[Fact]
		public void ShopShowsAdsUnavailableAndTheGoldPackPopup()
		{
			_Lobby();
			_Click("ButtonShop");
			Assert.Equal(LobbyManager.UiState.shop, Manager.currentState);
			Assert.False(Player.Host.FindActive("ButtonVideo").GetComponent<LobbyButtonSprite>().isActive);
			Assert.False(Player.Host.FindActive("ButtonOfferWall").GetComponent<LobbyButtonSprite>().isActive);
			_Click("Pack1");
			JumpShopItemSpec lPack = JumpShopItemSpecTable.get.aSpecs[1];
			Assert.Equal(lPack.aGoldAmount.ToString(), _Text("PopUp_Shop_Purchase/GoldAmount"));
			Assert.Equal(lPack.aCashPrice.ToString(), _Text("PopUp_Shop_Purchase/Price"));
		}

		[Fact]
		public void DailyMissionPopupShowsTheTarget()
		{
			_Lobby();
			_Click("ButtonMission");
			Assert.Equal(LobbyManager.UiState.mission, Manager.currentState);
			Assert.Equal(GameMissionSimulator.get.aCurTarget.aNickName, _Text("Popup_Mission/TargetName"));
			_Click("Popup_Mission/ButtonClose");
			Assert.False(GameMissionSimulator.get.aIsNewTarget);
			Assert.Equal(LobbyManager.UiState.Lobby, Manager.currentState);
		}

		[Fact]
		public void AttendancePaysOncePerNewDay()
		{
			_StartServer();
			_LaunchToLobby();
			_RunUntil(() => _Active("Popup_Attendance") && Manager.currentState == LobbyManager.UiState.attendance);
			_Run(10);
			Assert.Equal(1, UserData.aAttendanceDayCount);
			Assert.Equal(GameConfig.get.aStartGold + DailyRewardTable.get.GetRewardGold(UserData.aAttendanceNo, 1), UserData.aGold);
			Assert.Equal("+" + DailyRewardTable.get.GetRewardGold(UserData.aAttendanceNo, 2), _Text("Day2/Gold"));
			_RunUntil(() => UserData.aGold.ToString() == _Text("UpperBar/Root/Gold") && GameManager.main.vLogger.aIsEmpty);

			_DestroyAll();
			_LaunchToLobby();
			_RunUntil(() => _Active("Popup_Mission"));
			Assert.Equal(1, UserData.aAttendanceDayCount);

			mServer.Stop();
			UserData.SetAttendanceDate(DateTime.Now.AddDays(-1));
			GameManager.main.LoadLobby();
			_RunUntil(() => _Active("Popup_Attendance") && Manager.currentState == LobbyManager.UiState.attendance);
			_Run(10);
			Assert.Equal(2, UserData.aAttendanceDayCount);
		}

		[Fact]
		public void DailyBannerOpensItsPage()
		{
			_Lobby();
			_Click("ButtonAttendance");
			Assert.Equal(LobbyManager.UiState.attendance, Manager.currentState);
			_Click("DailyBanner/Banner");
			Assert.Contains("http://banner.example/daily", Application.sOpenedUrls);
		}

		[Fact]
		public void MoreGamesServiceFillsTheListAndTheDailyBannerPaysOnce()
		{
			_LaunchWithMoreGamesToAttendance();
			_Run(10);
			int lGold = UserData.aGold;
			_Click("DailyBanner/Banner");
			_RunUntil(() => UserData.aGold != lGold);
			Assert.Equal(lGold + GameConfig.get.aJumpArenaBannerReward, UserData.aGold);
			_Click("DailyBanner/Banner");
			_Run(10);
			Assert.Equal(lGold + GameConfig.get.aJumpArenaBannerReward, UserData.aGold);
			_ToLobbyState();
			_Click("ButtonMoreGame");
			Assert.Equal(LobbyManager.UiState.moreGameView, Manager.currentState);
			Assert.Equal(3, Manager.moreGameList.Count);
			_Click("moreGameView/Content/MoreGamePanel(Clone)/ButtonLink");
			Assert.Equal(GameManager.main.vMoreGame.aJumpArenaBannerUrl, Application.sOpenedUrls.Last());
			_Click("moreGameView/ButtonClose");
			Assert.Equal(LobbyManager.UiState.Lobby, Manager.currentState);
		}

		[Fact]
		public void DailyBannerShowsSimplifiedChineseInMainlandChina()
		{
			PPPlugController.sLocale = "CN";
			_LaunchWithMoreGamesToAttendance();
			Image lBanner = Player.Host.FindActive("DailyBanner/Banner").GetComponent<Image>();
			Assert.Equal("Banner" + (int)JumpArenaBanner.BANNER_SPRITE_TYPE.CHINESE_SIMPLIFIED, lBanner.sprite.name);
		}

		[Fact]
		public void OptionsSetTogglesVolumesAndLanguage()
		{
			_Lobby();
			_Click("ButtonCharRight");		// a locked character: its trial button shows
			_Click("ButtonSetup");
			Assert.Equal(LobbyManager.UiState.Option, Manager.currentState);
			Assert.False(_Active("ButtonGDPR"));
			_Click("EffectOff");
			_Click("LightOff");
			_Click("PushOff");
			_Click("AirplaneOn");
			Assert.False(GameManager.main.aIsEffectOn);
			Assert.False(GameManager.main.aIsLightOn);
			Assert.False(GameManager.main.vLocalNotificationMgr.aIsPushAllow);
			Player.Host.FindActive("MasterVolume").GetComponent<Slider>().value = 0.25f;
			Assert.Equal(0.25f, SoundManager.main.aMasterVolume);
			Player.Host.FindActive("MusicVolume").GetComponent<Slider>().value = 0.5f;
			Assert.Equal(0.25f * 0.5f, Player.Host.FindActive("LobbyBgm").GetComponent<AudioSource>().volume);
			_Click("ButtonUpdate");
			Assert.Empty(Application.sOpenedUrls);

			_Click("ButtonLanguage");
			_Click("Language1");
			Assert.Equal(LocalizingLanguage.Korean, LocalizingTable.get.aLanguage);
			Assert.Equal("한국어", _Text("Option/Language"));
			Assert.Equal("게스트", _Text("Option/LoginGuest"));
			Assert.True(_Active("CoolingOff"));
			_Click("CoolingOff");
			Assert.Single(Application.sOpenedUrls);
			_Click("Option/ButtonClose");
			_Run(10);
			Assert.True(GameManager.main.aIsAirplaneModeOn);
			Assert.Equal("러너", _Text("PlayerInfoLobby/CharacterName"));
			Assert.Equal("무료", _Text("ButtonTrial/Label"));
			_Click("ButtonSetup");
			_Click("ButtonLanguage");
			_Click("Language2");
			Assert.Equal("ゲスト", _Text("Option/LoginGuest"));
		}

		[Fact]
		public void LeavingTheGameSchedulesTheRemindersUnlessPushIsOff()
		{
			_Lobby();
			_Click("ButtonSetup");
			_Click("PushOn");
			Engine.SendToAll("OnApplicationFocus", false);
			string[] lAlarms = mLog.Where(l => l.StartsWith("[PP] RegisterAlarm ")).ToArray();
			Assert.Equal(3, lAlarms.Length);
			for (int i = 0; i < 3; i++)		// LocalPushConfig: days 1, 3 and 7 at 19:00; the first day's text differs
			{
				Assert.StartsWith("[PP] RegisterAlarm " + (i + 1) + " in ", lAlarms[i]);
				Assert.Equal(DateTime.Today.AddDays(new[] { 1, 3, 7 }[i]).AddHours(19), DateTime.Now.AddMilliseconds(long.Parse(lAlarms[i].Split(' ')[4])), TimeSpan.FromSeconds(10));
				Assert.EndsWith(i == 0 ? " ms: Jump! / Your daily reward is waiting." : " ms: We miss you! / Come back and beat your record.", lAlarms[i]);
			}
			_Click("PushOff");
			mLog.Clear();
			Engine.SendToAll("OnApplicationFocus", false);
			Assert.DoesNotContain(mLog, l => l.Contains("RegisterAlarm"));
		}

		[Fact]
		public void LogoutLogsInAgainThroughLoading()
		{
			_Lobby();
			_Click("ButtonSetup");
			_Click("ButtonLogOut");
			_RunUntil(() => _Scene() == "Loading");
			_RunUntil(() => _Scene() == "Lobby" && Manager != null);
		}

		[Fact]
		public void GDPRCountryShowsTheGDPRButtonAndItsPopup()
		{
			PPPlugController.sLocale = "DE";
			_Launch();
			_RunUntil(() => _Active("GDPRAgree"));
			Player.Host.Click("GDPRAgree");
			_RunUntil(() => _Scene() == "Lobby" && Manager != null);
			_ToLobbyState();
			_Click("ButtonSetup");
			_Click("ButtonGDPR");
			Assert.Equal(LobbyManager.UiState.GDPRpopup, Manager.currentState);
			_Click("ButtonDisagree");
			Assert.True(_Active("ButtonNoticeDisagree"));
			Assert.False(_Active("ButtonDisagree"));
			Assert.False(_Active("Popup_GDPR/ButtonClose"));
		}

		[Fact]
		public void NameChangeRefusesAnEmptyNameAndSendsAGoodOne()
		{
			_StartServer();
			_Lobby();
			_Click("ButtonNameChange");
			Player.Host.Type("NameInput", "");
			_Click("ButtonSetName");
			Assert.True(_Active("Popup_NameChangeWanning"));
			Assert.Equal(UserData.aDisplayName, _Text("NameInput"));
			_Click("Popup_NameChangeWanning/ButtonClose");

			Player.Host.Type("NameInput", "Neo");
			_Click("ButtonSetName");
			_RunUntil(() => _Text("UpperBar/Root/PlayerNick") == "Neo");
			Assert.Equal("Neo", UserData.aDisplayName);
			Assert.Equal(LobbyManager.UiState.Lobby, Manager.currentState);
		}

		[Fact]
		public void AccountChoiceTakesTheServerAccount()
		{
			_StartServer();
			_Lobby();
			UserData.ChangeGold(GameNetworkProtocol.GoldChangeType.Shop, 1500);		// the server account owns both variants of one character
			_Run(30);
			_Click("ButtonUpgrade");
			_Click("ButtonBuyGold");
			_Click("PopUp_Char_Purchase/ButtonBuy");
			_RunUntil(() => _Active("PopUp_PurchaseComp"));
			mServer.Stop();
			_DestroyAll();
			File.Delete(mPrefs);		// the app's data wiped, the device kept
			PlayerPrefs.UseFile(mPrefs);
			_Lobby();
			mServer.Start(mServer.aPort);
			GameManager.main.StartLogin();
			_RunUntil(() => _Active("Account") && !_Active("Shop"));
			Assert.Equal("Guest1", _Text("ServerInfo/Name"));
			Assert.Equal(UserData.aDisplayName, _Text("LocalInfo/Name"));
			Assert.Equal("2", _Text("ServerInfo/Characters"));
			_Click("ButtonAccount");
			Assert.False(_Active("AccountPopup"));
			_Click("ToggleServer");
			_Click("ButtonAccount");
			Assert.True(_Active("AccountPopup"));
			_Click("AccountPopup/ButtonClose");
			_RunUntil(() => Manager != null && UserData.aDisplayName == "Guest1");
			_Run(10);
			Assert.False(_Active("Account"));
		}

		[Fact]
		public void AchievementsAndLeaderboardAskForTheSignIn()
		{
			_Lobby();
			foreach (string lButton in new[] { "ButtonAchievement", "ButtonLeaderboard" })
			{
				int lLogged = mLog.Count;
				_Click(lButton);
				_Run(30);
				Assert.Contains("[Social] Authenticate: not signed in", mLog.Skip(lLogged));		// asked, refused: no list shown
				Assert.DoesNotContain(mLog.Skip(lLogged), l => l.StartsWith("[Social] Show"));
			}
			Assert.Equal(LobbyManager.UiState.Lobby, Manager.currentState);
		}

		[Fact]
		public void RatePopupAfterThreeMorePlaysOpensTheStorePage()
		{
			_Lobby();
			UserData.SetBestHeight(GameConfig.get.aEvaluationRewardHeight);
			PlayerPrefs.SetInt("cEvaluationDelayCount", UserData.aPlayCount - 1);
			_DestroyAll();
			_LaunchToLobby();
			_RunUntil(() => _Active("Popup_EvaluateV2"));
			_Click("ButtonRate");
			Assert.Equal(5, UserData.aEvaluationStar);
			Assert.Contains(GameConfig.get.aEvaluationUrlAndroid, Application.sOpenedUrls);
		}

		[Fact]
		public void BackKeyInTheLobbyOpensTheQuitPopup()
		{
			_Lobby();
			Player.Program.Command("key Escape");
			Assert.True(_Active("PopUp_Quit"));
			_Click("PopUp_Quit/ButtonClose");
			Assert.False(_Active("PopUp_Quit"));
			Assert.Equal(LobbyManager.UiState.Lobby, Manager.currentState);
		}

		// ---- rules ----

		[Fact]
		public void UnlockNeedsThePurchaseStateTheBaseRankAndTheServer()
		{
			_Lobby();
			_Click("ButtonCharRight");
			Assert.Equal("No", Control.UnlockSelectedCharacter());
			Manager.SetState(LobbyManager.UiState.Purchase);
			Assert.Equal("DoNotPurchase", Control.UnlockSelectedCharacter());
			_Click("ButtonUpgrade");
			Manager.SetState(LobbyManager.UiState.Purchase);
			Assert.Equal("DifCharEmty", Control.UnlockSelectedCharacter());
			Assert.False(Control.UpdatePlayerCharacterSelection());
		}

		[Fact]
		public void AttendanceCountsSevenDaysThenStartsAgain()
		{
			_Lobby();
			int lNo = GameConfig.get.aAttendanceNo;
			UserData.SetAttendanceNo(lNo);
			UserData.SetAttendanceDate(DateTime.Now.AddDays(-1));
			UserData.SetAttendanceDayCount(DailyReward.sMaxDayCount);
			Assert.False(UserData.CheckAttendanceReward(lNo));
			Assert.True(UserData.CheckAttendanceReward(lNo + 1));
		}

		[Fact]
		public void PanelStackClosesFromTheTop()
		{
			_Lobby();
			Manager.SetPanelSwitcher(LobbyManager.PanalType.Shop, LobbyManager.RemoveType.All, 0);
			Manager.SetPanelSwitcher(LobbyManager.PanalType.PopUp_Shop_Purchase, LobbyManager.RemoveType.None, 0);
			Manager.SetPanelSwitcher(LobbyManager.PanalType.Popup_NameChangeWanning, LobbyManager.RemoveType.None, 0);
			Assert.Equal(3, Manager.activeUiPanels.Count);
			Manager.SetPanelClose(LobbyManager.PanalType.Popup_NameChangeWanning, LobbyManager.RemoveType.Count, 2);
			Assert.Equal(new[] { LobbyManager.PanalType.Shop }, Manager.activeUiPanels.Select(p => p.panalType));
			Assert.False(_Active("PopUp_Shop_Purchase"));
			Manager.SetPanelSwitcher(LobbyManager.PanalType.Option, LobbyManager.RemoveType.All, 0);
			Assert.False(_Active("Shop"));
			Assert.True(_Active("Option"));
		}

		// ---- helpers ----

		static void _LaunchToLobby()
		{
			_Launch();
			_RunUntil(() => _Scene() == "Lobby" && Manager != null);
		}

		// The game server and the more-games service on loopback, then Launch to the day's attendance popup.
		void _LaunchWithMoreGamesToAttendance()
		{
			_StartServer();
			mMoreGames = new MoreGamesServer();
			mMoreGames.Start(0);
			WWW.sHosts = "more-api.example,moregames-api.example=127.0.0.1:" + mMoreGames.aPort;
			_LaunchToLobby();
			_RunUntil(() => _Active("Popup_Attendance") && Manager.currentState == LobbyManager.UiState.attendance);
		}

		// The lobby from Launch, its first popups (attendance, mission) closed.
		static void _Lobby()
		{
			_LaunchToLobby();
			_ToLobbyState();
		}

		// (the lobby state held for 10 frames: the first popups come one after the other)
		static void _ToLobbyState()
		{
			int lStable = 0, lShown = 0;
			_RunUntil(() =>
			{
				foreach (string lClose in new[] { "Popup_Attendance/ButtonClose", "Popup_Mission/ButtonClose" })
					if (_Active(lClose) && ++lShown > 5) { Player.Host.Click(lClose); lShown = 0; }
				bool lIdle = _Active("ButtonShop") && Manager.currentState == LobbyManager.UiState.Lobby && Manager.aLobbyWaitTime <= 0f && Manager.delayTime <= 0f;
				lStable = lIdle ? lStable + 1 : 0;
				return lStable >= 10;
			});
		}
	}
}
