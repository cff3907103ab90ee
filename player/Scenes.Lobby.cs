// The Lobby scene: "LobbySystem" (LobbyManager and the classes beside it, the VFX slots, LobbyControl, LobbySound),
// the 3D actors and buttons, and under "Panels" one panel per LobbyManager.PanalType (a LobbyPanel and a
// UIPanelControll) holding the buttons of the lobby's jobs; plus the prefabs LobbyManager instantiates.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PanalType = LobbyManager.PanalType;
using UiState = LobbyManager.UiState;
using RemoveType = LobbyManager.RemoveType;
using SpriteType = LobbyButtonSprite.buttonType;
using Index = ContentCollector.ContentMainIndex;

namespace Player
{
	public static partial class Scenes
	{
		static partial void DeclareLobby()
		{
			Engine.DeclarePrefab("Lobby/RankPanel", _LRankPanel);
			Engine.DeclarePrefab("Lobby/RankInfoPanel", _LRankInfoPanel);
			Engine.DeclarePrefab("Lobby/LanguagePanel", () => _LSprite((GameObject)null, "LanguagePanel", SpriteType.LanguageSub, LobbyPanel.PanalType.Option).gameObject);
			Engine.DeclarePrefab("Lobby/MoreGamePanel", _LMoreGamePanel);
			// the characters' lobby models (CharacterTableCSV names them): a model with its animator
			foreach (int lNo in new[] { 1001, 1002, 2001, 2002, 3001 })
				foreach (string lKind in new[] { "_Lobby", "_Dummy" })
					Engine.DeclarePrefab("Prefabs0/Characters/C" + lNo + lKind, () => _LAdd<Animator>(new GameObject("C" + lNo + lKind), "Model").transform.parent.gameObject);
			Engine.DeclareScene("Lobby", _LBuild);
			// the language buttons LobbyManager makes get names the player can type
			UnityEngine.SceneManagement.SceneManager.sceneLoaded += (pScene, pMode) =>
			{
				if (pScene.name != "Lobby" || LobbyClassBridge.lobbyManager == null) return;
				List<LobbyButtonSprite> lLanguages = LobbyClassBridge.lobbyManager.SelectPannal(LobbyPanel.PanalType.Option).subPannal.buttons;
				for (int i = 0; i < lLanguages.Count; i++) lLanguages[i].name = "Language" + i;
			};
		}

		static void _LBuild()
		{
			if (PopUpManager.main == null) new GameObject("PopUpManager").AddComponent<PopUpManager>();
			// what an unwired uGUI/animation field points at: a hidden placeholder, not a visible label
			GameObject lUnwired = new GameObject("Unwired");
			foreach (Type lType in new[] { typeof(Text), typeof(Image), typeof(RawImage), typeof(Animator), typeof(AudioSource), typeof(Slider), typeof(Scrollbar), typeof(InputField), typeof(ScrollRect), typeof(CanvasScaler) })
				(lType == typeof(Text) ? lUnwired : _LChild(lUnwired, lType.Name)).AddComponent(lType);
			lUnwired.AddComponent<LocalizingText>().vLocalizingKey = "OptionPanel_LanguageName";
			lUnwired.SetActive(false);

			// ---- 3D actors: Door, Ranking (10 rank slots), plate ----
			GameObject l3dPanels = new GameObject("3dPanels");
			GameObject lActorRoot = _LChild(l3dPanels, "Actors");
			LobbyActor[] lActors = new LobbyActor[3];
			for (int i = 0; i < 3; i++)
			{
				lActors[i] = _LAdd<LobbyActor>(lActorRoot, ((LobbyActor.Actor)i).ToString());
				lActors[i].currentType = (LobbyActor.Actor)i;
				_LAdd<Animator>(lActors[i].gameObject, "Anim");
			}
			lActors[1].hidePannal = _LAdd<Animator>(lActors[1].gameObject, "HidePanel").gameObject;
			lActors[1].gameObject.transform.GetChild(0).gameObject.AddComponent<AnimEventDeliver>();
			for (int i = 0; i < 10; i++) _LChild(_LChild(lActors[1].gameObject, "RankSlot" + i), "Back");
			lActors[1].rankSlot = new List<GameObject>();
			for (int i = 0; i < 10; i++) lActors[1].rankSlot.Add(lActors[1].transform.Find("RankSlot" + i).gameObject);

			GameObject lGradeRoot = new GameObject("GradeActors");
			LobbyGradeActor lGradeActor = _LGradeActor(lGradeRoot, "GradeActor", false);
			LobbyGradeActor lPreGradeActor = _LGradeActor(lGradeRoot, "PreGradeActor", true);
			RankSlider lRankSlider = _LAdd<RankSlider>(new GameObject("RankSliderRoot"), "RankSlider");
			_LChild(lRankSlider.gameObject, "Anim").AddComponent<AnimEventDeliver>();
			// the clips' events (AnimEventDeliver, MoreGamesEventActor): the ranking list opens (reload, then its button free
			// again) and closes; the slider, as it shows, focuses the player's panel; the grade medal's action casts its VFX
			// and reloads; the more-games teaser shows its start button, then its tap
			Animator lRankingAnim = lActors[1].transform.GetChild(0).GetComponent<Animator>();
			Engine.DeclareClipEvents(lRankingAnim, "ActionA", (0.2f, "SetEvent", "ReloadData"), (1f, "SetEvent", "EndEvent"));
			Engine.DeclareClipEvents(lRankingAnim, "ActionB", (0.9f, "SetEvent", "EndEvent"));
			Engine.DeclareClipEvents(lRankSlider.transform.Find("Anim").gameObject.AddComponent<Animator>(), "", (0.2f, "SetEvent", "SliderFocus"));
			Engine.DeclareClipEvents(lGradeActor.transform.Find("Anim").GetComponent<Animator>(), "Action", (0.5f, "SetEvent", "GradeActionA"), (1f, "SetEvent", "GradeActionB"), (2f, "SetEvent", "ReloadGrade"));

			// ---- 3D buttons: 8 under "3DButtons" (LobbyManager uses [2],[3],[4]) and the ranking button as [8] ----
			GameObject l3DButtons = new GameObject("3DButtons");
			foreach (LobbyButtons.buttonType lType in new[] { LobbyButtons.buttonType.GameStart, LobbyButtons.buttonType.PlayerInfo, LobbyButtons.buttonType.ArrowAR,
				LobbyButtons.buttonType.ArrowAL, LobbyButtons.buttonType.ArrowDn, LobbyButtons.buttonType.ArrowUp, LobbyButtons.buttonType.RotationR, LobbyButtons.buttonType.RotationL })
				_L3DButton(l3DButtons, lType.ToString(), lType);
			GameObject lRankingButton = new GameObject("3dUI_ButtonRankingRoot");
			_L3DButton(lRankingButton, null, LobbyButtons.buttonType.Ranking);

			// ---- more games: the two teaser actors and the fairy ----
			GameObject lMoreGameDev = new GameObject("MoreGameDev");
			MoreGameCtr lMoreGameCtr = lMoreGameDev.AddComponent<MoreGameCtr>();
			lMoreGameCtr.moreActorR = _LMoreActor(lMoreGameDev, "MoreActorR", true);
			lMoreGameCtr.moreActorL = _LMoreActor(lMoreGameDev, "MoreActorL", false);
			foreach (MoreGamesEventActor lMoreActor in new[] { lMoreGameCtr.moreActorR, lMoreGameCtr.moreActorL })
				Engine.DeclareClipEvents(lMoreActor.GetComponent<Animator>(), "Action", (1f, "SendAnimEvent", null), (1.5f, "ActiveHotgame", null));
			GameObject lFairy = new GameObject("MoreGameFairy");
			lFairy.AddComponent<MoreGameActor>();
			_LAdd<CloseMoreGameFairy>(lFairy, "Fairy");

			// ---- panels ----
			GameObject lPanels = new GameObject("Panels");
			Dictionary<PanalType, LobbyPanel> lPanel = new Dictionary<PanalType, LobbyPanel>();
			foreach (PanalType lType in Enum.GetValues(typeof(PanalType)))
			{
				LobbyPanel lLobbyPanel = _LAdd<LobbyPanel>(lPanels, lType.ToString());
				lLobbyPanel.currentPanal = (LobbyPanel.PanalType)Enum.Parse(typeof(LobbyPanel.PanalType), lType.ToString());
				lLobbyPanel.gameObject.AddComponent<UIPanelControll>().panalType = lType;
				lPanel[lType] = lLobbyPanel;
			}
			foreach (PanalType lType in new[] { PanalType.PopUpPlayerInfo, PanalType.PopUp_Char_Purchase, PanalType.PopUp_PurchaseComp, PanalType.PopUp_PurchaseNoChar, PanalType.PopUp_PurchaseNoGold,
				PanalType.Popup_PurchaseWanning, PanalType.Popup_CashPurchaseWanning, PanalType.Popup_PurchaseFail, PanalType.Popup_PurchaseCancle, PanalType.Popup_PopUpRestoreFail,
				PanalType.PopUp_PopUpRestoreComp, PanalType.Popup_Attendance, PanalType.Popup_AttendanceWarning, PanalType.Popup_Trial_Character, PanalType.Shop, PanalType.Option,
				PanalType.nameChange, PanalType.PopUp_Quit, PanalType.moreGameView, PanalType.moreGameViewB })
				_LClose(lPanel[lType], lType, UiState.Lobby);
			_LClose(lPanel[PanalType.Popup_NameChangeWanning], PanalType.Popup_NameChangeWanning, UiState.nameChange, RemoveType.Count, 1);
			_LClose(lPanel[PanalType.AccountPopup], PanalType.AccountPopup, UiState.Lobby);
			foreach (PanalType lType in new[] { PanalType.RankInfo, PanalType.PopUp_Shop_Purchase, PanalType.commercialReward, PanalType.PopUp_RewardWanning, PanalType.Popup_EvaluateV2Close, PanalType.switchPlatform, PanalType.mailBox })
				_LSprite(lPanel[lType], "ButtonClose", SpriteType.closeTap, (LobbyPanel.PanalType)(int)lType);
			foreach (PanalType lType in new[] { PanalType.RankInfo, PanalType.mailBox, PanalType.moreGameView })
			{
				lPanel[lType].instSubPannlaRoot = _LChild(lPanel[lType].gameObject, "Content");
				lPanel[lType].instSubPannlaRoot.AddComponent<RectTransform>();
				lPanel[lType].scrollbar = _LAdd<Scrollbar>(lPanel[lType].gameObject, "Scrollbar");
			}

			// UpperBar: name, gold, best height, grade icon
			GameObject lUpperRoot = _LChild(lPanel[PanalType.UpperBar].gameObject, "Root");
			_LContent(lUpperRoot, ContentCollector.ContentType.Actor, PanalType.UpperBar, Index.Root);
			Text lNick = _LText(lUpperRoot, "PlayerNick");
			RectClampText lNickClamp = lNick.gameObject.AddComponent<RectClampText>();
			lNickClamp.vText = lNick;
			_LContent(lNick.gameObject, ContentCollector.ContentType.VarString, PanalType.UpperBar, Index.PlayerNick);
			Text lGold = _LText(lUpperRoot, "Gold"), lBestHeight = _LText(lUpperRoot, "BestHeight"), lRankingLabel = _LText(lUpperRoot, "Ranking");
			Image lGradeIcon = _LAdd<Image>(lUpperRoot, "GradeIcon");
			_LAdd<ButtonNameChange>(lUpperRoot, "ButtonNameChange");

			_LChild(lPanel[PanalType.Difficulty].gameObject, "IconSlot");
			for (int i = 0; i < 2; i++) _LAdd<Image>(lPanel[PanalType.Difficulty].transform.GetChild(0).gameObject, "DevLevel" + i).gameObject.AddComponent<LobbyButtonDevLevel>();

			// lobby buttons
			GameObject lButtons = lPanel[PanalType.buttons].gameObject;
			lPanel[PanalType.buttons].buttons.Add(_LSprite(lPanel[PanalType.buttons], "ButtonMail", SpriteType.mailBox, LobbyPanel.PanalType.mailBox));
			_LAdd<ButtonShop>(lButtons, "ButtonShop");
			_LAdd<ButtonSetup>(lButtons, "ButtonSetup");
			_LAdd<ButtonMission>(lButtons, "ButtonMission");
			ButtonAttendance lAttendanceButton = _LAdd<ButtonAttendance>(lButtons, "ButtonAttendance");
			_LAdd<ButtonMoreGame>(lButtons, "ButtonMoreGame");
			_LAdd<ButtonAchievement>(lButtons, "ButtonAchievement");
			_LAdd<ButtonAchieveSub>(lButtons, "ButtonLeaderboard").buttonType = ButtonAchieveSub.AchieveActionType.ReaderBoard;
			_LAdd<ButtonAchieveSub>(lButtons, "ButtonGameCenterLogin").buttonType = ButtonAchieveSub.AchieveActionType.LogIn;
			_LAdd<ButtonGrade>(lButtons, "ButtonGrade");
			_LAdd<ButtonRankInfo>(lButtons, "ButtonRankInfo");
			_LAdd<ButtonCharInfo>(lButtons, "ButtonCharInfo");
			_LAdd<ButtonBanner>(lButtons, "ButtonBanner").vURL = "http://banner.example/daily";
			_LAdd<ChkDrag>(lButtons, "SwipeArea").gameObject.AddComponent<SwipeReceiver>();

			// character: name, arrows, costume, lock with gold / cash, trial
			GameObject lPlayerInfo = lPanel[PanalType.PlayerInfoLobby].gameObject;
			Text lCharacterName = _LText(lPlayerInfo, "CharacterName");
			ButtonCharChange lRight = _LCharChange(lPlayerInfo, "ButtonCharRight", ButtonCharChange.ButtonType.Right, false);
			ButtonCharChange lLeft = _LCharChange(lPlayerInfo, "ButtonCharLeft", ButtonCharChange.ButtonType.Left, false);
			ButtonSelectCostume lUpgrade = _LAdd<ButtonSelectCostume>(lPlayerInfo, "ButtonUpgrade");
			ButtonSelectCostume lReturn = _LAdd<ButtonSelectCostume>(lPlayerInfo, "ButtonReturn");
			lReturn.myType = ButtonSelectCostume.ActionType.Retrun;
			_LContent(_LChild(lPlayerInfo, "PurchaseLobbyInfo"), ContentCollector.ContentType.Actor, PanalType.PopUp_PurchaseLobby, Index.Root);
			GameObject lLock = _LChild(lPlayerInfo, "LockButton");
			GameObject lLockGold = _LAdd<ButtonPurchaseGold>(lLock, "ButtonBuyGold").gameObject, lLockCash = _LAdd<ButtonPurchaseCash>(lLock, "ButtonBuyCash").gameObject;
			GameObject lLockBoth = _LChild(lLock, "GoldAndCash");
			_LAdd<ButtonPurchaseGold>(lLockBoth, "ButtonBuyGold2");
			_LAdd<ButtonPurchaseCash>(lLockBoth, "ButtonBuyCash2");
			ButtonTrialCharacter lTrial = _LAdd<ButtonTrialCharacter>(lPlayerInfo, "ButtonTrial");
			TrialCharacterInfo lTrialInfo = _LAdd<TrialCharacterInfo>(lPlayerInfo, "TrialInfo");
			lTrialInfo.vTrialCharacterButton = lTrial;
			lTrialInfo.vText = lTrialInfo.gameObject.AddComponent<Text>();
			lTrialInfo.vButtonImage = lTrial.gameObject.AddComponent<Image>();
			lTrialInfo.vLocalizingText = _LLocalized(lTrial.gameObject, "Label", "ShopPurchasePanel_Free");
			LocalizingText lUpgradeInfo = _LLocalized(lPlayerInfo, "UpgradeInfo", "BuycahrInfo");
			LocalizingText lAbilityInfo = _LLocalized(_LChild(lPlayerInfo, "AbilityRoot"), "AbilityInfo", "Character_AbilityInfo1");
			LocalizingText lJumpAbilityInfo = _LLocalized(_LChild(lPlayerInfo, "JumpAbilityRoot"), "JumpAbilityInfo", "Character_AbilityJumpInfo1");

			LobbyPlayerInfoPopUp lInfoPopUp = lPanel[PanalType.PopUpPlayerInfo].gameObject.AddComponent<LobbyPlayerInfoPopUp>();
			lInfoPopUp.vCharacterNameText = _LText(lInfoPopUp.gameObject, "Name");
			Sprite[] lRankSprites = Array.ConvertAll(Enum.GetNames(typeof(JumpCharacterSpec.StatRank)), n => Resources.Load<Sprite>("Lobby/Rank" + n));
			lInfoPopUp.vRankSprites = lRankSprites;
			foreach (string lStat in new[] { "Jump", "Spring", "Agility" })
			{
				Set(lInfoPopUp, "vInfo" + lStat + "GaugeSlider", _LAdd<Slider>(lInfoPopUp.gameObject, lStat + "Gauge"));
				Set(lInfoPopUp, "v" + lStat + "RankImage", _LAdd<Image>(lInfoPopUp.gameObject, lStat + "Rank"));
			}
			foreach (string lSkill in new[] { "SkillA", "SkillB" })
			{
				GameObject lSkillRoot = _LChild(lInfoPopUp.gameObject, lSkill);
				Set(lInfoPopUp, "v" + lSkill + "IconImage", _LAdd<Image>(lSkillRoot, "Icon"));
				foreach (string lPart in new[] { "Label", "Desc", "ComboCount" }) Set(lInfoPopUp, "v" + lSkill + lPart + "Text", _LText(lSkillRoot, lPart));
			}
			_LCharChange(lInfoPopUp.gameObject, "InfoRight", ButtonCharChange.ButtonType.Right, true);
			_LCharChange(lInfoPopUp.gameObject, "InfoLeft", ButtonCharChange.ButtonType.Left, true);

			_LAdd<ButtonDoPurchase>(lPanel[PanalType.PopUp_Char_Purchase].gameObject, "ButtonBuy");
			_LAdd<ButtonRestore>(lPanel[PanalType.Shop].gameObject, "ButtonRestore");
			_LAdd<ButtonTrialCharacter>(lPanel[PanalType.Popup_Trial_Character].gameObject, "ButtonTrialStart").vTrialStart = true;

			// shop: the two ad buttons are children 0 and 1 (their id), the gold packs beside them
			GameObject lShopAds = _LChild(lPanel[PanalType.Shop].gameObject, "Ads");
			foreach (string lName in new[] { "ButtonVideo", "ButtonOfferWall" })
			{
				LobbyButtonSprite lAd = _LSprite(lShopAds, lName, SpriteType.shopButton, LobbyPanel.PanalType.Shop);
				lAd.timeCounter = _LText(lAd.gameObject, "Timer");
				lPanel[PanalType.Shop].buttons.Add(lAd);
			}
			GameObject lPacks = _LChild(lPanel[PanalType.Shop].gameObject, "Packs");
			for (int i = 0; i < 4; i++) _LSprite(lPacks, "Pack" + i, SpriteType.shopBuy, LobbyPanel.PanalType.PopUp_Shop_Purchase);
			lPanel[PanalType.PopUp_Shop_Purchase].infoText.Add(_LText(lPanel[PanalType.PopUp_Shop_Purchase].gameObject, "Price"));
			lPanel[PanalType.PopUp_Shop_Purchase].infoText.Add(_LText(lPanel[PanalType.PopUp_Shop_Purchase].gameObject, "GoldAmount"));

			// options
			LobbyPanel lOption = lPanel[PanalType.Option];
			foreach (string lName in new[] { "MusicVolume", "MasterVolume" }) lOption.sliders.Add(_LAdd<Slider>(lOption.gameObject, lName));
			foreach (string lName in new[] { "MusicIcon", "MasterIcon", "StoreIcon" }) lOption.icons.Add(_LAdd<Image>(lOption.gameObject, lName));
			lOption.icons[2].gameObject.AddComponent<UiTag>().swarpTarget = new List<Sprite>(_LSprites("Store", 2));
			lOption.infoText.Add(_LText(lOption.gameObject, "Language"));
			foreach (string lName in new[] { "Effect", "Light", "Airplane", "Push" })
			{
				GameObject lRow = _LChild(lOption.gameObject, lName);
				LobbyButtonSprite lOn = _LSprite(lRow, lName + "On", SpriteType.toggle, LobbyPanel.PanalType.Option), lOff = _LSprite(lRow, lName + "Off", SpriteType.toggle, LobbyPanel.PanalType.Option);
				lOn.targetPannal = lOff.targetPannal = lOption.buttonToggleA.Count;
				lOption.buttonToggleA.Add(lOn);
				lOption.buttonToggleB.Add(lOff);
			}
			lOption.buttons.Add(_LSprite(lOption, "ButtonLanguage", SpriteType.Language, LobbyPanel.PanalType.Option));
			lOption.buttons.Add(_LSprite(lOption, "ButtonUpdate", SpriteType.upDate, LobbyPanel.PanalType.Option));
			lOption.buttons.Add(_LSprite(lOption, "ButtonGuest", SpriteType.guestInfo, LobbyPanel.PanalType.Option));
			lOption.buttons.Add(_LSprite(lOption, "ButtonSwitchPlatform", SpriteType.switchPlatform, LobbyPanel.PanalType.switchPlatform));
			lOption.subPannal = _LAdd<LobbySubPanel>(lOption.gameObject, "LanguageList");
			lOption.subPannal.popupRoot = _LChild(lOption.subPannal.gameObject, "List");
			lOption.subPannal.popupRoot.AddComponent<RectTransform>();
			lOption.subPannal.gameObject.SetActive(false);
			_LContent(_LAdd<ButtonLogOut>(lOption.gameObject, "ButtonLogOut").gameObject, ContentCollector.ContentType.Actor, PanalType.Option, Index.ButtonLogOut);
			_LContent(_LChild(lOption.gameObject, "ToggleA"), ContentCollector.ContentType.Actor, PanalType.Option, Index.ButtonToggleA);
			_LContent(_LText(lOption.gameObject, "OptionID").gameObject, ContentCollector.ContentType.VarString, PanalType.Option, Index.ID);
			GameObject lScroll = _LAdd<ScrollRect>(lOption.gameObject, "Scroll").gameObject;
			GameObject lScrollTarget = _LChild(lScroll, "Content");
			lScrollTarget.AddComponent<RectTransform>();
			ButtonGDPR lGDPRButton = _LAdd<ButtonGDPR>(lOption.gameObject, "ButtonGDPR");
			CheckCoolingOff lCoolingOff = _LAdd<CheckCoolingOff>(lOption.gameObject, "CoolingOff");
			lCoolingOff.gameObject.AddComponent<Button>().onClick.AddListener(lCoolingOff.OnClickCoolingOffButton);
			OptionLabelOnOff lOffline = _LAdd<OptionLabelOnOff>(lOption.gameObject, "OfflineState");
			lOffline.targetLabel = _LLocalized(lOffline.gameObject, "OfflineLabel", "ButtonCommOffline").gameObject;
			lOption.localText.Add(_LLocalized(lOption.gameObject, "LoginGuest", "OptionPanel_LoginGuest"));

			// name change
			InputField lNameInput = _LAdd<InputField>(lPanel[PanalType.nameChange].gameObject, "NameInput");
			lPanel[PanalType.nameChange].inputField = lNameInput;
			_LContent(lNameInput.gameObject, ContentCollector.ContentType.InputField, PanalType.nameChange, Index.PopUp);
			_LAdd<ButtonSetName>(lPanel[PanalType.nameChange].gameObject, "ButtonSetName");

			// attendance: seven days and the daily banner
			AttendanceActor lAttendance = lPanel[PanalType.Popup_Attendance].gameObject.AddComponent<AttendanceActor>();
			lAttendance.vAttendanceItems = new AttendanceItem[7];
			for (int i = 0; i < 7; i++)
			{
				AttendanceItem lItem = _LAdd<AttendanceItem>(lAttendance.gameObject, "Day" + (i + 1));
				lItem.vTextRewardGold = _LText(lItem.gameObject, "Gold");
				lItem.vComplete = _LAdd<Animator>(lItem.gameObject, "Complete").gameObject;
				lAttendance.vAttendanceItems[i] = lItem;
			}
			lAttendanceButton.vJumpArenaBanner = _LBanner(_LChild(lAttendance.gameObject, "DailyBanner"));
			JumpArenaBanner lArenaBanner = _LBanner(lPanel[PanalType.Popup_JumpArenaBanner].gameObject);
			lArenaBanner.gameObject.AddComponent<Button>().onClick.AddListener(lArenaBanner.OnClickPopupClose);

			// mission, GDPR, account
			MissionPopUp lMission = lPanel[PanalType.Popup_Mission].gameObject.AddComponent<MissionPopUp>();
			foreach (string lName in new[] { "vTargetName", "vTargetCharacter", "vTargetBestHeight", "vRewardGold", "vRemainTime", "vCurStage", "vTotalStage" })
				Set(lMission, lName, _LText(lMission.gameObject, lName.Substring(1)));
			ButtonCloseMissionPopUp lMissionClose = _LAdd<ButtonCloseMissionPopUp>(lMission.gameObject, "ButtonClose");
			lMissionClose.target = PanalType.Popup_Mission;
			lMissionClose.vMissionPopUp = lMission;
			GDPRAgreePopup lGDPR = lPanel[PanalType.Popup_GDPR].gameObject.AddComponent<GDPRAgreePopup>();
			lGDPRButton.vGDPRAgreePopup = lGDPR;
			lGDPR.vCloseButton = _LClose(lPanel[PanalType.Popup_GDPR], PanalType.Popup_GDPR, UiState.Lobby).gameObject;
			lGDPR.vCloseButton.AddComponent<Button>().onClick.AddListener(lGDPR.OnClickCloseBtn);
			_LButton(lGDPR.vTypeOptionRoot = _LChild(lGDPR.gameObject, "OptionRoot"), "ButtonDisagree", lGDPR.OnClickOptionDisAgreeBtn);
			_LButton(lGDPR.vTypeNoticeRoot = _LChild(lGDPR.gameObject, "NoticeRoot"), "ButtonNoticeDisagree", lGDPR.OnClickNoticeDisAgreeBtn);
			_LButton(lGDPR.gameObject, "ButtonGDPRUrl", lGDPR.OnClickGDPRUrl);
			UIAccountControll lAccount = lPanel[PanalType.Account].gameObject.AddComponent<UIAccountControll>();
			foreach (UIAccountControll.AccountInfo lInfo in new[] { lAccount.accountInfoLocal = new UIAccountControll.AccountInfo(), lAccount.accountInfoServer = new UIAccountControll.AccountInfo() })
			{
				GameObject lRoot = _LChild(lAccount.gameObject, lInfo == lAccount.accountInfoLocal ? "LocalInfo" : "ServerInfo");
				lInfo.storeName = _LText(lRoot, "Store"); lInfo.name = _LText(lRoot, "Name"); lInfo.level = _LText(lRoot, "Level");
				lInfo.maxHeight = _LText(lRoot, "MaxHeight"); lInfo.goldCount = _LText(lRoot, "Gold"); lInfo.characterCount = _LText(lRoot, "Characters");
			}
			lAccount.toggleServer = _LAccountToggle(lAccount, "ToggleServer", LobbyClassBridge.AccountType.Server);
			lAccount.toggleLocal = _LAccountToggle(lAccount, "ToggleLocal", LobbyClassBridge.AccountType.Local);
			lAccount.accountButton = _LAdd<ButtonAccount>(lAccount.gameObject, "ButtonAccount");
			lAccount.accountButton.gameObject.AddComponent<Image>();
			lAccount.accountButton.gameObject.AddComponent<Animator>();
			lAccount.accountButton.uIAccountControll = lAccount;

			// legacy buttons of the quit, rating and reward popups
			_LSprite(lPanel[PanalType.PopUp_Quit], "ButtonQuit", SpriteType.Quit, LobbyPanel.PanalType.PopUp_Quit);
			_LSprite(lPanel[PanalType.Popup_EvaluateV2], "ButtonRate", SpriteType.EvaluateV2, LobbyPanel.PanalType.Popup_EvaluateV2);
			_LSprite(lPanel[PanalType.Popup_EvaluateV2], "ButtonOpinion", SpriteType.EvaluateV2SendOpinion, LobbyPanel.PanalType.Popup_EvaluateV2);
			_LSprite(lPanel[PanalType.Popup_EvaluateV2], "ButtonLater", SpriteType.EvaluateV2Close, LobbyPanel.PanalType.Popup_EvaluateV2Close);
			_LText(lPanel[PanalType.commercialReward].gameObject, "RewardGold");

			// more games: the list and the teaser's panel
			LobbyMoreGamePanel lMoreGameB = _LMoreGamePanel().GetComponent<LobbyMoreGamePanel>();
			lMoreGameB.transform.SetParent(lPanel[PanalType.moreGameViewB].transform, false);
			lPanel[PanalType.moreGameViewB].icons.Add(lMoreGameB.gameImage);
			_LAdd<ButtonMoreGameSub>(lPanel[PanalType.moreGameViewB].gameObject, "ButtonLink").lobbyMoreGamePanel = lMoreGameB;
			_LAdd<ButtonMoreGameBMovie>(lPanel[PanalType.moreGameViewB].gameObject, "ButtonMovie").lobbyMoreGamePanel = lMoreGameB;

			// ---- LobbySystem: the VFX slots (child 0), LobbyControl, LobbySound and the managers ----
			// (LobbyControl starts before LobbyManager, whose first Lobby() shows the character LobbyControl.Start selects)
			GameObject lSystem = new GameObject("LobbySystem");
			GameObject lVfx = _LChild(lSystem, "UiVfx");
			for (int i = 0; i < 14; i++) _LAdd<LobbyVfxCtr>(lVfx, "Vfx" + i);
			LobbyControl lControl = _LAdd<LobbyControl>(lSystem, "LobbyControl");
			_LAdd<LobbySound>(lSystem, "LobbySound");
			// the lobby's BGM: its AudioSource loops the lobby clip and plays on awake
			lControl.vLobbyBgmAudioSource = _LAdd<AudioSource>(lSystem, "LobbyBgm");
			lControl.vLobbyBgmAudioSource.clip = lControl.vLobbyBgmAudioClip = Resources.Load<AudioClip>("Sounds0/Bgm/Lobby");
			lControl.vLobbyBgmAudioSource.loop = true;
			lControl.vLobbyBgmAudioSource.Play();
			lSystem.AddComponent<LobbyClassBridge>();
			LobbyManager lManager = lSystem.AddComponent<LobbyManager>();
			lSystem.AddComponent<RankInfo>().vRankingLabel = lRankingLabel;
			OptionManager lOptionManager = lSystem.AddComponent<OptionManager>();
			(lOptionManager.pushOnInfo = _LChild(lOption.gameObject, "PushOnInfo")).SetActive(false);
			(lOptionManager.pushOffInfo = _LChild(lOption.gameObject, "PushOffInfo")).SetActive(false);
			MoreGameCachControl lCach = lSystem.AddComponent<MoreGameCachControl>();
			lCach.gameTabs = new List<MoreGameCachControl.GameTab> { new MoreGameCachControl.GameTab { panelType = LobbyMoreGamePanel.PanelType.Link,
				movieUrl = "", androidLinkUrl = "https://play.google.com/store/apps/details?id=com.example.game.jumppvp", image = Resources.Load<Sprite>("Lobby/JumpArena") } };
			lSystem.AddComponent<LobbyDevLevelManager>();

			lManager.rankPannal = Resources.Load<GameObject>("Lobby/RankPanel");
			lManager.rankInfoPanel = Resources.Load<GameObject>("Lobby/RankInfoPanel");
			lManager.LanguagePanal = Resources.Load<GameObject>("Lobby/LanguagePanel");
			lManager.moreGamePanel = Resources.Load<GameObject>("Lobby/MoreGamePanel");
			lManager.lobbyGradeActor = lGradeActor;
			lManager.PrelobbyGradeActor = lPreGradeActor;
			lManager.rankSlider = lRankSlider;
			lManager.rankingInfoButton = lRankingButton.GetComponent<LobbyButtons>();
			lManager.buttonUpgrade = lUpgrade.gameObject;
			lManager.buttonReturn = lReturn.gameObject;
			lManager.buttonArrowR = lRight.GetComponent<Image>();
			lManager.buttonArrowL = lLeft.GetComponent<Image>();
			lManager.vScrollTarget = lScrollTarget;
			lManager.vGDPRButton = lGDPRButton.gameObject;
			lManager.vCoolingOff = lCoolingOff;
			lManager.moreGameCtr = lMoreGameCtr;
			lOption.sliders[0].onValueChanged.AddListener(pValue => lManager.OptionMusicVolumeDiliver());
			lOption.sliders[1].onValueChanged.AddListener(pValue => lManager.OptionMasterVolumeDiliver());

			lControl.vUserNameLabel = lNickClamp;
			lControl.vUserCoinLabel = lGold;
			lControl.vBestHeightLabel = lBestHeight;
			lControl.vGradeIcon = lGradeIcon;
			lControl.vCharacterNameLabels = new[] { lCharacterName };
			lControl.vCharacterLockButton = lLock;
			lControl.vCharacterLockButtonGold = lLockGold;
			lControl.vCharacterLockButtonInApp = lLockCash;
			lControl.vCharacterLockButtonInAppNGold = lLockBoth;
			lControl.vCharacterLockButtonGoldStringGold = _LText(lLockGold, "Price");
			lControl.vCharacterLockButtonInAppStringInApp = _LText(lLockCash, "Price");
			lControl.vCharacterPriceTexts = new[] { _LText(lLock, "Price") };
			lControl.vTrialCharacterButton = lTrial;
			lControl.vLocalizingTexts = new[] { lTrialInfo.vLocalizingText, lUpgradeInfo, lAbilityInfo, lJumpAbilityInfo, lOffline.targetLabel.GetComponent<LocalizingText>() };		// those no panel's list holds
			lControl.vRankSprites = lRankSprites;
			foreach (string lStat in new[] { "Jump", "Spring", "Agility" }) Set(lControl, "v" + lStat + "RankImage", _LAdd<Image>(lPlayerInfo, lStat + "Rank"));
			lControl.vAdRewardGoldText = lPanel[PanalType.commercialReward].transform.Find("RewardGold").GetComponent<Text>();
			lControl.vVersionInfoText = _LText(lOption.gameObject, "Version");
			lControl.uIAccountControll = lAccount;
			lControl.vCharacterUpgradeText = lUpgradeInfo;
			lControl.vCharacterAbilityInfo = lControl.vCharacterAbilityPopupInfo = lAbilityInfo;
			lControl.vCharacterJumpAbilityInfo = lJumpAbilityInfo;
			lControl.vCharacterAbilityRoot = lAbilityInfo.transform.parent.gameObject;
			lControl.vCharacterJumpAbilityRoot = lJumpAbilityInfo.transform.parent.gameObject;
		}

		// ---- pieces ----
		static GameObject _LChild(GameObject pParent, string pName)
		{
			GameObject lObject = new GameObject(pName);
			if (pParent != null) lObject.transform.SetParent(pParent.transform, false);
			return lObject;
		}
		static T _LAdd<T>(GameObject pParent, string pName) where T : Component { return _LChild(pParent, pName).AddComponent<T>(); }
		static Text _LText(GameObject pParent, string pName) { return _LAdd<Text>(pParent, pName); }
		static Sprite[] _LSprites(string pName, int pCount)
		{
			Sprite[] lSprites = new Sprite[pCount];
			for (int i = 0; i < pCount; i++) lSprites[i] = Resources.Load<Sprite>("Lobby/" + pName + i);
			return lSprites;
		}
		static LocalizingText _LLocalized(GameObject pParent, string pName, string pKey)
		{
			LocalizingText lText = _LText(pParent, pName).gameObject.AddComponent<LocalizingText>();
			lText.vLocalizingKey = pKey;
			return lText;
		}
		static void _LButton(GameObject pParent, string pName, UnityEngine.Events.UnityAction pAction) { _LAdd<Button>(pParent, pName).onClick.AddListener(pAction); }
		static ContentCollector _LContent(GameObject pObject, ContentCollector.ContentType pType, PanalType pPanel, Index pIndex)
		{
			ContentCollector lCollector = pObject.AddComponent<ContentCollector>();
			lCollector.contentType = pType; lCollector.panel = pPanel; lCollector.mainIndex = pIndex;
			return lCollector;
		}
		static ButtonClose _LClose(LobbyPanel pPanel, PanalType pTarget, UiState pState, RemoveType pRemove = RemoveType.All, int pCount = 0)
		{
			ButtonClose lClose = _LAdd<ButtonClose>(pPanel.gameObject, "ButtonClose");
			lClose.target = pTarget; lClose.targetState = pState; lClose.removeType = pRemove; lClose.removeCount = pCount;
			return lClose;
		}
		// a legacy button: Animator and Image on it, a label (buttonTex) and a highlight frame found by their UiTag
		static LobbyButtonSprite _LSprite(Component pParent, string pName, SpriteType pType, LobbyPanel.PanalType pTarget)
		{
			return _LSprite(pParent == null ? null : pParent.gameObject, pName, pType, pTarget);
		}
		static LobbyButtonSprite _LSprite(GameObject pParent, string pName, SpriteType pType, LobbyPanel.PanalType pTarget)
		{
			GameObject lObject = _LChild(pParent, pName);
			lObject.AddComponent<Animator>();
			lObject.AddComponent<Image>();
			_LText(lObject, "Label").gameObject.AddComponent<UiTag>().currentType = UiTag.TagType.buttonTex;
			_LChild(lObject, "Frame").AddComponent<UiTag>().currentType = UiTag.TagType.highLframe;
			LobbyButtonSprite lButton = lObject.AddComponent<LobbyButtonSprite>();
			lButton.currentType = pType;
			lButton.buttonTarget = pTarget;
			lButton.sprites = new List<Sprite>(_LSprites(pName, 2));
			return lButton;
		}
		static void _L3DButton(GameObject pParent, string pName, LobbyButtons.buttonType pType)
		{
			GameObject lObject = pName == null ? pParent : _LChild(pParent, pName);
			_LChild(_LAdd<Animator>(lObject, "Anim").gameObject, "Particle");
			LobbyButtons lButton = lObject.AddComponent<LobbyButtons>();
			lButton.currentType = pType;
			lButton.actions = new List<string> { "ActionA", "ActionB" };
			lButton.activeduration = 0.5f;
			lButton.deactiveduration = 0.5f;
		}
		static ButtonCharChange _LCharChange(GameObject pParent, string pName, ButtonCharChange.ButtonType pType, bool pInfoButton)
		{
			ButtonCharChange lButton = _LAdd<ButtonCharChange>(pParent, pName);
			lButton.gameObject.AddComponent<Image>();
			lButton.type = pType;
			lButton.infoButton = pInfoButton;
			lButton.vfxTarget = lButton.gameObject;
			return lButton;
		}
		static ButtonAccountToggle _LAccountToggle(UIAccountControll pAccount, string pName, LobbyClassBridge.AccountType pType)
		{
			ButtonAccountToggle lToggle = _LAdd<ButtonAccountToggle>(pAccount.gameObject, pName);
			lToggle.gameObject.AddComponent<Animator>();
			lToggle.buttonBase = lToggle.gameObject.AddComponent<Image>();
			lToggle.targetType = pType;
			lToggle.uiAccountControll = pAccount;
			return lToggle;
		}
		static JumpArenaBanner _LBanner(GameObject pObject)
		{
			JumpArenaBanner lBanner = pObject.AddComponent<JumpArenaBanner>();
			lBanner.vArrBannerSprites = _LSprites("Banner", 4);
			lBanner.vRewardValue = _LText(pObject, "RewardValue");
			lBanner.vBannerImg = _LAdd<Image>(pObject, "Banner");
			lBanner.vBannerImg.gameObject.AddComponent<Button>().onClick.AddListener(lBanner.OnClickBanner);
			// its two popups, hidden until the banner shows them
			lBanner.vRewardResultPopup = _LChild(pObject, "RewardResultPopup");
			lBanner.vRewardPopupText = _LText(lBanner.vRewardResultPopup, "Reward");
			lBanner.vRewardPopupContent = _LText(lBanner.vRewardResultPopup, "Content");
			_LButton(lBanner.vRewardResultPopup, "ButtonOk", () => lBanner.ShowRewardResultPopup(false));
			lBanner.vInternetNeedPopup = _LChild(pObject, "InternetNeedPopup");
			_LButton(lBanner.vInternetNeedPopup, "ButtonOk", () => lBanner.ShowInternetNeedPopup(false));
			lBanner.vRewardResultPopup.SetActive(false);
			lBanner.vInternetNeedPopup.SetActive(false);
			return lBanner;
		}
		static LobbyGradeActor _LGradeActor(GameObject pParent, string pName, bool pIsPre)
		{
			LobbyGradeActor lActor = _LAdd<LobbyGradeActor>(pParent, pName);
			_LAdd<Animator>(lActor.gameObject, "Anim").gameObject.AddComponent<AnimEventDeliver>();
			lActor.isPreGrade = pIsPre;
			lActor.meshSrc = new List<Mesh>(); lActor.matSrc = new List<Material>();
			lActor.meshSlot = new List<MeshFilter>(); lActor.matSlot = new List<Renderer>();
			for (int i = 0; i < 8; i++) lActor.meshSrc.Add(Resources.Load<Mesh>("Lobby/GradeMesh" + i));
			for (int i = 0; i <= 30; i++) lActor.matSrc.Add(Resources.Load<Material>("Lobby/GradeMaterial" + i));
			for (int i = 0; i < 6; i++)
			{
				GameObject lSlot = _LChild(lActor.gameObject, "Slot" + i);
				lActor.meshSlot.Add(lSlot.AddComponent<MeshFilter>());
				lActor.matSlot.Add(lSlot.AddComponent<MeshRenderer>());
			}
			return lActor;
		}
		static MoreGamesEventActor _LMoreActor(GameObject pParent, string pName, bool pIsRight)
		{
			MoreGamesEventActor lActor = _LAdd<MoreGamesEventActor>(pParent, pName);
			lActor.gameObject.AddComponent<Animator>();
			lActor.isRight = pIsRight;
			lActor.shader = lActor.gameObject.AddComponent<SkinnedMeshRenderer>();
			lActor.shader.sharedMaterials = new[] { Resources.Load<Material>("Lobby/MoreGame0"), Resources.Load<Material>("Lobby/MoreGame1") };
			lActor.moreGameCtr = pParent.GetComponent<MoreGameCtr>();
			return lActor;
		}

		// ---- prefabs ----
		static GameObject _LRankPanel()
		{
			GameObject lRoot = new GameObject("RankPanel");
			GameObject lAnim = _LChild(_LChild(lRoot, "Body"), "Anim");
			lAnim.AddComponent<Animator>();
			_LChild(_LChild(lAnim, "Mesh"), "VfxSlot");
			RankPanel lPanel = lRoot.AddComponent<RankPanel>();
			lPanel.rankText = _LText(lRoot, "Rank");
			Text lName = _LText(lRoot, "UserName");
			lPanel.userNameText = lName.gameObject.AddComponent<RectClampText>();
			lPanel.userNameText.vText = lName;
			lPanel.maxHeightText = _LText(lRoot, "MaxHeight");
			lPanel.skill1CountText = _LText(lRoot, "Skill1");
			lPanel.skill2CountText = _LText(lRoot, "Skill2");
			lPanel.pannalRend = _LAdd<MeshRenderer>(lRoot, "Pannal");
			lPanel.pannalRend.sharedMaterials = new[] { Resources.Load<Material>("Lobby/RankOther"), Resources.Load<Material>("Lobby/RankMine") };
			return lRoot;
		}
		static GameObject _LRankInfoPanel()
		{
			GameObject lRoot = new GameObject("RankInfoPanel");
			lRoot.AddComponent<Animator>();
			lRoot.AddComponent<LobbySubPanel>();
			LobbyRankRewardPanel lReward = lRoot.AddComponent<LobbyRankRewardPanel>();
			lReward.gradeIconImage = _LAdd<Image>(lRoot, "GradeIcon");
			lReward.goldText = _LText(lRoot, "Gold");
			lReward.heightText = _LText(lRoot, "Height");
			return lRoot;
		}
		static GameObject _LMoreGamePanel()
		{
			GameObject lRoot = new GameObject("MoreGamePanel");
			LobbyMoreGamePanel lPanel = lRoot.AddComponent<LobbyMoreGamePanel>();
			lPanel.gameImage = _LAdd<Image>(lRoot, "GameImage");
			lPanel.movieButton = _LSprite(lRoot, "ButtonMovie", SpriteType.moreGamePlayVideo, LobbyPanel.PanalType.moreGameView);
			lPanel.buttonRoot = _LSprite(lRoot, "ButtonLink", SpriteType.moreGameSubButton, LobbyPanel.PanalType.moreGameView).gameObject;
			lPanel.movieUrl = lPanel.linkUrl = "";
			return lRoot;
		}
	}
}
