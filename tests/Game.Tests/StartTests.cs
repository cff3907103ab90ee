using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServer;
using SelleDor.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	// The start jobs through the player's scenes: first launch -> Patch -> Loading -> Lobby, online (the HTTP server
	// stand-in in-process) and offline, the Korean terms and GDPR consent gates, the back key's quit popup, the offline
	// log queue sent when the server is back, Patch's update popups, the analytics events on the way; and the rules
	// they rest on.
	[Collection("Engine")]
	public class StartTests : SceneTestBase
	{

		// ---- jobs ----

		[Fact]
		public void FirstLaunchOnlineReachesLobbyWithTheServersAccount()
		{
			_StartServer();
			Player.Program.Boot("Launch", new string[0]);
			Assert.Equal("Launch", _Scene());
			Player.Host.Click("StartButton");
			Assert.Equal("Launched", PlayerPrefs.GetString("LaunchHistory"));
			_RunUntil(() => _Scene() == "Lobby");

			GameManager lManager = GameManager.main;
			Assert.True(lManager.aNetworkProtocol.aIsConnected);
			Assert.Equal("guest_" + SystemInfo.deviceUniqueIdentifier, lManager.aAccountGuid);
			Assert.Equal("GUEST", PlayerPrefs.GetString("AccountType"));
			Assert.Equal("Guest1", lManager.vUserData.aDisplayName);
			Assert.Equal(GamePatcher.main.aInstalledVersionInfo.vAppVersionNumber, GamePatcher.main.aPatchVersionInfo.vAppVersionNumber);
		}

		[Fact]
		public void KoreanFirstRunWaitsForBothTermsBeforeLogin()
		{
			Application.systemLanguage = SystemLanguage.Korean;
			_Launch();
			_RunUntil(() => _Active("ClauseAgreePopup"));
			Engine.RunFrames(150);
			Assert.Equal("Loading", _Scene());
			Player.Host.Click("AgreeNPlay");
			Player.Host.Click("ChkEula");
			Engine.RunFrames(30);
			Assert.True(_Active("ClauseAgreePopup"));

			Player.Host.Click("ChkPlicy");
			Player.Host.Click("AgreeNPlay");
			_RunUntil(() => _Scene() == "Lobby");
			Assert.Equal(1, PlayerPrefs.GetInt("KOREA_FIRST_PLAY"));
			Assert.Contains("[PP] SetAdvertisePolicyLocal True True", mLog);
			Assert.True(GameManager.main.vLocalNotificationMgr.aIsPushAllow);
		}

		[Fact]
		public void GDPRCountryWaitsForAgreementBeforeLogin()
		{
			PPPlugController.sLocale = "DE";
			_Launch();
			_RunUntil(() => _Active("GDPRAgreePopup"));
			Engine.RunFrames(150);
			Assert.Equal("Loading", _Scene());
			Assert.False(GameManager.main.vSelleDor.IsCheckGDPR());

			Player.Host.Click("GDPRAgree");
			_RunUntil(() => _Scene() == "Lobby");
			Assert.True(GameManager.main.vSelleDor.IsCheckGDPR());
			Assert.Equal(GameSelleDor.GDPR_CHECK_STATE.EU_YES, GameManager.main.vSelleDor.aGDPRState);
		}

		[Fact]
		public void BackKeyOnLoadingTogglesTheQuitPopup()
		{
			_Launch();
			_RunUntil(() => GameManager.main != null && GameManager.main.gameObject.activeInHierarchy);
			Player.Program.Command("key Escape");
			Assert.True(_Active("PopupQuitLoading"));
			Player.Host.Click("QuitCancelButton");
			Assert.False(_Active("PopupQuitLoading"));
			_RunUntil(() => _Scene() == "Lobby");
		}

		[Fact]
		public void LogRecordMadeOfflineIsSentWhenTheServerIsBack()
		{
			int lPort = _StartServer();
			_Launch();
			_RunUntil(() => _Scene() == "Lobby");

			mServer.Stop();
			GameManager.main.vHttpNetwork.Request_Change_Nickname("Neo", DateTime.Now, string.Empty, (pError, pInfo) => { });
			_RunUntil(() => !GameManager.main.aNetworkProtocol.aIsConnected);
			Assert.Equal(1, GameManager.main.vLogger.aLogDataCount);

			_StartServer(lPort);
			Engine.SendToAll("OnApplicationPause", false);
			_RunUntil(() => GameManager.main.vLogger.aIsEmpty && GameManager.main.vUserData.aDisplayName == "Neo");
			Assert.True(GameManager.main.aNetworkProtocol.aIsConnected);
		}

		[Fact]
		public void UnfinishedPurchaseIsCheckedByTheServerThenFinished()
		{
			_StartServer();
			PPUnfinishedPurchases.sPurchases.Add("{\"store_product_id\":\"jump.character.2002\",\"purchased_time\":0,\"is_already_purchased\":false,"
				+ "\"developer_payload\":\"\",\"user_payload\":\"2002\",\"pay_id\":\"pay-9\",\"purchase_token\":\"token-9\",\"transaction_id\":\"transaction-9\",\"store_product_type\":\"inapp\"}");
			try
			{
				_Launch();
				_RunUntil(() => mLog.Contains("[PP] FinishPurchase transaction-9 pay-9"));
				_RunUntil(() => _Scene() == "Lobby" && GameManager.main.vUserData.CheckIsCharacterUnlocked(JumpCharacterSpecTable.get.FindSpec(2002)));
			}
			finally { PPUnfinishedPurchases.sPurchases.Clear(); }
		}

		[Fact]
		public void NewerPatchVersionOpensTheCompulsoryOrTheOptionalUpdate()
		{
			foreach (bool lMajor in new[] { true, false })		// a newer major, then a newer minor patch than the installed 1.0.0
			{
				string lPath = mPrefs + lMajor;		// GamePatcher's resource path pointed at a temp text asset
				File.WriteAllText(lPath + ".txt", lMajor ? "1.0.0.1.0" : "1.0.0.0.1");
				_DestroyAll();
				Player.Program.Boot("Launch", new string[0]);
				GamePatcher.main.vPatchVersionPath = lPath;
				Player.Host.Click("StartButton");
				Engine.RunFrames(5);
				File.Delete(lPath + ".txt");
				Assert.Equal(lMajor, _Active("popUp_UpdateCompulsory"));
				Assert.Equal(!lMajor, _Active("popUp_UpdateChoice"));
				Player.Host.Click(lMajor ? "CompulsoryUpdateButton" : "ChoiceUpdateButton");
				Assert.Equal("[Application] OpenURL " + GameConfig.get.aUpdateUrlAndroid, mLog.Last());
				Assert.Equal("Patch", _Scene());
			}
			Player.Host.Click("ChoiceCancelButton");
			_RunUntil(() => _Scene() == "Loading");
		}

		[Fact]
		public void AnalyticsTrackTheSessionTheScreensThePlayCountAndTheDaysPlayed()
		{
			_Launch();
			_RunUntil(() => mLog.Contains("[GoogleAnalytics] event User/LoginDay0_0/LoginDay0/1"));		// the lobby's day count
			Engine.SendToAll("OnApplicationQuit", null);
			foreach (string lLine in new[] { "session 1.0.0", "event User/NewSession_0/NewSession/1", "screen Lobby", "event InGamePlayCount/InGamePlayCount:_0/InGamePlayCount:/0" })
				Assert.Contains("[GoogleAnalytics] " + lLine, mLog);

			// back three days after the first start
			_DestroyAll();
			PlayerPrefs.SetString(SystemInfo.deviceUniqueIdentifier + "_GameStartTime", DateTime.Now.AddDays(-3).ToString());
			_Launch();
			_RunUntil(() => _Scene() == "Lobby");
			Assert.Contains("[AppsFlyer] trackRichEvent played_2_days af_content_id=1", mLog);
			Assert.Contains("[AppsFlyer] trackRichEvent played_3_days af_content_id=1", mLog);
		}

		// ---- rules ----

		[Fact]
		public void CompareAccountMapsALocalAccountToANewServerAccount()
		{
			int lPort = _StartServer();
			mServer.Stop();
			_Launch();
			_RunUntil(() => _Scene() == "Lobby");
			GameManager lManager = GameManager.main;
			Assert.False(lManager.aNetworkProtocol.aIsConnected);		// without the server: a local account
			Assert.Equal("LOCAL", PlayerPrefs.GetString("AccountType"));

			// the server back and a new server account: the local data is mapped to it
			_StartServer(lPort);
			lManager.vUserData.SetDisplayName("Local");
			lManager.StartLogin();
			_RunUntil(() => lManager.aAccountGuid == "guest_" + SystemInfo.deviceUniqueIdentifier);
			Assert.False(lManager.vUserData.aAccountChoice);
			Assert.Equal("Local", lManager.vUserData.aDisplayName);
			Assert.Equal("GUEST", PlayerPrefs.GetString("AccountType"));
		}

		[Fact]
		public void OldSaveOrBalanceVersionWipesThePrefs()
		{
			PlayerPrefs.SetInt("SaveVersion", 2017041200);		// the current versions: kept
			PlayerPrefs.SetString("BalanceVersion", "1");
			PlayerPrefs.SetString("Kept", "x");
			_Launch();
			_RunUntil(() => _Scene() == "Lobby");
			Assert.True(PlayerPrefs.HasKey("Kept"));

			int lRule = PlayerPrefs.GetInt("ResetOnSamePlatform");
			foreach (Action lOld in new Action[] { () => PlayerPrefs.SetInt("SaveVersion", 2017031000), () => PlayerPrefs.SetString("BalanceVersion", "0") })
			{
				_DestroyAll();
				PlayerPrefs.SetString("Kept", "x");
				lOld();
				_Launch();
				_RunUntil(() => _Scene() == "Lobby");
				Assert.False(PlayerPrefs.HasKey("Kept"));
				Assert.Equal(lRule, PlayerPrefs.GetInt("ResetOnSamePlatform"));
			}
		}

		[Fact]
		public void CharacterListEncodesOneDigitPerCharacterNumber()
		{
			_Launch();
			_RunUntil(() => _Scene() == "Lobby");
			GameUserData lUserData = GameManager.main.vUserData;
			Func<int, JumpCharacterSpec> lSpec = pNo => JumpCharacterSpecTable.get.FindSpec(pNo);

			Assert.Equal(23, lUserData.EncodeCharacterSpecList(new List<JumpCharacterSpec> { lSpec(1001), lSpec(1002), lSpec(2002) }));
			lUserData.DecodeCharacterSpecList(23);
			lUserData.Load();
			Assert.Equal(new[] { 1001, 1002, 2002 }, lUserData.aCharacterSpecList.Select(s => s.aSpecNo).ToArray());
			lUserData.DecodeCharacterSpecList(21);
			lUserData.Load();
			Assert.Equal(new[] { 1001, 2002 }, lUserData.aCharacterSpecList.Select(s => s.aSpecNo).ToArray());
		}

		[Fact]
		public void LoggerQueueKeepsRecordsInOrderAcrossRestarts()
		{
			GameLogger lLogger = _Logger();
			lLogger.EnqueueLogData(new GameLogger.ChangeNicknameData { vNickname = "A", vLogTime = new DateTime(2020, 1, 2, 3, 4, 5) });
			lLogger.EnqueueLogData(new GameLogger.CheckAliveData());
			lLogger.EnqueueLogData(new GameLogger.RecordGoldData { vChangeGold = 50, vGoldChangeType = GameNetworkProtocol.GoldChangeType.Shop, vLogTime = DateTime.Now });
			Assert.Equal(2, lLogger.aLogDataCount);

			GameLogger lRestarted = _Logger();
			Assert.Equal(2, lRestarted.aLogDataCount);
			GameLogger.ChangeNicknameData lFirst = (GameLogger.ChangeNicknameData)lRestarted.DequeueLogData();
			Assert.Equal("A", lFirst.vNickname);
			Assert.Equal(new DateTime(2020, 1, 2, 3, 4, 5), lFirst.vLogTime);
			Assert.Equal(50, ((GameLogger.RecordGoldData)lRestarted.DequeueLogData()).vChangeGold);
			Assert.True(lRestarted.aIsEmpty);
			Assert.Null(lRestarted.DequeueLogData());
		}

		// The GameManager's logger, as the Loading scene holds it (the game launched anew).
		static GameLogger _Logger()
		{
			_DestroyAll();
			_Launch();
			_RunUntil(() => GameManager.main != null && GameManager.main.vLogger.isActiveAndEnabled);
			return GameManager.main.vLogger;
		}
	}
}
