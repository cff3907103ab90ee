// The start scenes: "Launch" (first launch, permissions), "Patch" (version check), "Loading" (terms / GDPR, tables, the
// GameManager with its managers, login) and a bare "Lobby" (the lobby's own declaration replaces it).
// Player options (after the scene name): lang=<SystemLanguage> (e.g. Korean), locale=<country the SDK reports, e.g. DE>,
// server=<the game's Local server url, default http://127.0.0.1:38300/>.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static partial class Scenes
	{
		// The url GameHttpNetwork's Local server is set to (null: the game's own default). Tests point it at their server.
		public static string sLocalServerUrl;

		static partial void DeclareStart()
		{
			foreach (string lOption in sOptions.Where(o => o.Contains("=")))
			{
				string lValue = lOption.Substring(lOption.IndexOf('=') + 1);
				if (lOption.StartsWith("lang=")) Application.systemLanguage = (SystemLanguage)System.Enum.Parse(typeof(SystemLanguage), lValue, true);
				else if (lOption.StartsWith("locale=")) SelleDor.Unity.PPPlugController.sLocale = lValue;
				else if (lOption.StartsWith("server=")) sLocalServerUrl = lValue;
			}
			Engine.DeclareScene("Launch", _Launch);
			Engine.DeclareScene("Patch", _Patch);
			Engine.DeclareScene("Loading", _Loading);
			Engine.DeclareScene("Lobby", () => Obj("Lobby"));
		}

		static void _Launch()
		{
			Obj("AppsFlyerTrackerCallbacks", "AppsFlyerTrackerCallbacks");
			GameObject lLaunch = Obj("LaunchControl", "LaunchControl");
			Text lTitle = _Text(lLaunch, "Title", "Launch_Title");
			Text lInfo = _Text(lLaunch, "PermissionInfo", "Launch_Permission_Info");
			Text lStart = _Text(_Button(lLaunch, "StartButton", lLaunch, "LaunchGame"), "Label", "Launch_Start");
			Set(Get(lLaunch, "LaunchControl"), "vLocalizingTexts", new[] { lTitle, lInfo, lStart });
		}

		static void _Patch()
		{
			GameObject lPatch = Obj("PatchControl", "PatchControl");
			GameObject lChoice = Child(lPatch, "popUp_UpdateChoice");
			_Button(lChoice, "ChoiceUpdateButton", lPatch, "OnCallAppPatch");
			_Button(lChoice, "ChoiceCancelButton", lPatch, "OnCancelAppPatch");
			GameObject lCompulsory = Child(lPatch, "popUp_UpdateCompulsory");
			_Button(lCompulsory, "CompulsoryUpdateButton", lPatch, "OnCallAppPatch");
			Set(Get(lPatch, "PatchControl"), "popUp_UpdateChoice", lChoice);
			Set(Get(lPatch, "PatchControl"), "popUp_UpdateCompulsory", lCompulsory);
		}

		static void _Loading()
		{
			Obj("AppsFlyerTrackerCallbacks", "AppsFlyerTrackerCallbacks");

			_GameManager();

			// the loading screen
			GameObject lLoading = Obj("LoadingControl", "LoadingControl");
			Component lControl = Get(lLoading, "LoadingControl");
			Child(lLoading, "LoadingSlider").AddComponent<Slider>();
			Child(lLoading, "ChkPointInput", "ChkPointInput").AddComponent<Image>();
			GameObject lTitle = Child(lLoading, "Title", "TitleLocalizing");
			foreach (string lLogo in new[] { "vLogoObject", "vLogoObject_cn", "vLogoObject_tw" })
				Set(Get(lTitle, "TitleLocalizing"), lLogo, Child(lTitle, lLogo.Replace("vLogoObject", "Logo")));
			GameObject lEula = Child(lLoading, "EulaPopUp", "EulaControll");
			Set(Get(lEula, "EulaControll"), "textField", _TextTemplate(lEula));
			Set(lControl, "vEulaPopUpObject", lEula);
			GameObject lLogin = Child(lLoading, "LoginPopUp");
			GameObject lInput = Child(lLogin, "LoginInputField");
			Set(lControl, "vLoginInputField", lInput.AddComponent<InputField>());
			Set(lControl, "vLoginInputFieldText", _Text(lInput, "Text", ""));
			Set(lControl, "vLoginPopUpObject", lLogin);
			GameObject lTest = Child(lLoading, "LoadingTestPopUp", "LoadingTestPopUp");
			Set(Get(lTest, "LoadingTestPopUp"), "vLogText", _Text(lTest, "LogText", ""));
			GameObject lTestOpen = _Button(lLoading, "TestPopUpOpenButton", lLoading, "ToggleLoadingTestPopUp");
			Set(Get(lTest, "LoadingTestPopUp"), "vPopUpOpenButton", lTestOpen);
			lTestOpen.SetActive(false);		// a test build's aid (LoadingControl.vIsTestPopUp)
			Set(lControl, "vLoadingTestPopUpObject", lTest);
			Set(lControl, "vEulaTextAsset", new TextAsset("Terms of service"));
			Set(lControl, "vPrivacyPolicyTextAsset", new TextAsset("Privacy policy"));

			// Korean terms popup: both checks, then "agree and play"
			GameObject lClause = Child(lLoading, "ClauseAgreePopup", "ClauseAgreePopup");
			Component lClausePopup = Get(lClause, "ClauseAgreePopup");
			Set(lClausePopup, "textField", _TextTemplate(lClause));
			Set(lClausePopup, "vServiceInfo", _ClauseData(lClause, "Eula", "서비스 이용약관\n제1조 (목적) 이 약관은 게임 서비스의 이용 조건을 정합니다."));
			Set(lClausePopup, "vPrivateInfo", _ClauseData(lClause, "Plicy", "개인정보 처리방침\n게임은 기기 식별자와 플레이 기록을 저장합니다."));
			Set(lClausePopup, "buttonEnable", _Button(lClause, "AgreeNPlay", lClause, "ButtonAction", "AgreeNPlay"));
			Set(lClausePopup, "buttonDisable", Child(lClause, "AgreeNPlayDisabled"));
			lClause.SetActive(false);
			GameObject lPush = Child(lLoading, "PushStateInfo", "PushStateInfo");
			Set(Get(lPush, "PushStateInfo"), "vStateText", _Text(lPush, "StateText", ""));
			lPush.SetActive(false);

			// GDPR popup (Loading type: agree, or close = quit)
			GameObject lGDPR = Child(lLoading, "GDPRAgreePopup", "GDPRAgreePopup");
			Component lGDPRPopup = Get(lGDPR, "GDPRAgreePopup");
			Set(lGDPRPopup, "vCloseButton", _Button(lGDPR, "GDPRClose", lGDPR, "OnClickCloseBtn"));
			_Button(lGDPR, "GDPRUrl", lGDPR, "OnClickGDPRUrl");
			GameObject lGDPRLoading = Child(lGDPR, "TypeLoadingRoot");
			_Button(lGDPRLoading, "GDPRAgree", lGDPR, "OnClickLoadingAgreeBtn");
			GameObject lGDPROption = Child(lGDPR, "TypeOptionRoot");
			_Button(lGDPROption, "GDPRDisagree", lGDPR, "OnClickOptionDisAgreeBtn");
			GameObject lGDPRNotice = Child(lGDPR, "TypeNoticeRoot");
			_Button(lGDPRNotice, "GDPRNoticeDisagree", lGDPR, "OnClickNoticeDisAgreeBtn");
			Set(lGDPRPopup, "vTypeLoadingRoot", lGDPRLoading);
			Set(lGDPRPopup, "vTypeOptionRoot", lGDPROption);
			Set(lGDPRPopup, "vTypeNoticeRoot", lGDPRNotice);
			lGDPR.SetActive(false);

			// back key: quit popup
			GameObject lQuit = Child(lLoading, "PopupQuitLoading", "PopupQuitLoading");
			_Button(lQuit, "QuitButton", lQuit, "OnClickQuit");
			_Button(lQuit, "QuitCancelButton", lQuit, "OnClickCancel");
			lQuit.SetActive(false);
			lTest.SetActive(false);
			lEula.SetActive(false);
			lLogin.SetActive(false);
		}

		// ---- scene parts ----
		// GameManager (kept over scenes) and its managers as children, as the Loading scene holds it.
		static GameObject _GameManager()
		{
			GameObject lManager = Obj("GameManager", "GameManager");
			foreach (string lType in new[] { "GameAnalytics", "GameUserData", "GameRankingSimulator", "GameSelleDor", "GameLogger", "GameFyber", "GameFaceBook", "LocalNotificationMgr" })
				Child(lManager, lType, lType);
			GameObject lNetwork = Child(lManager, "GameHttpNetwork", "GameHttpNetwork", "HttpConnector");
			Set(Get(lNetwork, "GameHttpNetwork"), "vConnectionServer", "Local");
			if (sLocalServerUrl != null) Set(Get(lNetwork, "GameHttpNetwork"), "vLocalServerUrl", sLocalServerUrl);
			Child(Child(lManager, "GameMoreGame", "GameMoreGame"), "GameJumpBanner", "GameJumpBanner");
			GameObject lGameCenter = Child(lManager, "GameCenter", "GameCenter");
			Child(lGameCenter, "GoogleLeaderboard", "GoogleLeaderboard");
			GameObject lApple = Child(lGameCenter, "AppleGameCenter", "AppleGameCenter");
			Set(Get(lApple, "AppleGameCenter"), "vAchievementIds", Enumerable.Range(0, 12).Select(i => "RecordOver_" + (500 + i * 100)).ToArray());
			Set(Get(lApple, "AppleGameCenter"), "vLeaderboardIds", new[] { "BestHeight" });
			return lManager;
		}

		static GameObject _Button(GameObject pParent, string pName, GameObject pTarget, string pMethod, string pArgument = null)
		{
			GameObject lObject = Child(pParent, pName);
			lObject.AddComponent<Image>();
			lObject.AddComponent<Button>().onClick.AddListener(() => pTarget.SendMessage(pMethod, pArgument));
			return lObject;
		}
		static Text _Text(GameObject pParent, string pName, string pText)
		{
			Text lText = Child(pParent, pName).AddComponent<Text>();
			lText.text = pText;
			return lText;
		}
		// The text line the terms popups copy for each line of their text (kept under a hidden holder).
		static GameObject _TextTemplate(GameObject pParent)
		{
			GameObject lHolder = Child(pParent, "Templates");
			GameObject lTemplate = Child(lHolder, "TextField");
			lTemplate.AddComponent<Text>();
			lTemplate.AddComponent<ContentSizeFitter>();
			((RectTransform)lTemplate.transform).sizeDelta = new Vector2(600f, 30f);
			lHolder.SetActive(false);
			return lTemplate;
		}
		// ClauseAgreePopup.ClauseAgreeData: the text, its scroll root, the detail popup (with its close button) and the check mark.
		static object _ClauseData(GameObject pPopup, string pKind, string pText)
		{
			System.Type lType = FindType("ClauseAgreePopup+ClauseAgreeData");
			if (lType == null) return null;
			object lData = System.Activator.CreateInstance(lType);
			GameObject lCheck = _Button(pPopup, "Chk" + pKind, pPopup, "ButtonAction", "Chk" + pKind);
			_Button(pPopup, "Detail" + pKind, pPopup, "ButtonAction", "Detail" + pKind);
			GameObject lDetail = Child(pPopup, pKind + "Popup");
			_Button(lDetail, "Close" + pKind, pPopup, "ButtonAction", "Close" + pKind);
			lDetail.SetActive(false);
			GameObject lRoot = Child(lDetail, pKind + "TextRoot", "RectTransform");
			((RectTransform)lRoot.transform).sizeDelta = new Vector2(600f, 0f);
			Set(lData, "vTextAsset", new TextAsset(pText));
			Set(lData, "vRoot", lRoot);
			Set(lData, "vPopup", lDetail);
			Set(lData, "vButtonChk", Child(lCheck, "CheckMark"));
			return lData;
		}
	}
}
