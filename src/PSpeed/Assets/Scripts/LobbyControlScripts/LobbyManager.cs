/*
 * Runs the lobby screen as a state machine. FSMMain keeps starting the coroutine whose name
 * matches currentState, and SetState switches states by raising _isNewState, which every state
 * coroutine except GameStart checks each frame before it ends. Two panel systems run side by side:
 * StateChanger opens and closes LobbyPanel objects through the activatedPannal stack and
 * UIPannalSwitch, while SetPanelSwitcher and SetPanelClose handle UIPanelControll objects through
 * activeUiPanels. Each time Lobby starts it takes and runs the single callback held in aPrevStack,
 * which chains the startup popups (banner, attendance, daily mission, rank info) one Lobby visit
 * at a time. It also drives the 3D ranking board, reorders rank panels, plays the grade-up
 * sequence with its gold rewards and server sync, and routes the Escape key for each state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ArabicSupport;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Initialize reads lobbyGradeActor, rankSlider and rankPannal, and scene objects named 3dPanels,
/// Panels, 3DButtons and 3dUI_ButtonRankingRoot, without null checks, so they must all exist before
/// Awake.
/// </summary>
public class LobbyManager : MonoBehaviour
{
	public enum GameType
	{
		timeAttack,
		Infinity
	}

	/// <summary>
	/// Each member has a coroutine method in this class with exactly the same spelling, because
	/// FSMMain starts the current state with StartCoroutine(currentState.ToString()). Renaming a
	/// member without renaming its coroutine, or the other way round, stops that state from
	/// running.
	/// </summary>
	public enum UiState
	{
		Lobby,
		Ranking,
		Option,
		MoreGame,
		PlayerInfo,
		GameStart,
		popUp,
		Grade,
		shop,
		downBundle,
		selectNetwork,
		download,
		PreGradeAction,
		Quit,
		AlamPopup,
		Purchase,
		PurchaseComp,
		gradeSingle,
		evaluate,
		evaluateReward,
		commercialReward,
		mailBox,
		nameChange,
		moreGameView,
		switchPlatform,
        EvaluateV2,
        EvaluateV2Close,
        EvaluateV2JumpToAs,
		WaitingLoad,
		moreGameViewB,
		preLobby,
		mission,
		attendance,
		trialChareacter,
		GDPRpopup,
		JumpArenaBanner,
	}

	/// <summary>
	/// Keys into uiPanelControlls for the SetPanelSwitcher and SetPanelClose path. This is a
	/// separate enum from LobbyPanel.PanalType, which SelectPannal and StateChanger use.
	/// </summary>
	public enum PanalType
	{
		PopUp_temp,
		PopUpPlayerInfo,
		UpperBar,
		Difficulty,
		Shop,
		Option,
		PopUp_DownBundle,
		PopUp_SelectNetwork,
		PopUp_DownLoad,
		RankInfo,
		PopUp_Char_Purchase,
		PopUp_PurchaseComp,
		PopUp_PurchaseNoChar,
		PopUp_PurchaseNoGold,
		PopUp_Shop_Purchase,
		PopUp_Quit,
		PopUp_PurchaseLobby,
		PlayerInfoLobby,
		Popup_evaluate,
		Popup_evaluateReward,
		moreGame,
		commercialReward,
		mailBox,
		buttons,
		PopUp_Wanning,
		nameChange,
		moreGameView,
		PopUpCommingSoon,
		blind,
		switchPlatform,
		Popup_NameChangeWanning,
		PopUp_RewardWanning,
        Popup_EvaluateV2,
        Popup_EvaluateV2Close,
        Popup_EvaluateV2JumpToAs,
		moreGameViewB,

		Account,
		AccountPopup,

		// In App Purchase Public
		Popup_PurchaseWanning,
		Popup_CashPurchaseWanning,

		// In App Purchase Restore
		Popup_PopUpRestoreFail,
		PopUp_PopUpRestoreComp,

		WaitingLoadData,
		Popup_PurchaseFail,
		Popup_PurchaseCancle,
		Popup_Mission,
		Popup_Attendance,
		Popup_AttendanceWarning,
		Popup_Trial_Character,
		Popup_GDPR,

		Popup_JumpArenaBanner,
	}

	/// <summary>
	/// Controls how RemovePopup trims activeUiPanels. All and DoNRemoveAll both close every open
	/// panel, and DoNRemoveAll also stops SetPanelClose from calling OnMoreGameCancel for
	/// moreGameViewB. Count closes the given number of panels from the top, and None closes
	/// nothing.
	/// </summary>
	public enum RemoveType
	{
		All,
		None,
		Count,
		DoNRemoveAll,
	}

	/// <summary>
	/// Holds at most one callback, to run the next time the Lobby state starts. Lobby clears it
	/// before invoking it, so the callback can queue the next step with SetAutoStateFlow.
	/// </summary>
	public class PrevStack
	{
		public delegate void AutoStateDelegate();

		public bool aIsAutoStateflow { get ; private set ; }
		public AutoStateDelegate aAutoStateDelegate { get; private set; }

		public PrevStack()
		{
			Clear();
		}

		public void Clear()
		{
			aIsAutoStateflow = false;
			aAutoStateDelegate = null;
		}

		public void SetAutoStateFlow(AutoStateDelegate pAutoPopupDelegate)
		{
			aIsAutoStateflow = true;
			aAutoStateDelegate = pAutoPopupDelegate;
		}
	}
	/// <summary>
	/// Created in Initialize, so it is null until Awake has run.
	/// </summary>
	public PrevStack aPrevStack { get; private set; }
	/// <summary>
	/// Seconds the Lobby coroutine waits after entry. Start sets 0.05 for the first Lobby run, and
	/// Lobby then sets it to 0, so later entries don't wait.
	/// </summary>
	public float aLobbyWaitTime { get; private set; }
	
	public UiContents uicontents;
	public SwipeReceiver swipeReceiver;

	/// <summary>
	/// Nothing in this class adds entries. Indexing it with a PanalType that has no entry throws
	/// KeyNotFoundException in SetPanelSwitcher, SetPanelClose, PlayPanelSound and the nameChange
	/// case of CheckInput.
	/// </summary>
	public Dictionary<PanalType, UIPanelControll> uiPanelControlls = new Dictionary<PanalType, UIPanelControll>();
	/// <summary>
	/// Open UIPanelControll panels in the order they were opened. The last element is the top
	/// panel, which RemovePopup(Count) closes first.
	/// </summary>
	public List<UIPanelControll> activeUiPanels;
	
	public MoreGameCtr moreGameCtr;
	
	/// <summary>
	/// The more-game button that opened the current view. It is passed back to lobbyControl on
	/// cancel and on link or video clicks.
	/// </summary>
	public LobbyControl.MoreGameButton currentMoreBtn;
	
	public LobbyControl lobbyControl;
	public LobbySound lobbySound;

	public GameObject rankInfoPanel;
	public GameObject mailBoxPanal;
	public GameObject LanguagePanal;
	public GameObject moreGamePanel;

	public LobbyButtons rankingInfoButton;
	/// <summary>
	/// Read by FSMMain to pick the coroutine to run. Change it through SetState so that _isNewState
	/// and the In/Out notifications stay in step; StateChanger writes it directly only when leaving
	/// Ranking.
	/// </summary>
	public LobbyManager.UiState currentState = LobbyManager.UiState.Lobby;

	/// <summary>
	/// Static, so the count carries across lobby loads within one run. MoregameActivator acts on
	/// every second increment.
	/// </summary>
	public static int lobbyViewCount;

	public LobbyGradeActor lobbyGradeActor;
	public LobbyGradeActor PrelobbyGradeActor;

	public List<LobbyPanel> uiPanels = new List<LobbyPanel>();
	public List<LobbyActor> actors = new List<LobbyActor>();
	public List<LobbyButtons> Buttons = new List<LobbyButtons>();
	public List<Text> buttonText = new List<Text>();

	public List<RankPanel> rankPanelList = new List<RankPanel>();
	/// <summary>
	/// Number of 3D rank panels that Initialize creates. actors[1].rankSlot must have at least this
	/// many slots.
	/// </summary>
	public int rankListCount = 10;

	public List<GameObject> rankPanelBackList = new List<GameObject>();

	public List<GameObject> player = new List<GameObject>();
	public List<GameObject> uiVfx = new List<GameObject>();

	public RankSlider rankSlider;
	public RankInfo rankInfo;
	public GameObject rankPannal;

	public int currentCharacterID;

	/// <summary>
	/// SetState sets it and FSMMain clears it before starting each state coroutine. The state loops
	/// exit once they see it true.
	/// </summary>
	public bool _isNewState = false;
	/// <summary>
	/// Seconds that DelayCounter waits before resetting it to 0. Ranking sets 11 before starting a
	/// counter, and PreGradeAction sets 100 and clears it again at the end.
	/// </summary>
	public float delayTime;
	bool onStateActor = false;

	/// <summary>
	/// Normalized time, from 0 to 1, of the SlideAction clip. Ranking scrubs the animator of
	/// actors[1] to this value every frame.
	/// </summary>
	public float sliderValue;

	public List<LobbyRankRewardPanel> rankRewardPanelList = new List<LobbyRankRewardPanel>();
	public List<LobbyMailPanel> mailList = new List<LobbyMailPanel>();
	public List<LobbyMoreGamePanel> moreGameList = new List<LobbyMoreGamePanel>();

	/// <summary>
	/// VFX objects with a pending RemoveVfx timer started by VfxCaster. It lets VfxCaster restart
	/// an existing timer instead of adding a second one.
	/// </summary>
	public List<GameObject> activatedVfxs = new List<GameObject>();

	/// <summary>
	/// Stops a second PlateRotator from starting when Lobby is re-entered while one is still
	/// running.
	/// </summary>
	bool isPlateRotatorRunning;
	public bool isDrag;

	/// <summary>
	/// Seconds between reward steps in PreGradeAction. ChkInput sets it to 0.3 after each grade
	/// sequence, and StopGradeAction sets it to 0 to skip the waits.
	/// </summary>
	public float gradeInfoDelay = 10f;
	public ScrollRect gradeRect;
	/// <summary>
	/// Multiplier on Time.deltaTime for the scroll lerp in PreGradeAction. At 10 the lerp takes
	/// about 0.1 s; at 10000 it finishes in one frame.
	/// </summary>
	public int gradeAutoTargetSpeed = 10;

	/// <summary>
	/// Set once the more-game list has been built. This keeps InstSubPannals(moreGameView) to a
	/// single run, so moreGameList indexes stay equal to gameTabs indexes.
	/// </summary>
	bool initailizedMoreGame = false;

	public bool isOnEvent;

	public bool isOnRankAction;

	/// <summary>
	/// Stack of LobbyPanel objects opened through StateChanger. removeActivePanal closes panels
	/// from the end of the list.
	/// </summary>
	public List<LobbyPanel> activatedPannal = new List<LobbyPanel>();

	/// <summary>
	/// PlayerPrefs key for the persisted seed that MoregameActivator alternates on.
	/// </summary>
	readonly string cMoreGameSeedPrefKey = "LobbyViewCount";

	/// <summary>
	/// Pending airplane-mode value. The StateChanger toggle writes only this field, and the Option
	/// state saves it when it ends.
	/// </summary>
	bool airplaneMode = false;

	public GameObject moreGameShade;

	public bool gradeAction;

	public GameObject buttonUpgrade;
	public GameObject buttonReturn;

	public Image buttonArrowR;
	public Image buttonArrowL;

	public CanvasScaler mainCanvas;

	public GameObject achievementPopUP;
	public GameObject achievementPopUPOffline;

	public GameObject achieveButtonGoogle;
	public GameObject achieveButtonApple;

	public GameObject vScrollTarget;

	public GameObject vGDPRButton;

	/// <summary>
	/// Set by ChkReloadAttendance so that the next ChkAttendance opens the attendance popup even
	/// when no reward is due. ChkAttendance clears it.
	/// </summary>
	public bool aIsReloadAttendance;
	public bool aIsCheckedDailyMission;
	public bool aIsDailyMissionSFXMute;

	public CheckCoolingOff vCoolingOff = null;

	void Awake()
	{
		if (lobbyControl == null) {
			Debug.LogError("lobbyControl is empty - " + this);
		}
		if (lobbySound == null) {
			Debug.LogError("lobbySound is empty - " + this);
		}
		
		// RankInfo must be on the same GameObject. Every grade and table index read in this class
		// comes from it.
		rankInfo = gameObject.GetComponent<RankInfo>();
		
		// Must run before the InstSubPannals calls, because SelectPannal searches uiPanels and
		// Initialize is what fills it.
		Initialize();
		InstSubPannals(LobbyPanel.PanalType.RankInfo);
		InstSubPannals(LobbyPanel.PanalType.mailBox);
		InstSubPannals(LobbyPanel.PanalType.Option);
	}

	void OnEnable()
	{
		PopUpManager popUpManager = PopUpManager.main;
		// Removed again in OnDisable, so the quit delegate does not keep pointing at a disabled
		// lobby.
		popUpManager.aOnQuitDelegate += _OnQuitInput;
	}

	void OnDisable()
	{
		if(PopUpManager.main != null) {
			PopUpManager popUpManager = PopUpManager.main;
			popUpManager.aOnQuitDelegate -= _OnQuitInput;
		}
	}

	void Start()
	{
		aLobbyWaitTime = 0.05f;

		GameManager.main.SetIsTrialCharacter(false);

		GameManager.main.SetIsForceExit(false);

		GameMissionSimulator.get.aSkipMission = false;

		// FSMMain starts the Lobby coroutine immediately, and that coroutine runs up to its first
		// wait before Start continues. The code below therefore runs while the first Lobby run is
		// waiting.
		StartCoroutine("FSMMain");

		ChkButtonState();
		LoadOptionData();

		// Highlights the rank panel whose slotAddress equals the previous table index. Slots are
		// 0-based, so aPreTableIdx 3 lights the fourth panel.
		for (int i = 0; i < rankListCount; i++) {
			if (rankPanelList[i].slotAddress == rankInfo.aPreTableIdx ) {
				rankPanelList[i].SetPannalColor(true);
			}
			else {
				rankPanelList[i].SetPannalColor(false);
			}
		}

		// Hides every UI panel collected by Initialize, then reopens only the upper bar and the
		// difficulty panel.
		for (int i = 0; i < uiPanels.Count; i++) {
			uiPanels[i].gameObject.SetActive(false);
		}
		SelectPannal(LobbyPanel.PanalType.UpperBar).gameObject.SetActive(true);
		SelectPannal(LobbyPanel.PanalType.Difficulty).gameObject.SetActive(true);
		LobbyPanel target = SelectPannal(LobbyPanel.PanalType.moreGameView);
		// A value of 1 puts the more-game list scrollbar at its top end.
		target.scrollbar.value = 1;

		uicontents.actor["OptionButtonLogOut"].SetActive(true);
		uicontents.actor["OptionButtonToggleA"].SetActive(false);

		achieveButtonApple.SetActive(false);
		achieveButtonGoogle.SetActive(true);
		achievementPopUP.SetActive(false);
		achievementPopUPOffline.SetActive(false);
		// While an account choice is pending, the account screen takes over and the startup popup
		// chain below is not queued.
		if (GameManager.main.vUserData.aAccountChoice) {
			LobbyClassBridge.lobbyControl.ActiveAccountInfo();
		} else {
			// currentState is already Lobby here, so this only sets _isNewState. The first Lobby
			// run then ends, FSMMain starts Lobby again, and that second run picks up the callback
			// queued on the next line.
			SetState(LobbyManager.UiState.Lobby);

			// Starts the startup chain ChkJumpArenaBanner, ChkAttendance, ChkDailyMission,
			// ChkMyRankInfo. A step that opens a popup queues the next step for the following
			// Lobby entry; a step with nothing to show calls the next one directly.
			aPrevStack.SetAutoStateFlow(ChkJumpArenaBanner);

			RectTransform target_rect_transform = vScrollTarget.GetComponent<RectTransform>();
			if (target_rect_transform != null) {
				if(GameManager.main.vSelleDor.IsGDPRCountry() == true) {
					vGDPRButton.SetActive(true);
				}
				else {
					vGDPRButton.SetActive(false);
				}
				// The ScrollRect sits on the scroll target's parent. Setting the value to 1 and
				// calling StopMovement resets the vertical list to its top with no leftover
				// inertia.
				ScrollRect target_scrollrect = target_rect_transform.parent.GetComponent<ScrollRect>();
				if (target_scrollrect != null) {
					target_scrollrect.verticalScrollbar.value = 1;
					target_scrollrect.StopMovement();
				}
			}
		}
	}

	void Update()
	{
		// Runs before this frame's coroutines resume, so Escape is handled here before the state
		// coroutines see the same key press.
		CheckInput();
	}
	void LateUpdate()
	{
		// Rank panel visibility depends on the position of the board animation's bone, so it is
		// checked after animations have updated.
		if (currentState == LobbyManager.UiState.Ranking) {
			_UpdateRankPanelPos();
		}
	}

	/// <summary>
	/// A real change notifies lobbyControl with Out for the old state, then In for the new one.
	/// Setting the same state is ignored, except for Lobby, which restarts the Lobby coroutine
	/// without In/Out notifications; queued aPrevStack callbacks get a fresh Lobby entry this way.
	/// </summary>
	public void SetState(UiState newState)
	{
		if (currentState != newState) {
			LobbyClassBridge.lobbyControl.ChkLobbyStateInOut(currentState, LobbyClassBridge.StateInOut.Out);
			_isNewState = true;
			currentState = newState;
			LobbyClassBridge.lobbyControl.ChkLobbyStateInOut(currentState, LobbyClassBridge.StateInOut.In);
		} else if(newState == UiState.Lobby) {
			_isNewState = true;
			currentState = newState;
		}
	}
	/// <summary>
	/// Runs one state coroutine at a time and waits for it to finish. _isNewState is cleared before
	/// each start, so only SetState calls made while a state is running can end it.
	/// </summary>
	IEnumerator FSMMain()
	{
		while(Application.isPlaying) {
			_isNewState = false;
			yield return StartCoroutine(currentState.ToString());
		}
	}

	/// <summary>
	/// Idles until SetState picks another state.
	/// </summary>
	IEnumerator preLobby() {
		do {
			yield return 0;
			
			if (_isNewState) {
				break;
			}
		} while (_isNewState == false);
	}

	IEnumerator Lobby()
	{
		// The end-of-ranking check runs only when no rank action is running and no queued callback
		// is about to take over. It must come before the callback is consumed further down.
		if (isOnRankAction == false && aPrevStack.aIsAutoStateflow == false) {
			LobbyClassBridge.lobbyControl.ChkEndofRankingAction();
		}
		// PlateRotator stops itself once the state leaves Lobby, so re-entering Lobby starts a new
		// one unless the previous one is still running.
		if (isPlateRotatorRunning == false) {
			StartCoroutine("PlateRotator");
		}
		StartCoroutine("DelayCounter");
		SelectPannal(LobbyPanel.PanalType.buttons).gameObject.SetActive(true);
		SelectPannal(LobbyPanel.PanalType.PlayerInfoLobby).gameObject.SetActive(true);

		// The mail button is shown only when there is at least one mail.
		LobbyButtonSprite mailButton = SelectButton(LobbyPanel.PanalType.buttons, LobbyButtonSprite.buttonType.mailBox);
		if (LobbyClassBridge.lobbyControl.GetCountOfMailList() > 0) {
			mailButton.gameObject.SetActive(true);
		} else {
			mailButton.gameObject.SetActive(false);
		}

		// The callback is copied and cleared before it runs, because it may call SetAutoStateFlow
		// to queue the next step. Clearing after the call would erase that new step.
		if (aPrevStack.aIsAutoStateflow) {
			PrevStack.AutoStateDelegate pAutoPopupDelegate = aPrevStack.aAutoStateDelegate;
			aPrevStack.Clear();
			pAutoPopupDelegate();
		} else {
			aPrevStack.Clear();
		}

		lobbyControl.UpdateSelectedCharacter();
		yield return new WaitForSeconds(aLobbyWaitTime);
		aLobbyWaitTime = 0.0f;
		do {
			yield return 0;
			
			// Escape closes the top LobbyPanel opened through StateChanger. In the same frame,
			// CheckInput separately handles the UIPanelControll panels and the quit popup.
			if (Input.GetKeyDown (KeyCode.Escape)) {
				if (activatedPannal.Count > 0) {
					removeActivePanal(1);
				}
			}
			
			if (_isNewState) {
				break;
			}
		} while (_isNewState == false);

		// Leaving Lobby hides its buttons and player info. PlateRotator ends on its next frame
		// because currentState is no longer Lobby.
		SelectPannal(LobbyPanel.PanalType.buttons).gameObject.SetActive(false);
		SelectPannal(LobbyPanel.PanalType.PlayerInfoLobby).gameObject.SetActive(false);
		isPlateRotatorRunning = false;
	}

	/// <summary>
	/// Plays the grade change from aPreGrade to aCurrentGrade one row at a time and grants each
	/// row's gold locally. It then records the grade and the summed reward with the server.
	/// </summary>
	IEnumerator PreGradeAction()
	{
		gradeAction = true;
		// ChkInput runs alongside this coroutine and lets Escape skip the waits. It also restores
		// the normal timing once this state ends.
		StartCoroutine("ChkInput");
		delayTime = 100f;
		gradeRect.movementType = ScrollRect.MovementType.Clamped;
		int checkCount = 0;
		LobbyPanel target = SelectPannal(LobbyPanel.PanalType.RankInfo);

		target.scrollbar.size = 0.1924854f;
		target.gameObject.SetActive(true);
		target.scrollbar.interactable = false;
		
		// Rows from index aPreGrade - 1 upward start in the completed look. Row i shows grade i +
		// 1, so aPreGrade 10 marks row 9 onward, which is grade 10 and up.
		for (int i = 0; i < target.instantPannals.Count; i++) {
			if (i >= rankInfo.aPreGrade - 1) {
				target.instantPannals[i].anim.SetBool("IsCompRank", true);
			} else {
				target.instantPannals[i].anim.SetBool("IsCompRank", false);
			}
		}

		// Scrolls so that the list starts four rows above the previous grade: addres = aPreGrade -
		// 4, floored at 0 and set to 25 near the end of the list. Each row moves the bar 0.04 down
		// from 1, so aPreGrade 10 gives addres 6 and a value of 1 - 0.24 = 0.76.
		int addres = rankInfo.aPreGrade - 4;
		if (addres < 0) {
			addres = 0;
		} else if (addres > GameConfig.get.aGameRankingGradeCount - 5) {
			addres = 25;
		}

		target.scrollbar.value = 0;
		float lScrollValue = 1f;
		float lScrollOffset = 0.040f * (float) addres;
		lScrollValue -= lScrollOffset;
		target.scrollbar.value = lScrollValue;
		
		// Keeps the value inside the scrollbar's 0 to 1 range.
		if(target.scrollbar.value > 1f) {
			target.scrollbar.value = 1f;
		}
		if(target.scrollbar.value < 0f) {
			target.scrollbar.value = 0f;
		}

		int lSumReward = 0;
		Debug.Log(rankInfo.aCurrentGrade);

		float currentScrollValue = lScrollValue;
		// Counts down from the last row to aCurrentGrade but acts only below aPreGrade. With
		// aPreGrade 10 and aCurrentGrade 7 it processes i = 9, 8, 7: rows 8, 7 and 6 animate, and
		// the specs for grades 9, 8 and 7 pay out.
		for (int i = target.instantPannals.Count; i >= rankInfo.aCurrentGrade; i--) {
			if (i < rankInfo.aPreGrade) {
				
				checkCount++;
				// gradeInfoDelay is read again at every step, so StopGradeAction setting it to 0
				// speeds up the rest of the sequence at once.
				yield return new WaitForSeconds(gradeInfoDelay);
				// Target for the periodic scroll: 0.2 above the current position, clamped to 0..1
				// below.
				float transpos = currentScrollValue + 0.2f;
				
				target.scrollbar.value = currentScrollValue;
				target.instantPannals[i - 1].anim.SetTrigger("Action");
				
				if(transpos > 1f) {
					transpos = 1f;
				}
				if(transpos < 0f) {
					transpos = 0f;
				}
				
				LobbyClassBridge.lobbySound.PlayOnListlobbySuccess();

				// The gold is added locally right away and also summed into lSumReward for the
				// server record sent after the loop.
				JumpAccountGradeSpec lAccountGradeSpec = JumpAccountGradeSpecTable.get.FindSpec(i);
				lSumReward += lAccountGradeSpec.aRandUpGold;
				GameManager.main.vUserData.ChangeGold(GameNetworkProtocol.GoldChangeType.GradeUpReward, lAccountGradeSpec.aRandUpGold);
				lobbyControl.vUserCoinLabel.text = GameManager.main.vUserData.aGold.ToString();

				float lLerpTimer = 0f;

				// After every fifth rewarded step the list scrolls to transpos. lLerpTimer reaches
				// 1 after about 1/gradeAutoTargetSpeed seconds, and currentScrollValue moves to
				// transpos so the following steps start from there.
				if (checkCount > 4) {
					do {
						lLerpTimer += Time.deltaTime * gradeAutoTargetSpeed;
						if(lLerpTimer > 1f) {
							lLerpTimer = 1f;
						}
						target.scrollbar.value = Mathf.Lerp(currentScrollValue, transpos, lLerpTimer);
						currentScrollValue = transpos;
						yield return null;
					} while (lLerpTimer < 1f);
					checkCount = 0;
				}
			}
		}
		// Reports the final grade and the summed reward. On success the server's GOLD replaces the
		// local total by applying the difference: local 500 and server 520 give ChangeGold(+20).
		// On error the gold granted in the loop stays as it is.
		GameManager.main.vHttpNetwork.Request_RecordGrade(
			rankInfo.aCurrentGrade, 
			lSumReward,
			System.DateTime.Now,
			(string pError, object pUserInfo) => {
				if(string.IsNullOrEmpty(pError)) {
					Dictionary<string, object> lUserInfo = (Dictionary<string, object>)pUserInfo;
					int lCurGold = int.Parse(lUserInfo["GOLD"].ToString());
					GameManager.main.vUserData.ChangeGold(GameNetworkProtocol.GoldChangeType.GradeUpReward, lCurGold - GameManager.main.vUserData.aGold);
					lobbyControl.vUserCoinLabel.text = GameManager.main.vUserData.aGold.ToString();
				}
			});
		// From here the list can be scrolled by the user, and timing stays instant until ChkInput
		// restores 0.3 s and speed 10 when this state ends.
		target.scrollbar.interactable = true;
		delayTime = 0f;
		gradeInfoDelay = 0f;

		gradeAutoTargetSpeed = 10000;
		
		do {
			yield return 0;
			
			// Escape closes one StateChanger panel and moves to Grade once none are left open.
			if (Input.GetKeyDown (KeyCode.Escape)) {
				removeActivePanal(1);
				if (activatedPannal.Count == 0) {
					SetState(LobbyManager.UiState.Grade);
				}
			}
			
			if (_isNewState) {
				break;
			}
		} while (_isNewState == false);
	}

	IEnumerator Grade()
	{
		actors[1].hidePannal.SetActive(true);
		StartCoroutine("DelayCounter");
		// The grade actor plays its animation and sound until another state is set. On exit it
		// fires effect 13 at meshSlot[5] of the previous grade actor and clears isOnRankAction.
		lobbyGradeActor.gameObject.SetActive(true);
		lobbyGradeActor.GradeAction();
		LobbyClassBridge.lobbySound.PlayOnListlobbyvSfxLevel();
		do {
			yield return 0;
			
			if (_isNewState) {
				break;
			}
		} while (_isNewState == false);
		
		// isOff is false, so VfxCaster starts no removal timer for this effect.
		StartCoroutine(LobbyClassBridge.lobbyManager.VfxCaster(13, PrelobbyGradeActor.meshSlot[5].gameObject, Vector3.zero, 1.0f, false, false));
		isOnRankAction = false;
	}

	public IEnumerator RankingEvent(int newRank)
	{
		do {
			yield return 0;
			
			if (_isNewState) {
				break;
			}
		} while (_isNewState == false);		
	}

	IEnumerator Ranking()
	{
		rankInfo.RefreshPlayerPanel();
		// While the selected character is locked, its purchase popup is hidden during the ranking
		// view and shown again at the end.
		bool lIsLocked = (GameManager.main.vUserData.CheckIsCharacterUnlocked(LobbyClassBridge.lobbyControl.aSelectedCharacterSpec) == false);
		Debug.Log("Enter");
		if (lIsLocked) {
			SelectPannal(LobbyPanel.PanalType.PopUp_PurchaseLobby).gameObject.SetActive(false);
		}
		for (int i = 0; i < rankPanelList.Count; i++) {
			rankPanelList[i].gameObject.SetActive(true);
		}
		// Buttons[8] is the ranking toggle. Its IsOn flag mirrors this state, and pressing it
		// again, as Escape does below, leaves ranking.
		Buttons[8].buttonAnim.SetBool("IsOn", true);
		// This 11 is used twice: by DelayCounter, and scaled by 0.1 for the 1.1 s wait before the
		// slider appears.
		delayTime = 11;
		SelectPannal(LobbyPanel.PanalType.Difficulty).gameObject.SetActive(false);
		ActorAction(1, 1, false);

		StartCoroutine("DelayCounter");

		yield return new WaitForSeconds(delayTime * 0.1f);
		rankSlider.gameObject.SetActive(true);
		do {
			yield return 0;

			// With speed 0 the animator holds still, and Play at normalized time sliderValue
			// scrubs SlideAction, so the slider alone positions the board.
			actors[1].actorAnim.speed = 0;
			actors[1].actorAnim.Play("SlideAction", 0 , sliderValue);

			if (Input.GetKeyDown (KeyCode.Escape)) {
				Buttons[8].ButtonAction();
			}
			
			if (_isNewState) {
				break;
			}
		} while (_isNewState == false);
		Buttons[8].buttonAnim.SetBool("IsOn", false);
		rankSlider.gameObject.SetActive(false);
		
		// Restores normal playback before the closing animation is triggered.
		actors[1].actorAnim.speed = 1;

		ActorAction(1, -1, false);

		// The rank meshes are shown again 0.1 s into the close, and the board panels are hidden
		// 0.8 s after that.
		yield return new WaitForSeconds(0.1f);
		
		for (int i = 0; i < rankPanelList.Count; i++) {
			rankPanelList[i].renderMesh.SetActive(true);
		}
		
		yield return new WaitForSeconds(0.8f);
		actors[1].hidePannal.SetActive(false);
		SelectPannal(LobbyPanel.PanalType.Difficulty).gameObject.SetActive(true);
		for (int i = 0; i < rankPanelList.Count; i++) {
			rankPanelList[i].gameObject.SetActive(false);
		}

		if (lIsLocked) {
			SelectPannal(LobbyPanel.PanalType.PopUp_PurchaseLobby).gameObject.SetActive(true);
		}

		// When the ranking view was opened during a grade action, the end-of-ranking check runs
		// once here.
		if (gradeAction) {
			LobbyClassBridge.lobbyControl.ChkEndofRankingAction();
			gradeAction = false;
		}
	}

	IEnumerator GameStart()
	{
		// The key is the UpperBar and Root enum names joined together, which is how uicontents
		// names its entries.
		uicontents.actor[LobbyPanel.PanalType.UpperBar.ToString() + ContentCollector.ContentMainIndex.Root.ToString()].SetActive(false);
		yield return new WaitForSeconds(0.3f);

		ActorAction(0, 1, false);
		// Ends without waiting for _isNewState, so FSMMain restarts this coroutine every 0.3 s for
		// as long as the state stays GameStart.
		yield break;
	}

	IEnumerator MoreGame()
	{
		do {
			// The Escape check comes before the yield, so a key press is handled even in the
			// state's first frame.
			if (Input.GetKeyDown (KeyCode.Escape)) {
				removeActivePanal(activeUiPanels.Count);
				SetState(LobbyManager.UiState.Lobby);
			}

			yield return 0;
			
			if (_isNewState) {
				break;
			}
		} while (_isNewState == false);
	}

	IEnumerator PlayerInfo()
	{
		StartCoroutine("DelayCounter");
		do {yield return 0;
			
			if (_isNewState) {
				break;
			}
		} while (_isNewState == false);
	}

	IEnumerator popUp()
	{
		StartCoroutine("DelayCounter");
		// Hides the difficulty panel while a popup is up and restores it when the state ends.
		SelectPannal(LobbyPanel.PanalType.Difficulty).gameObject.SetActive(false);
		do {
			yield return 0;
			
			if (_isNewState) {
				break;
			}
		} while (_isNewState == false);
		SelectPannal(LobbyPanel.PanalType.Difficulty).gameObject.SetActive(true);
	}

	IEnumerator shop()
	{
		LobbyPanel target = SelectPannal(LobbyPanel.PanalType.Shop);
		
		do {
			yield return 0;
			// Each frame rebuilds the shop buttons from ChkShopTimer. Unavailable buttons show a
			// countdown: button 0 uses the rewarded-video timer, and every other button uses the
			// offer-wall timer.
			for (int i = 0; i < target.buttons.Count; i++) {
				
				LobbyButtonSprite targetButton = target.buttons[i];
				
				targetButton.isActive = LobbyClassBridge.lobbyControl.ChkShopTimer(targetButton.id);
				
				if (targetButton.isActive == false) {
					targetButton.SpriteSwarp(0);
					targetButton.stateA.SetActive(false);
					targetButton.stateB.SetActive(true);
					if ( i == 0 ) {
						target.buttons[i].timeCounter.text = LobbyClassBridge.lobbyControl.GetRewardedVideoRemainingTimeString();
					} else {
						target.buttons[i].timeCounter.text = LobbyClassBridge.lobbyControl.GetOfferWallRemainingTimeString();
					}
				} else {
					targetButton.SpriteSwarp(1);
					targetButton.stateA.SetActive(true);
					targetButton.stateB.SetActive(false);
				}
			}
			
			// Escape closes one StateChanger panel and returns to Lobby once none are left open.
			if (Input.GetKeyDown (KeyCode.Escape)) {
				removeActivePanal(1);
				if (activatedPannal.Count == 0) {
					SetState(LobbyManager.UiState.Lobby);
				}
			}
			
			if (_isNewState) {
				break;
			}
		} while (_isNewState == false);
	}


	IEnumerator Option()
	{
		ChkAccountState();
		// The airplane value is copied on entry. Toggles change only this copy, and it is saved
		// 0.1 s after the state ends.
		airplaneMode = GameManager.main.aIsAirplaneModeOn;
		LobbyClassBridge.lobbyControl.LoadOptionData();
		do {
			if (Input.GetKeyDown (KeyCode.Escape)) {
				// Closes the UIPanelControll option panel, together with every other open one,
				// before returning to Lobby.
				SetPanelClose(LobbyManager.PanalType.Option, RemoveType.All, 0);
				SetState(LobbyManager.UiState.Lobby);
			}
			
			yield return 0;
			
			if (_isNewState) {
				break;
			}
		} while (_isNewState == false);
		yield return new WaitForSeconds(0.1f);
		LobbyClassBridge.lobbyControl.SetOptionData("AirPlane", airplaneMode, 0f, 0);
	}
	IEnumerator downBundle()
	{
		do {
			yield return 0;
			
			if (_isNewState) {
				break;
			}
		} while (_isNewState == false);
		yield return new WaitForSeconds(0.1f);
	}
	IEnumerator selectNetwork()
	{
		do {
			yield return 0;
			
			if (_isNewState) {
				break;
			}
		} while (_isNewState == false);
		yield return new WaitForSeconds(0.1f);
	}
	IEnumerator download()
	{
		do {
			yield return 0;
			
			if (_isNewState) {
				break;
			}
		} while (_isNewState == false);
		yield return new WaitForSeconds(0.1f);
	}
	IEnumerator Quit()
	{
		SelectPannal(LobbyPanel.PanalType.PopUp_Quit).gameObject.SetActive(true);
		do {
			yield return 0;
			
			// Escape returns to Lobby and closes every StateChanger panel.
			if (Input.GetKeyDown (KeyCode.Escape)) {
				SetState(LobbyManager.UiState.Lobby);
				removeActivePanal(activatedPannal.Count);
			}
			
			if (_isNewState) {
				break;
			}
		} while (_isNewState == false);
		yield return new WaitForSeconds(0.1f);
	}

	IEnumerator AlamPopup()
	{
		do {
			yield return 0;
			
			if (_isNewState) {
				break;
			}
		} while (_isNewState == false);
		yield return new WaitForSeconds(0.1f);
	}

	IEnumerator Purchase()
	{
		// Hides the root of the lobby purchase popup while this state runs and shows it again when
		// the state ends.
		uicontents.actor[LobbyPanel.PanalType.PopUp_PurchaseLobby.ToString() + ContentCollector.ContentMainIndex.Root.ToString()].SetActive(false);
		do {
			yield return 0;
			
			if (Input.GetKeyDown (KeyCode.Escape)) {
				removeActivePanal(1);
				if (activatedPannal.Count == 0) {
					SetState(LobbyManager.UiState.Lobby);
				}
			}
			
			if (_isNewState) {
				break;
			}
		} while (_isNewState == false);
		uicontents.actor[LobbyPanel.PanalType.PopUp_PurchaseLobby.ToString() + ContentCollector.ContentMainIndex.Root.ToString()].SetActive(true);
	}
	IEnumerator PurchaseComp()
	{
		do {
			yield return 0;
			
			if (_isNewState) {
				break;
			}
		} while (_isNewState == false);
		yield return new WaitForSeconds(0.1f);
	}
	IEnumerator gradeSingle()
	{
		LobbyPanel target = SelectPannal(LobbyPanel.PanalType.RankInfo);
		target.scrollbar.size = 1;
		
		
		for (int i = 0; i < target.instantPannals.Count; i++) {
			if (i >= rankInfo.aPreGrade - 1) {
				target.instantPannals[i].anim.SetBool("IsCompRank", true);
			} else {
				target.instantPannals[i].anim.SetBool("IsCompRank", false);
			}
		}
		
		// Shows aCurrentGrade with three rows above it: value = 1 - 0.04 × (aCurrentGrade - 4),
		// clamped to 0..1. Grade 12 gives 0.68; grade 2 gives 1.08, which is clamped to 1.
		int addres = rankInfo.aCurrentGrade - 4;
		
		target.scrollbar.size = 0.1924854f;
		target.scrollbar.value = 1;
		target.scrollbar.value = 1 - (0.040f) * addres;
		if(target.scrollbar.value > 1f) {
			target.scrollbar.value = 1f;
		}
		if(target.scrollbar.value < 0f) {
			target.scrollbar.value = 0f;
		}
		
		do {
			yield return 0;
			
			if (_isNewState) {
				break;
			}
		} while (_isNewState == false);
	}

	IEnumerator evaluate()
	{
		do {
			yield return 0;
			
			if (Input.GetKeyDown (KeyCode.Escape)) {
				removeActivePanal(1);
				if (activatedPannal.Count == 0) {
					SetState(LobbyManager.UiState.Lobby);
				}
			}
			
			if (_isNewState) {
				break;
			}
		} while (_isNewState == false);
		yield return new WaitForSeconds(0.1f);

	}
	IEnumerator evaluateReward()
	{
		// Closes the rating popup on entry. Escape later closes two panels before returning to
		// Lobby.
		removeActivePanal(1);
		yield return new WaitForSeconds(0.1f);
		do {
			yield return 0;
			
			if (Input.GetKeyDown (KeyCode.Escape)) {
				removeActivePanal(2);
				if (activatedPannal.Count == 0) {
					SetState(LobbyManager.UiState.Lobby);
				}
			}
			
			if (_isNewState) {
				break;
			}
		} while (_isNewState == false);
		yield return new WaitForSeconds(0.1f);
	}

	IEnumerator commercialReward()
	{
		do {
			yield return 0;
			
			if (Input.GetKeyDown (KeyCode.Escape)) {
				removeActivePanal(1);
				if (activatedPannal.Count == 0) {
					SetState(LobbyManager.UiState.Lobby);
				}
			}
			
			if (_isNewState) {
				break;
			}
		} while (_isNewState == false);
		yield return new WaitForSeconds(0.1f);
	}

	IEnumerator mailBox()
	{
		LobbyPanel target = SelectPannal(LobbyPanel.PanalType.mailBox);
		// Opens the mail list at its top.
		target.scrollbar.value = 1;
		do {
			yield return 0;
			
			if (Input.GetKeyDown (KeyCode.Escape)) {
				removeActivePanal(1);
				if (activatedPannal.Count == 0) {
					SetState(LobbyManager.UiState.Lobby);
				}
			}
			
			if (_isNewState) {
				break;
			}
		} while (_isNewState == false);
		yield return new WaitForSeconds(0.1f);
	}
	IEnumerator nameChange()
	{
		LobbyPanel target = SelectPannal(LobbyPanel.PanalType.nameChange);
		
		// Fills the field with the current display name and gives it focus.
		target.inputField.text = GameManager.main.vUserData.aDisplayName;
		target.inputField.ActivateInputField();
		
		do {
			yield return 0;
			
			if (_isNewState) {
				break;
			}
		} while (_isNewState == false);
		yield return new WaitForSeconds(0.1f);
	}

	IEnumerator moreGameView()
	{
		moreGameShade.SetActive(false);
		LobbyPanel target = SelectPannal(LobbyPanel.PanalType.moreGameView);
		target.scrollbar.value = 1;
		LobbyClassBridge.lobbyControl.OnMoreGameOpen();
		// The list is built on the first open only; see initailizedMoreGame.
		if (initailizedMoreGame == false) {
			InstSubPannals(LobbyPanel.PanalType.moreGameView);
			initailizedMoreGame = true;
		}
		do {
			yield return 0;
			
			if (Input.GetKeyDown (KeyCode.Escape)) {
				removeActivePanal(1);
				if (activatedPannal.Count == 0) {
					SetState(LobbyManager.UiState.Lobby);
					// With no panels left, Escape also reports the cancel for the button that
					// opened the view.
					LobbyClassBridge.lobbyControl.OnMoreGameCancel(currentMoreBtn);
				}
			}
			
			if (_isNewState) {
				break;
			}
		} while (_isNewState == false);
		yield return new WaitForSeconds(0.1f);
	}

	IEnumerator moreGameViewB()
	{
		if (initailizedMoreGame == false) {
			InstSubPannals(LobbyPanel.PanalType.moreGameView);
			initailizedMoreGame = true;
		}
		LobbyClassBridge.lobbyControl.OnMoreGameOpen();
		do {
			yield return 0;
			if (_isNewState) {
				break;
			}
		} while (_isNewState == false);
		yield return new WaitForSeconds(0.1f);
	}

	IEnumerator switchPlatform()
	{
		do {
			yield return 0;
			
			if (Input.GetKeyDown (KeyCode.Escape)) {
				removeActivePanal(1);
				// Escape here returns to Option rather than to Lobby.
				SetState(LobbyManager.UiState.Option);
			}
			
			if (_isNewState) {
				break;
			}
		} while (_isNewState == false);
		yield return new WaitForSeconds(0.1f);
	}

	IEnumerator EvaluateV2()
	{
		do {
			yield return 0;
			
			if (Input.GetKeyDown (KeyCode.Escape)) {
				removeActivePanal(1);
				if (activatedPannal.Count == 0) {
					// With nothing left open, Escape routes through StateChanger to the
					// close-confirmation popup instead of going straight back to Lobby.
					StateChanger(LobbyButtonSprite.buttonType.EvaluateV2Close, LobbyPanel.PanalType.Popup_EvaluateV2Close, 0, 0);
				}
			}
			
			if (_isNewState) {
				break;
			}
		} while (_isNewState == false);
		yield return new WaitForSeconds(0.1f);
	}

	IEnumerator EvaluateV2Close()
	{
		do {
			yield return 0;
			
			if (Input.GetKeyDown (KeyCode.Escape)) {
				removeActivePanal(1);
				if (activatedPannal.Count == 0) {
					SetState(LobbyManager.UiState.Lobby);
				}
			}
			
			if (_isNewState) {
				break;
			}
		} while (_isNewState == false);
		yield return new WaitForSeconds(0.1f);
	}

	IEnumerator EvaluateV2JumpToAs()
	{
		do {
			yield return 0;
			
			if (Input.GetKeyDown (KeyCode.Escape)) {
				removeActivePanal(1);
				if (activatedPannal.Count == 0) {
					SetState(LobbyManager.UiState.Lobby);
				}
			}
			
			if (_isNewState) {
				break;
			}
		} while (_isNewState == false);

		yield return new WaitForSeconds(0.1f);
	}

	IEnumerator WaitingLoad()
	{
		do {
			yield return 0;
			
			if (_isNewState) {
				break;
			}
		} while (_isNewState == false);
		yield return new WaitForSeconds(0.1f);
	}

	IEnumerator mission()
	{
		do {
			yield return 0;
			
			if (Input.GetKeyDown (KeyCode.Escape)) {
				// Only the panel is closed here. CheckInput runs in Update, before coroutines in
				// the same frame, and has already moved this state (which has no case there) to
				// Lobby.
				SetPanelClose(LobbyManager.PanalType.Popup_Mission, LobbyManager.RemoveType.All, 0);
			}
			
			if (_isNewState) {
				break;
			}
		} while (_isNewState == false);
		yield return new WaitForSeconds(0.1f);
	}

	IEnumerator attendance()
	{
		GameUserData lUserData = GameManager.main.vUserData;

		bool lNewComplete = false;
		// A reward is due. If CheckReloadAttendanceReward also holds, the cycle restarts with the
		// configured number and day count 0. The day count then advances (3 becomes 4), the date
		// is stamped, and that day's gold is granted.
		if(lUserData.CheckAttendanceReward(GameConfig.get.aAttendanceNo) == true) {
			lNewComplete = true;
			if(lUserData.CheckReloadAttendanceReward(GameConfig.get.aAttendanceNo) == true) {
				lUserData.SetAttendanceNo(GameConfig.get.aAttendanceNo);
				lUserData.SetAttendanceDayCount(0);
			}
			lUserData.SetAttendanceDayCount(lUserData.aAttendanceDayCount + 1);
			lUserData.SetAttendanceDate(System.DateTime.Now);

			int lAddGold = DailyRewardTable.get.GetRewardGold(lUserData.aAttendanceNo, lUserData.aAttendanceDayCount);
			lUserData.ChangeGold(GameNetworkProtocol.GoldChangeType.AttendanceReward, lAddGold);
			// The server reply decides the final values. NEW_ATTENDANCE false means the server
			// already holds a record, so its number, day count and date replace the local ones and
			// ChkReloadAttendance is queued for the next Lobby entry. Gold is then set to the
			// server's GOLD by applying the difference.
			GameManager.main.vHttpNetwork.Request_Attendance(lUserData.aAttendanceNo, lUserData.aAttendanceDayCount, lAddGold, System.DateTime.Now,
				(string pError, object pUserInfo) => {
					if(string.IsNullOrEmpty(pError)) {
						Dictionary<string, object> lUserInfo = (Dictionary<string, object>)pUserInfo;
						bool lNewAttendance = bool.Parse(lUserInfo["NEW_ATTENDANCE"].ToString());
						if(lNewAttendance == false) {
							int lNo = int.Parse(lUserInfo["NUMBER"].ToString());
							int lDayCount = int.Parse(lUserInfo["DAY_COUNT"].ToString());
							DateTime lCurDate = DateTime.Parse(lUserInfo["LOG_DATE_LOCAL"].ToString());
							lUserData.SetAttendanceNo(lNo);
							lUserData.SetAttendanceDayCount(lDayCount);
							lUserData.SetAttendanceDate(lCurDate);
							aPrevStack.SetAutoStateFlow(ChkReloadAttendance);
						} else {
							GameManager.main.vAnalytics.LogAttendanceReward();
						}

						int lCurGold = int.Parse(lUserInfo["GOLD"].ToString());
						lUserData.ChangeGold(GameNetworkProtocol.GoldChangeType.AttendanceReward, lCurGold - lUserData.aGold);
						lobbyControl.vUserCoinLabel.text = lUserData.aGold.ToString();
					}
				});
		}

		// Set here as well because the server reply arrives later and updates the label itself.
		lobbyControl.vUserCoinLabel.text = lUserData.aGold.ToString();

		LobbyPanel lTarget = SelectPannal(LobbyPanel.PanalType.Popup_Attendance);
		AttendanceActor lActor = lTarget.gameObject.GetComponent<AttendanceActor>();

		// Fills in the reward amount for days 1 to sMaxDayCount; AttendanceActor takes 1-based day
		// numbers.
		for(int i=0; i<DailyReward.sMaxDayCount; i++) {
			lActor.SetRewardGold(i+1, DailyRewardTable.get.GetRewardGold(lUserData.aAttendanceNo, i+1));
		}

		// Animates up to the current day count. lNewComplete tells it whether a reward was granted
		// on this visit.
		StartCoroutine(lActor.PlayComplete(lUserData.aAttendanceDayCount, lNewComplete));

		do {
			yield return 0;
			if (Input.GetKeyDown (KeyCode.Escape)) {
				SetPanelClose(LobbyManager.PanalType.Popup_Attendance, LobbyManager.RemoveType.All, 0);
			}

			if (_isNewState) {
				break;
			}
		} while (_isNewState == false);
		yield return new WaitForSeconds(0.1f);
	}

	IEnumerator trialChareacter()
	{
		do {
			yield return 0;
			
			if (Input.GetKeyDown (KeyCode.Escape)) {
				SetPanelClose(LobbyManager.PanalType.Popup_Trial_Character, LobbyManager.RemoveType.All, 0);
			}
			
			if (_isNewState) {
				break;
			}
		} while (_isNewState == false);
		yield return new WaitForSeconds(0.1f);
	}

	IEnumerator GDPRpopup() {
		do {
			yield return 0;
			//불러온 팝업의 cs 파일에서 취소버튼 대신 액션하기
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				// Escape calls the popup's own close handler, but only while the GDPR button is
				// visible and a GDPRAgreePopup exists.
				if(vGDPRButton.activeSelf)
				{
					GDPRAgreePopup lGDPRAgreePopup = FindObjectOfType<GDPRAgreePopup>();
					if(lGDPRAgreePopup != null)
					{
						SetPanelClose(LobbyManager.PanalType.Popup_GDPR, LobbyManager.RemoveType.Count, 0);
						lGDPRAgreePopup.OnClickCloseBtn();
					}
				}
			}
			
			if (_isNewState) {
				break;
			}
		} while (_isNewState == false);
		yield return new WaitForSeconds(0.1f);
	}

	IEnumerator JumpArenaBanner()
	{
		do {
			yield return 0;
			
			if (Input.GetKeyDown (KeyCode.Escape)) {
				// Escape updates the banner state and closes every open panel. CheckInput moves
				// the state to Lobby in the same frame, and the queued ChkAttendance runs there.
				GameManager.main.vMoreGame.vJumpBanner.SetBannerState();
				SetPanelClose(LobbyManager.PanalType.Popup_JumpArenaBanner, LobbyManager.RemoveType.All, 0);
			}
			
			if (_isNewState) {
				break;
			}
		} while (_isNewState == false);
		yield return new WaitForSeconds(0.1f);
	}

	void Initialize()
	{
		lobbyGradeActor.gameObject.SetActive(false);
		aPrevStack = new PrevStack();
		rankSlider.gameObject.SetActive(false);
		// Scene objects are located by name; if one is missing, the loops below throw a
		// NullReferenceException.
		GameObject actorRoot = GameObject.Find("3dPanels");
		GameObject BackPanel = GameObject.Find("Panels");
		GameObject ButtonActor = GameObject.Find("3DButtons");
		
		// actors follows the child order under the first child of 3dPanels. actors[0] is triggered
		// by GameStart, actors[1] is the ranking board with rankSlot and boneRoot, and actors[2]
		// is the plate that PlateRotator turns.
		for (int i = 0; i < actorRoot.transform.GetChild(0).childCount; i++) {
			LobbyActor lobbyActor = actorRoot.transform.GetChild(0).GetChild(i).GetComponent<LobbyActor>();
			actors.Add(lobbyActor);
		}
		// slotAddress starts equal to the list index. SetRanking later moves the addresses and
		// sorts the list by them.
		for (int i = 0; i < rankListCount; i++) {
			GameObject rankPanel = Instantiate(rankPannal);
			rankPanelList.Add(rankPanel.GetComponent<RankPanel>());
			rankPanelList[i].slotAddress = i;
		}

		for (int i = 0; i < rankPanelList.Count; i++) {
			
			// Each rank panel is parented to the matching board slot, reset to that slot's origin,
			// and hidden until Ranking opens.
			rankPanelList[i].transform.SetParent(actors[1].rankSlot[i].transform);
			rankPanelList[i].transform.localPosition = Vector3.zero;
			rankPanelList[i].transform.localRotation = Quaternion.Euler(Vector3.zero);
			rankPanelList[i].gameObject.SetActive(false);
		}
		
		// Every panel under Panels is activated before it is collected; Start hides them again.
		for (int i = 0; i < BackPanel.transform.childCount; i++) {
			BackPanel.transform.GetChild(i).gameObject.SetActive(true);
			uiPanels.Add(BackPanel.transform.GetChild(i).GetComponent<LobbyPanel>());
		}

		// uiVfx indexes follow the child order under this object's first child. VfxCaster and
		// Vfxlist refer to effects by these indexes.
		for (int i = 0; i < transform.GetChild(0).childCount; i++) {
			uiVfx.Add(transform.GetChild(0).GetChild(i).gameObject);
			uiVfx[i].SetActive(false);
		}
		
		// The first child of each rank slot is the backing object that _UpdateRankPanelPos toggles
		// along with the panel at the same index.
		for (int i = 0; i < actors[1].rankSlot.Count; i++) {
			GameObject temp = actors[1].rankSlot[i].transform.GetChild(0).gameObject;
			rankPanelBackList.Add(temp);
		}
		
		for (int i = 0; i < ButtonActor.transform.childCount; i++) {
			Buttons.Add(ButtonActor.transform.GetChild(i).GetComponent<LobbyButtons>());
		}
		
		// Appended after the 3DButtons children. When 3DButtons has eight children, this lands at
		// index 8, the index pressed by Ranking, ChkMyRankInfo and StateChanger.
		Buttons.Add(GameObject.Find("3dUI_ButtonRankingRoot").GetComponent<LobbyButtons>());

		// Every panel except the difficulty panel and the upper bar is moved to its parent's
		// origin.
		for (int i = 0; i < uiPanels.Count; i++) {
			if (uiPanels[i].currentPanal != LobbyPanel.PanalType.Difficulty && uiPanels[i].currentPanal != LobbyPanel.PanalType.UpperBar) {
				uiPanels[i].transform.localPosition = Vector3.zero;
			}
		}
	}

	void LoadOptionData()
	{
		LightOnOff(GameManager.main.aIsLightOn);
	}

	/// <summary>
	/// Actors 0 and 1 get animation triggers; for actor 1, a value above 0 opens the board and
	/// shows the hide panel, and any other value closes it. For actor 2 it stores one side's
	/// rotation input and sums both sides into rotdir: right 1 with left -1 gives 0, right 1 with
	/// left 0 gives 1.
	/// </summary>
	public void ActorAction(int id, int value, bool isRight)
	{
		
		switch(id) {
		case 0:
			actors[0].actorAnim.SetTrigger("ActionA");
			break;
		case 1:
			if (value > 0) {
				actors[1].actorAnim.SetTrigger("ActionA");
				actors[1].hidePannal.SetActive(true);
			} else {
				actors[1].actorAnim.SetTrigger("ActionB");
				actors[1].panelAnim.SetTrigger("Action");
			}
			break;
		case 2:
			if (isRight) {
				rotR = value;
			} else {
				rotL = value;
			}
			rotdir = rotR + rotL;
			break;
		}
	}
	/// <summary>
	/// Each call starts a new DelayCounter. Counters can overlap, and the first one to finish sets
	/// delayTime to 0.
	/// </summary>
	public void DurationCounter(float duration)
	{
		delayTime = duration;
		StartCoroutine("DelayCounter");
	}
	IEnumerator DelayCounter()
	{
		yield return new WaitForSeconds(delayTime);
		delayTime = 0f;
	}

	int rotdir = 0;
	int rotR = 0;
	int rotL = 0;

	int chkLobbyState = 0;

	public IEnumerator PlateRotator()
	{
		isPlateRotatorRunning = true;
		do {
			yield return null;
			// Turns the plate about its up axis at 100 degrees per second times rotdir, so rotdir
			// -1 turns it the other way at the same speed and 0 holds it still.
			actors[2].transform.Rotate(Vector3.up * Time.deltaTime * 100 * rotdir);
			if (currentState != UiState.Lobby) {
				break;
			}
		} while (currentState == UiState.Lobby);
		isPlateRotatorRunning = false;
	}

	/// <summary>
	/// A rank panel and its backing object are hidden while the panel's world height is above the
	/// bone's height minus 0.02. With the bone at y 1.00, any panel above y 0.98 is hidden.
	/// </summary>
	void _UpdateRankPanelPos()
	{
		for (int i = 0; i < rankPanelList.Count; i++) {
			Vector3 tempPos = actors[1].boneRoot.transform.position;
			
			if (tempPos.y - 0.02f < rankPanelList[i].transform.position.y) {
				rankPanelList[i].renderMesh.SetActive(false);
				rankPanelBackList[i].SetActive(false);
			} else {
				rankPanelList[i].renderMesh.SetActive(true);
				rankPanelBackList[i].SetActive(true);
			}
		}	
	}

	/// <summary>
	/// Plays an opening sound chosen by panel type, and only when opening a panel that is inactive;
	/// PopUp_PurchaseComp plays none. When closing, the object stays active for one frame after
	/// PannalAnim(false) before it is switched off; when opening, it is activated in the same
	/// frame.
	/// </summary>
	public IEnumerator UIPannalSwitch(LobbyPanel target, bool active)
	{
		if (active && ! target.gameObject.activeSelf) {
			if (target.currentPanal == LobbyPanel.PanalType.PopUpPlayerInfo) {
				LobbyClassBridge.lobbySound.PlayOnListlobbyPopupPaper();
			} else if (target.currentPanal == LobbyPanel.PanalType.PopUp_Char_Purchase) {
				LobbyClassBridge.lobbySound.PlayOnListlobbyPopupGoldNotics();
			} else if (target.currentPanal == LobbyPanel.PanalType.PopUp_PurchaseNoChar ||
			           target.currentPanal == LobbyPanel.PanalType.PopUp_PurchaseNoGold) {
				LobbyClassBridge.lobbySound.PlayOnListlobbyPopupGoldFail();
			} else if (target.currentPanal == LobbyPanel.PanalType.PopUp_PurchaseComp) {
				
			} else {
				LobbyClassBridge.lobbySound.PlayOnListlobbyPopup();
			}
		}
		target.PannalAnim(active);
		if (active == false) {
			yield return null;
		}
		target.gameObject.SetActive(active);
	}


	/// <summary>
	/// The values are indexes into uiVfx.
	/// </summary>
	public enum Vfxlist
	{
		GradeUpC = 12,
		ScoreUp = 13,
	}

	/// <summary>
	/// This overload passes isOff true, so the effect is scheduled for removal after duration.
	/// </summary>
	public IEnumerator VfxCaster(Vfxlist id, GameObject targetslot, Vector3 rotValue, float duration)
	{
		return VfxCaster((int)id, targetslot, rotValue, duration, false, true);
	}

	/// <summary>
	/// Does nothing while effects are turned off in the game settings. The effect is switched off
	/// and back on a frame later so that it restarts. It is placed by parenting it to targetslot
	/// (local rotation rotValue, zero offset) and then reparenting it here, which keeps that world
	/// pose. With isOff, a pending RemoveVfx for the same object is restarted with the new duration
	/// rather than added a second time.
	/// </summary>
	public IEnumerator VfxCaster(int id, GameObject targetslot, Vector3 rotValue, float duration, bool ishold, bool isOff)
	{
		if (GameManager.main.aIsEffectOn) {
			LobbyVfxCtr VfxCtr = uiVfx[id].GetComponent<LobbyVfxCtr>();
			
			if (uiVfx[id].activeSelf) {
				uiVfx[id].SetActive(false);
			}
			yield return null;
			
			uiVfx[id].transform.SetParent(targetslot.transform);
			uiVfx[id].transform.localRotation = Quaternion.Euler(rotValue);
			uiVfx[id].transform.localPosition = Vector3.zero;
			
			uiVfx[id].transform.SetParent(this.transform);
			
			uiVfx[id].SetActive(true);
			
			if (isOff) {
				if (activatedVfxs.Count > 0) {
					int count = 0;
					for (int i = 0; i < activatedVfxs.Count; i++) {
						if (activatedVfxs[i] == uiVfx[id]) {
							count++;
							VfxCtr.StopAllCoroutines();
							VfxCtr.StartCoroutine(VfxCtr.RemoveVfx(duration));
						}
					}
					
					if (count == 0) {
						activatedVfxs.Add(uiVfx[id]);
						VfxCtr.StartCoroutine(VfxCtr.RemoveVfx(duration));
					}
				} else {
					activatedVfxs.Add(uiVfx[id]);
					VfxCtr.StartCoroutine(VfxCtr.RemoveVfx(duration));
				}
			}
		}
	}

	/// <summary>
	/// Triggers the animation of row id and eases the scrollbar toward a value 0.04 higher, one row
	/// of the step PreGradeAction uses.
	/// </summary>
	IEnumerator RankinfoAction(int id)
	{
		LobbyPanel target = SelectPannal(LobbyPanel.PanalType.RankInfo);
		target.instantPannals[id].anim.SetTrigger("Action");
		float transpos = target.scrollbar.value + 0.040f;
		do {
			yield return null;
			target.scrollbar.value = Mathf.Lerp(target.scrollbar.value, transpos, Time.deltaTime * 10);
			if (target.scrollbar.value == transpos) {
				break;
			}
		} while (target.scrollbar.value != transpos);
	}

	/// <summary>
	/// Moves the player's panel from aPreTableIdx to aCurrentTableIdx and shifts the panels in
	/// between by one slot toward the old position. Stage 0 only refreshes each panel and plays its
	/// start action in place. Any other stage animates the panels to their new slots and sorts
	/// rankPanelList by slotAddress, so the list index matches the slot again.
	/// </summary>
	public void SetRanking(int Stage)
	{
		for (int i = 0; i < rankPanelList.Count; i++) {
			GameObject slot = null;
			bool isMine = false;
			
			// With previous index 5 and current index 2: panel 5 goes to slot 2, panel 2 to slot
			// 3, and panels 3 and 4 to slots 4 and 5. Panels outside 2..5 keep their slots. Target
			// slots are read from the unsorted list, whose order still matches the slots.
			if (i == rankInfo.aPreTableIdx) { // MY POINT
				slot = rankPanelList[rankInfo.aCurrentTableIdx].transform.parent.gameObject;
				rankPanelList[i].slotAddress = rankInfo.aCurrentTableIdx;
				isMine = true;
			}  else if (i == rankInfo.aCurrentTableIdx) {
				if (i < rankInfo.aPreTableIdx) { // Under One
					slot = rankPanelList[i + 1].transform.parent.gameObject;
					rankPanelList[i].slotAddress += 1;
				} else { // Upper One
					slot = rankPanelList[i - 1].transform.parent.gameObject;
					rankPanelList[i].slotAddress -= 1;
				}
			} else if (i > rankInfo.aCurrentTableIdx && i < rankInfo.aPreTableIdx) { // Between My Rank to Pre Rank
				slot = rankPanelList[i + 1].transform.parent.gameObject;
				rankPanelList[i].slotAddress += 1;
			} else if (i < rankInfo.aCurrentTableIdx && i > rankInfo.aPreTableIdx) {
				slot = rankPanelList[i - 1].transform.parent.gameObject;
				rankPanelList[i].slotAddress -= 1;
			} else {
				slot = rankPanelList[i].transform.parent.gameObject;
			}
			
			if (Stage == 0) {
				rankInfo.RefreshPlayerPanel();
				rankPanelList[i].StartAction(isMine);
			} else {
				rankPanelList[i].StartCoroutine(rankPanelList[i].PannalAction(slot, isMine));
			}
		}

		// slotAddress is updated at every stage, but the list is sorted only when Stage is not 0.
		if (Stage == 0) {
			
		} else {
			rankPanelList.Sort(delegate(RankPanel A, RankPanel B) {
				int returnValue = 0;
				
				if (A.slotAddress < B.slotAddress) {
					returnValue = -1;
				} else if (A.slotAddress > B.slotAddress) {
					returnValue = 1;
				}
				return returnValue;
			});
		}
	}

	/// <summary>
	/// With both costumes unlocked, neither button is shown. Otherwise, having no next rank shows
	/// the return button and having no previous rank shows the upgrade button. When both are
	/// missing the upgrade button wins because it is checked last; when both exist the buttons are
	/// left as they were.
	/// </summary>
	public void SetUpgradeButtonOnOff(LobbyControl.CostumeState costumeState)
	{
		if(costumeState == LobbyControl.CostumeState.BothUnlock) {
			buttonReturn.SetActive(false);
			buttonUpgrade.SetActive(false);
		}
		else {
			if(lobbyControl.GetNextRankCharacter(lobbyControl.aSelectedCharacterSpec) == null) {
				buttonReturn.SetActive(true);
				buttonUpgrade.SetActive(false);
			}
			if(lobbyControl.GetPrevRankCharacter(lobbyControl.aSelectedCharacterSpec) == null) {
				buttonReturn.SetActive(false);
				buttonUpgrade.SetActive(true);
			}
		}
	}
	/// <summary>
	/// Each side arrow shows the icon of the neighbouring character type, and is hidden when there
	/// is none.
	/// </summary>
	public void ChkButtonState()
	{
		JumpCharacterSpec lNextSpec = lobbyControl.GetNextTypeCharacter(lobbyControl.aSelectedCharacterSpec);
		if(lNextSpec == null) {
			buttonArrowR.gameObject.SetActive(false);
		}
		else {
			buttonArrowR.sprite = AssetManager.get.Load<Sprite>(lNextSpec.aIconAssetKey);
			buttonArrowR.gameObject.SetActive(true);
		}

		JumpCharacterSpec lPrevSpec = lobbyControl.GetPrevTypeCharacter(lobbyControl.aSelectedCharacterSpec);
		if(lPrevSpec == null) {
			buttonArrowL.gameObject.SetActive(false);
		}
		else {
			buttonArrowL.sprite = AssetManager.get.Load<Sprite>(lPrevSpec.aIconAssetKey);
			buttonArrowL.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Shows the attendance warning, sets the attendance state and flags a reload. The queued
	/// ChkAttendance then opens the attendance popup on the next Lobby entry even if no reward is
	/// due.
	/// </summary>
	public void ChkReloadAttendance()
	{
		LobbyClassBridge.lobbyManager.SetPanelSwitcher(LobbyManager.PanalType.Popup_AttendanceWarning, LobbyManager.RemoveType.All, 0);
		LobbyClassBridge.lobbyManager.SetState(LobbyManager.UiState.attendance);
		aIsReloadAttendance = true;
		aPrevStack.SetAutoStateFlow(ChkAttendance);
	}

	/// <summary>
	/// Opens the attendance popup when a reward is due or a reload is flagged, and queues
	/// ChkDailyMission; otherwise it goes straight to ChkDailyMission. The reload flag is cleared
	/// in both cases.
	/// </summary>
	public void ChkAttendance()
	{
		Debug.Log("CHKAttendance - " + this);
		if(GameManager.main.vUserData.CheckAttendanceReward(GameConfig.get.aAttendanceNo) || aIsReloadAttendance){
			LobbyClassBridge.lobbyManager.SetPanelSwitcher(LobbyManager.PanalType.Popup_Attendance, LobbyManager.RemoveType.All, 0);
			LobbyClassBridge.lobbyManager.SetState(LobbyManager.UiState.attendance);

			// If the attendance popup contains a banner, it is set up as the daily banner.
			JumpArenaBanner lJumpArenaBanner = SelectPannal(LobbyPanel.PanalType.Popup_Attendance).GetComponentInChildren<JumpArenaBanner>();
			if(lJumpArenaBanner != null) {
				lJumpArenaBanner.Init(BANNER_TYPE.DAILY_BANNER);
			}
			
			aPrevStack.SetAutoStateFlow(ChkDailyMission);
		}
		else{
			ChkDailyMission();
		}
		aIsReloadAttendance = false;
	}

	/// <summary>
	/// First step of the startup chain. The interstitial banner is shown only when it is ready and
	/// aEvaluationStar is not zero. If the banner component is missing, or the banner is not shown,
	/// the chain continues with ChkAttendance right away.
	/// </summary>
	public void ChkJumpArenaBanner()
	{
		Debug.Log("ChkJumpArenaBanner - " + this);
		
			if ( GameManager.main.vMoreGame.vJumpBanner.IsReadyBanner() == true && GameManager.main.vUserData.aEvaluationStar != 0 ) {
				JumpArenaBanner lJumpArenaBanner = SelectPannal(LobbyPanel.PanalType.Popup_JumpArenaBanner).GetComponent<JumpArenaBanner>();
				if(lJumpArenaBanner == null){
					Logger.LogError("JumpArenaBanner Component is Null!");
					ChkAttendance();
					return;
				}
				
				lJumpArenaBanner.Init(BANNER_TYPE.INTERSTITIAL);
				LobbyClassBridge.lobbyManager.SetPanelSwitcher(LobbyManager.PanalType.Popup_JumpArenaBanner, LobbyManager.RemoveType.All, 0);
				LobbyClassBridge.lobbyManager.SetState(LobbyManager.UiState.JumpArenaBanner);
				aPrevStack.SetAutoStateFlow(ChkAttendance);
			}
			else{
				ChkAttendance();
			}
	}

	/// <summary>
	/// Marks the daily mission as checked. When missions are not all cleared, not skipped, and a
	/// new target exists, it sets the SFX mute flag, opens the mission popup and queues
	/// ChkMyRankInfo; otherwise it calls ChkMyRankInfo directly.
	/// </summary>
	public void ChkDailyMission()
	{
		Debug.Log("ChkDailyMission - " + this);
		aIsCheckedDailyMission = true;
		aIsDailyMissionSFXMute = false;
		if ( GameManager.main.vUserData.aMissionRecord.aIsMissionAllClear == false && GameMissionSimulator.get.aSkipMission == false && GameMissionSimulator.get.aIsNewTarget == true) {
			aIsDailyMissionSFXMute = true;
			LobbyClassBridge.lobbyManager.SetPanelSwitcher(LobbyManager.PanalType.Popup_Mission, LobbyManager.RemoveType.All, 0);	
			LobbyClassBridge.lobbyManager.SetState(LobbyManager.UiState.mission);
			aPrevStack.SetAutoStateFlow(ChkMyRankInfo);
		}
		else{
			ChkMyRankInfo();
		}
	}

	/// <summary>
	/// Last step of the chain. An unchanged grade and table position restarts Lobby. The same grade
	/// with a new table position presses the ranking button and marks a rank action. A grade change
	/// starts PreGradeAction through StateChanger.
	/// </summary>
	public void ChkMyRankInfo()
	{
		Debug.Log("ChkMyRankInfo - " + this);
		if (rankInfo.aPreGrade == rankInfo.aCurrentGrade) {
			if (rankInfo.aPreTableIdx == rankInfo.aCurrentTableIdx) {
				SetState(LobbyManager.UiState.Lobby);
			} else {
				Buttons[8].ButtonAction();
				isOnRankAction = true;
			}
		} else {
			StateChanger(LobbyButtonSprite.buttonType.jumptoPreGrade, LobbyPanel.PanalType.RankInfo, 0, 0);
		}
	}

	void InstSubPannals(LobbyPanel.PanalType type)
	{
		RectTransform targetRect = null;
		switch (type) {
		case LobbyPanel.PanalType.RankInfo:
			targetRect = SelectPannal(LobbyPanel.PanalType.RankInfo).instSubPannlaRoot.GetComponent<RectTransform>();
			// One row per grade except grade 0: 30 grades give 29 rows and a content height of 29
			// × 250 = 7250.
			for (int i = 0; i < GameConfig.get.aGameRankingGradeCount - 1; i++) { // Pre Has Grade 0
				GameObject rankInfoIns = Instantiate(rankInfoPanel);
				rankInfoIns.transform.SetParent(SelectPannal(LobbyPanel.PanalType.RankInfo).instSubPannlaRoot.transform);
				rankInfoIns.transform.localPosition = Vector3.zero;
				rankInfoIns.transform.localScale = new Vector3(1, 1, 1);
				SelectPannal(LobbyPanel.PanalType.RankInfo).instantPannals.Add(rankInfoIns.GetComponent<LobbySubPanel>());
				rankRewardPanelList.Add(rankInfoIns.GetComponent<LobbyRankRewardPanel>());
			}
			targetRect.sizeDelta = new Vector2(targetRect.sizeDelta.x, 250 * (GameConfig.get.aGameRankingGradeCount - 1));
			break;
		case LobbyPanel.PanalType.mailBox: {
			// The content height is 230 per mail, set through ResizeListRect. Each row's button id
			// is its index in the mail list.
			int mailCount = LobbyClassBridge.lobbyControl.GetCountOfMailList();
			ResizeListRect(LobbyPanel.PanalType.mailBox, mailCount);
			LobbyPanel mailPanel = SelectPannal(LobbyPanel.PanalType.mailBox);
			
			for (int i = 0; i < mailCount; i++) {
				
				GameObject mailPanelIns = Instantiate(mailBoxPanal);
				mailPanelIns.transform.SetParent(mailPanel.instSubPannlaRoot.transform);
				mailPanelIns.transform.localPosition = Vector3.zero;
				mailPanelIns.transform.localScale = new Vector3(1, 1, 1);
				LobbyMailPanel tempInstMail = mailPanelIns.GetComponent<LobbyMailPanel>();
				
				tempInstMail.goldAmountText.text = LobbyClassBridge.lobbyControl.GetMailInfo("GoldAmount");
				tempInstMail.senderText.text = LobbyClassBridge.lobbyControl.GetMailInfo("Sender");
				tempInstMail.mailInfoText.text = LobbyClassBridge.lobbyControl.GetMailInfo("MailInfo");
				
				tempInstMail.subButton.id = i;
				
				mailList.Add(tempInstMail);
			}
			break;
		}
		case LobbyPanel.PanalType.Option: {
			int languageCount = LobbyClassBridge.lobbyControl.GetLanguageCount();
			LobbyPanel tempLobbyPanel = SelectPannal(LobbyPanel.PanalType.Option);
			
			targetRect = tempLobbyPanel.subPannal.popupRoot.GetComponent<RectTransform>();
			// The height is (languages - 1) × 92, so 5 languages give 368. Each language button's
			// id is its position in the list.
			targetRect.sizeDelta = new Vector2(targetRect.sizeDelta.x, (languageCount - 1) * 92);
			for (int i = 0; i < languageCount; i++) {
				
				GameObject languageIns = Instantiate(LanguagePanal);
				languageIns.transform.SetParent(tempLobbyPanel.subPannal.popupRoot.transform);
				languageIns.transform.localPosition = Vector3.zero;
				languageIns.transform.localScale = new Vector3(1, 1, 1);
				LobbyButtonSprite tempLanguageIns = languageIns.GetComponent<LobbyButtonSprite>();
				tempLobbyPanel.subPannal.buttons.Add(tempLanguageIns);
				
				tempLanguageIns.id = i;
			}
			break;
		}
		case LobbyPanel.PanalType.moreGameView: {
				// The content height is 732 per game. Each game's button id, and its movie button
				// id when it has a movie URL, is its index in gameTabs and moreGameList; the
				// sub-button and video handlers use that index to look the game up.
				LobbyClassBridge.moreGameCachControl.RefreshContents();
				int gameCount = LobbyClassBridge.moreGameCachControl.gameTabs.Count;
				LobbyPanel tempLobbyPanel = SelectPannal(LobbyPanel.PanalType.moreGameView);
				targetRect = tempLobbyPanel.instSubPannlaRoot.GetComponent<RectTransform>();
				targetRect.sizeDelta = new Vector2(targetRect.sizeDelta.x, gameCount * 732 ); // for jumpArena
				
				for (int i = 0; i < gameCount; i++) {
					GameObject gameIns = Instantiate(moreGamePanel);
					moreGameList.Add(gameIns.GetComponent<LobbyMoreGamePanel>());
					LobbyMoreGamePanel targetGame = moreGameList[i];
					MoreGameCachControl.GameTab vGameTab = LobbyClassBridge.moreGameCachControl.gameTabs[i];
					targetGame.panelType = vGameTab.panelType;
					targetGame.appId = vGameTab.appId;
					targetGame.materialId = vGameTab.materialId;

					targetGame.movieType = vGameTab.movieType;
					targetGame.movieUrl = vGameTab.movieUrl;

					targetGame.InitailizeAction();
					targetGame.gameImage.sprite = vGameTab.image;

					if (targetGame.movieUrl.Length > 0) {
						targetGame.movieButton.id = i;
						Debug.Log(i);
					}

					targetGame.linkUrl = vGameTab.androidLinkUrl;

					targetGame.buttonRoot.GetComponent<LobbyButtonSprite>().id = i;
					// Set id
					gameIns.transform.SetParent(tempLobbyPanel.instSubPannlaRoot.transform);
					gameIns.transform.localPosition = Vector3.zero;
					gameIns.transform.localScale = new Vector3(1, 1, 1);
				}
				targetRect.localPosition = Vector3.zero;
				// Gathers the panel's tagged texts and icons into infoText and icons.
				UiTag[] uiTags = tempLobbyPanel.GetComponentsInChildren<UiTag>();
				for (int i = 0; i < uiTags.Length; i++) {
					switch (uiTags[i].currentType) {
					case UiTag.TagType.infoTex:
						tempLobbyPanel.infoText.Add(uiTags[i].GetComponent<Text>());
						break;
					case UiTag.TagType.icon:
						tempLobbyPanel.icons.Add(uiTags[i].GetComponent<Image>());
						break;
					}
				}
                break;
		}
		}
	}

	
	/// <summary>
	/// Refreshes the option panel: the account id text, the update button's look from
	/// ChkUpdateButtononOff, the platform icon (one of the two sprites on its UiTag), and the guest
	/// and switch button sprites according to the login type.
	/// </summary>
	public void ChkAccountState()
	{
		uicontents.varString["OptionID"].text = GameManager.main.aAccountGuid;
		LobbyPanel optionPanel = LobbyClassBridge.lobbyManager.SelectPannal(LobbyPanel.PanalType.Option);
		for (int i = 0; i < optionPanel.buttons.Count; i++) {
			if (optionPanel.buttons[i].currentType == LobbyButtonSprite.buttonType.upDate) {
				if (LobbyClassBridge.lobbyControl.ChkUpdateButtononOff()) {
					LobbyButtonSprite upDateButton = optionPanel.buttons[i];
					upDateButton.SpriteSwarp(1);
					upDateButton.stateA.SetActive(true);
					upDateButton.stateB.SetActive(false);
				} else {
					LobbyButtonSprite upDateButton = optionPanel.buttons[i];
					upDateButton.SpriteSwarp(0);
					upDateButton.stateA.SetActive(false);
					upDateButton.stateB.SetActive(true);
				}
			}
		}
		if (lobbyControl.CheckIsGooglePlay()) {
			optionPanel.icons[2].sprite = optionPanel.icons[2].GetComponent<UiTag>().swarpTarget[0];
		} else {
			optionPanel.icons[2].sprite = optionPanel.icons[2].GetComponent<UiTag>().swarpTarget[1];
		}
		
		LobbyButtonSprite switchButton = SelectButton(LobbyPanel.PanalType.Option, LobbyButtonSprite.buttonType.guestInfo);
		LobbyButtonSprite nameButton = SelectButton(LobbyPanel.PanalType.Option, LobbyButtonSprite.buttonType.switchPlatform);
		if (lobbyControl.CheckIsGuestLogin()) {
			switchButton.SpriteSwarp(1);
			nameButton.SpriteSwarp(0);
		} else {
			switchButton.SpriteSwarp(0);
			nameButton.SpriteSwarp(1);
		}
	}

	public void ATestPopup()
	{
		SetPanelSwitcher(LobbyManager.PanalType.Account, RemoveType.All, 0);
	}

	public void TempOpen()
	{
		SetPanelSwitcher(LobbyManager.PanalType.Popup_PurchaseCancle, LobbyManager.RemoveType.All, 0);
		SetPanelSwitcher(LobbyManager.PanalType.Popup_PurchaseFail, LobbyManager.RemoveType.All, 0);
	}

	/// <summary>
	/// Accepts names of 1 to 50 characters. A name outside that range opens the warning and resets
	/// the field to the shown nickname; a valid name closes the popup and is sent. On success the
	/// server data is applied and the ranking name updated; on error the name is set locally. Both
	/// paths save, refresh the displayed name and return to Lobby.
	/// </summary>
	public void SetNameAction()
	{
		// uicontents keys are the panel and content enum names joined together, here UpperBar
		// followed by PlayerNick.
		string nameCompareString = LobbyPanel.PanalType.UpperBar.ToString() +
			ContentCollector.ContentMainIndex.PlayerNick.ToString();
		string inputFieldString = LobbyPanel.PanalType.nameChange.ToString() +
                ContentCollector.ContentMainIndex.PopUp.ToString();
		
		InputField tempInputField = uicontents.inputfield[inputFieldString];
		string inputName = tempInputField.text;

		if ( inputName.Length < 1 || inputName.Length > 50 ) {
			SetPanelSwitcher(LobbyManager.PanalType.Popup_NameChangeWanning, RemoveType.None, 0);
			// Fail
			uicontents.inputfield[inputFieldString].text = uicontents.varString[nameCompareString].text;
		} else {
			SetPanelClose(LobbyManager.PanalType.nameChange, LobbyManager.RemoveType.All, 0);
			// success
			GameManager.main.vHttpNetwork.Request_Change_Nickname(inputName, System.DateTime.Now, string.Empty,
			(string pError, object pUserInfo) =>{
				Debug.Log(this.name + " : Change Nickname Response Delegate : " + pError);
				if(String.IsNullOrEmpty(pError)){
					GameManager.main.vUserData.SetServerData(pUserInfo);
					GameManager.main.vRankingSimulator.aPlayerData.aUserName = inputName;
				}
				else{
					GameManager.main.vUserData.SetDisplayName(inputName);
				}

				GameManager.main.SavePlay();
				lobbyControl.SetDispName();
				SetState(LobbyManager.UiState.Lobby);
			});
		}
	}

	public void NameChangeRefocus()
	{
		string inputFieldString = LobbyPanel.PanalType.nameChange.ToString() +
			ContentCollector.ContentMainIndex.PopUp.ToString();
		
		uicontents.inputfield[inputFieldString].Select();
	}

	/// <summary>
	/// Acts on every second call. The persisted seed picks the action and is then incremented, so
	/// calls 2, 4 and 6 with seeds 0, 1 and 2 run actions 0, 1 and 0.
	/// </summary>
	public void MoregameActivator()
	{
		lobbyViewCount += 1;
		if (lobbyViewCount % 2 == 0) {
			int seed = PlayerPrefs.GetInt (cMoreGameSeedPrefKey, 0);
			PlayerPrefs.SetInt(cMoreGameSeedPrefKey, (seed + 1));
			switch(seed % 2) {
			case 0:
				LobbyClassBridge.moreGameCtr.MoreAction(0);
				break;
			case 1:
				LobbyClassBridge.moreGameCtr.MoreAction(1);
				break;
			}
		}
	}

	public void MoreGameSubButtonAction(int id)
	{
		// Builds the list on first use so that moreGameList[id] exists.
		if(initailizedMoreGame == false) {
			InstSubPannals(LobbyPanel.PanalType.moreGameView);
			initailizedMoreGame = true;
		}

		LobbyMoreGamePanel targetGame = moreGameList[id];

		LobbyClassBridge.lobbyControl.OnMoreGameLinkClick(currentMoreBtn, targetGame, LobbyControl.moreGameActionType.Link);
	}

	/// <summary>
	/// Closes panels according to removeActionType first, then shows the target and adds it to
	/// activeUiPanels if it isn't already there, so reopening an open panel doesn't duplicate it.
	/// The lookup comes before any removal, so an unknown type throws before anything closes.
	/// </summary>
	public void SetPanelSwitcher(LobbyManager.PanalType target, LobbyManager.RemoveType removeActionType, int removeCount)
	{
		UIPanelControll targetControll = uiPanelControlls[target];
		RemovePopup(removeActionType, removeCount);
		
		targetControll.gameObject.SetActive(true);
		if (activeUiPanels.Contains(targetControll) == false) {
			activeUiPanels.Add(targetControll);
		}
		PlayPanelSound(target);
	}

	/// <summary>
	/// Closes panels only through RemovePopup; target is used for the lookup and to report a
	/// more-game cancel. With RemoveType.None, or Count with 0, no panel closes.
	/// </summary>
	public void SetPanelClose(LobbyManager.PanalType target, LobbyManager.RemoveType removeActionType = RemoveType.All, int removeCount = 0)
	{
		UIPanelControll targetControll = uiPanelControlls[target];
		RemovePopup(removeActionType, removeCount);

		switch(target) {
		case PanalType.moreGameView:
			LobbyClassBridge.lobbyControl.OnMoreGameCancel(currentMoreBtn);
			break;
		case PanalType.moreGameViewB:
			if (removeActionType != LobbyManager.RemoveType.DoNRemoveAll) {
				LobbyClassBridge.lobbyControl.OnMoreGameCancel(currentMoreBtn);
			}
			break;
		}
	}


	void RemovePopup(LobbyManager.RemoveType actionType, int count)
	{
		switch (actionType) {
			case LobbyManager.RemoveType.All:
				// Walks from the top down. The guard skips any index past the list's current end,
				// which keeps the walk valid if the list gets shorter while it runs.
				for(int i = activeUiPanels.Count - 1; i >= 0; i--) {
					if (i >= activeUiPanels.Count) {
						continue;
					}
					UIPanelControll target = activeUiPanels[i];
					target.ExitAction();
					activeUiPanels.Remove(target);
				}
				break;
			case LobbyManager.RemoveType.Count:
				// Closes count panels from the top: count 2 with [A, B, C] closes C, then B.
				for(int i=0; i < count; i++) {
					UIPanelControll target = activeUiPanels[activeUiPanels.Count - 1];
					if(target != null) {
						target.ExitAction();
						activeUiPanels.Remove(target);
					}
				}
				break;
			case LobbyManager.RemoveType.DoNRemoveAll:
				for(int i = activeUiPanels.Count - 1; i >= 0; i--) {
					if (i >= activeUiPanels.Count) {
						continue;
					}
					UIPanelControll uiPanelControll = activeUiPanels[i];
					uiPanelControll.ExitAction();
					activeUiPanels.Remove(uiPanelControll);
				}
				break;
		}


	}

	/// <summary>
	/// Handles Escape before the state coroutines run. In Lobby it closes the top UIPanelControll
	/// panel; failing that, any achievement popup; failing that, it opens the quit popup. The
	/// listed states close their own panel. Afterwards, any state other than Ranking that differs
	/// from targetState is set to it, so states without a case here also return to Lobby, while a
	/// visible name warning keeps nameChange.
	/// </summary>
	void CheckInput()
	{
		if (Input.GetKeyDown(KeyCode.Escape)) {
			LobbyManager.UiState targetState = LobbyManager.UiState.Lobby;
			switch (currentState) {
			case LobbyManager.UiState.Lobby:
				if (activeUiPanels.Count > 0) {
					RemovePopup(RemoveType.Count, 1);
				} else {
					if (achievementPopUP.activeSelf == true || achievementPopUPOffline.activeSelf == true) {
						achievementPopUP.SetActive(false);
						achievementPopUPOffline.SetActive(false);
					} else {
						SetPanelSwitcher(PanalType.PopUp_Quit, RemoveType.All, 0);
					}
				}
				break;
			case LobbyManager.UiState.moreGameView:
				SetPanelClose(LobbyManager.PanalType.moreGameView, LobbyManager.RemoveType.All, 0);
				break;
			case LobbyManager.UiState.gradeSingle:
				SetPanelClose(LobbyManager.PanalType.RankInfo, LobbyManager.RemoveType.All, 0);
				break;
			case LobbyManager.UiState.Option:
				SetPanelClose(LobbyManager.PanalType.Option, LobbyManager.RemoveType.All, 0);
				break;
			case LobbyManager.UiState.PlayerInfo:
				SetPanelClose(LobbyManager.PanalType.PopUpPlayerInfo, LobbyManager.RemoveType.All, 0);
				break;
			case LobbyManager.UiState.Purchase:
				SetPanelClose(LobbyManager.PanalType.PopUp_Char_Purchase, LobbyManager.RemoveType.All, 0);
				break;
			case LobbyManager.UiState.moreGameViewB:
				SetPanelClose(LobbyManager.PanalType.moreGameViewB, LobbyManager.RemoveType.All, 0);
				break;
			case LobbyManager.UiState.shop:
				SetPanelClose(LobbyManager.PanalType.Shop, LobbyManager.RemoveType.All, 0);
				break;
			case LobbyManager.UiState.nameChange:
				if (uiPanelControlls[PanalType.Popup_NameChangeWanning].gameObject.activeSelf) {
					SetPanelClose(LobbyManager.PanalType.Popup_NameChangeWanning, LobbyManager.RemoveType.Count, 1);
					targetState = LobbyManager.UiState.nameChange;
				} else {
					SetPanelClose(LobbyManager.PanalType.nameChange, LobbyManager.RemoveType.All, 0);
				}
				break;


			default:
				break;
			}

			if (currentState != LobbyManager.UiState.Ranking && currentState != targetState) {
				SetState(targetState);
			}
		}
	}

	/// <summary>
	/// Picks the opening sound by panel type, and only for a panel that is currently inactive;
	/// PopUp_PurchaseComp plays none.
	/// </summary>
	void PlayPanelSound(LobbyManager.PanalType target)
	{
		
		GameObject targetObject = uiPanelControlls[target].gameObject;
		if (targetObject.activeSelf == false) {
			if (target == LobbyManager.PanalType.PopUpPlayerInfo) {
				LobbyClassBridge.lobbySound.PlayOnListlobbyPopupPaper();
			} else if (target == LobbyManager.PanalType.PopUp_Char_Purchase) {
				LobbyClassBridge.lobbySound.PlayOnListlobbyPopupGoldNotics();
			} else if (target == LobbyManager.PanalType.PopUp_PurchaseNoChar ||
			           target == LobbyManager.PanalType.PopUp_PurchaseNoGold) {
				LobbyClassBridge.lobbySound.PlayOnListlobbyPopupGoldFail();
			} else if (target == LobbyManager.PanalType.PopUp_Char_Purchase) {
				LobbyClassBridge.lobbySound.PlayOnListlobbyPopupGoldNotics();
			} else if (target == LobbyManager.PanalType.PopUp_PurchaseComp) {
				
			} else
				LobbyClassBridge.lobbySound.PlayOnListlobbyPopup();
		}
	}

	public void DevGetGold()
	{
		LobbyClassBridge.lobbyControl.ChangeGold(GameNetworkProtocol.GoldChangeType.AppEvaluationReward,
		                                      100000);
	}
		
	/// <summary>
	/// Returns the last button of the given type on the panel, or null when none matches. The panel
	/// itself must exist.
	/// </summary>
	public LobbyButtonSprite SelectButton(LobbyPanel.PanalType targetPannal, LobbyButtonSprite.buttonType buttonType)
	{
		LobbyPanel tempPanel = SelectPannal(targetPannal);
		LobbyButtonSprite target = null;
		
		for (int i = 0; i < tempPanel.buttons.Count; i++) {
			if (tempPanel.buttons[i].currentType == buttonType) {
				target = tempPanel.buttons[i];
			}
		}
		return target;
	}
	
	/// <summary>
	/// Returns the first panel in uiPanels with the given type, or null when there is none.
	/// </summary>
	public LobbyPanel SelectPannal(LobbyPanel.PanalType target)
	{
		for (int i = 0; i < uiPanels.Count; i++) {
			if (uiPanels[i].currentPanal == target) {
				return uiPanels[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Button dispatcher for the LobbyPanel path. It does nothing in Grade; in Ranking it presses
	/// the ranking button and forces Lobby without SetState. Option toggles and language buttons
	/// return early. After the switch, closeTap closes 1 + removeCount panels from the top, and
	/// other buttons open targetPannal and add it to activatedPannal if it isn't already there.
	/// </summary>
	[System.Obsolete("StateChanger is deprecated, Please use SetPanleSwitcher.", false)]
	public void StateChanger(LobbyButtonSprite.buttonType buttonType, LobbyPanel.PanalType targetPannal, int id, int subtarget)
	{
		
		int removeCount = 0;
		bool isActive = false;
		
		if (currentState == LobbyManager.UiState.Grade) {
			return;
		} else if (currentState == LobbyManager.UiState.Ranking) {
			Buttons[8].ButtonAction();
			currentState = LobbyManager.UiState.Lobby;
		} 
		
		if (currentState != LobbyManager.UiState.Grade && currentState != LobbyManager.UiState.Ranking) {
			switch (buttonType) {
			case LobbyButtonSprite.buttonType.toggle:
			case LobbyButtonSprite.buttonType.Language:
			case LobbyButtonSprite.buttonType.LanguageSub:
				LobbyPanel languagePanel = SelectPannal(LobbyPanel.PanalType.Option);
				
				switch (buttonType) {
				case LobbyButtonSprite.buttonType.toggle:
					languagePanel.SetToggleAction(subtarget, id);
					bool settingBool = false;
					// id 0 means on. Subtarget 0 is effects, 1 is lighting (applied at once), 2 is
					// airplane mode (saved when Option ends), and 3 is push notifications.
					if (id == 0) {
						settingBool = true;
					} else {
						settingBool = false;
					}
					switch (subtarget) {
					case 0:
						LobbyClassBridge.lobbyControl.SetOptionData("Effect", settingBool, 0f, 0);
						break;
					case 1:
						LobbyClassBridge.lobbyControl.SetOptionData("Light", settingBool, 0f, 0);
						LightOnOff(settingBool);
						break;
					case 2:
						airplaneMode = settingBool;
						break;
					case 3:
						LobbyClassBridge.lobbyControl.SetOptionData("Push", settingBool, 0f, 0);
						LobbyClassBridge.optionManager.ShowPushInfo(settingBool);
						break;
					}
					break;
				case LobbyButtonSprite.buttonType.Language:
					RectTransform checkRect = languagePanel.subPannal.popupRoot.GetComponent<RectTransform>();
					if (languagePanel.subPannal.gameObject.activeSelf) {
						
						languagePanel.StartCoroutine(languagePanel.SetSubPannalAction(false));
						checkRect.anchoredPosition = new Vector2(0f, 0f);
					} else {
						// Opening the list shifts it up by 89 per language, so 5 languages give
						// 445.
						checkRect.anchoredPosition = new Vector2(0f, (LobbyClassBridge.lobbyControl.GetLanguageCount() * 89));
						languagePanel.StartCoroutine(languagePanel.SetSubPannalAction(true));
					}
					break;
				case LobbyButtonSprite.buttonType.LanguageSub:
					// Only the chosen language button is marked on. Its label becomes the panel's
					// info text, and the more-game texts are refreshed.
					for (int i = 0; i < languagePanel.subPannal.buttons.Count; i++) {
						if (i == id) {
							languagePanel.subPannal.buttons[i].SetToggleAction(true);
						} else {
							languagePanel.subPannal.buttons[i].SetToggleAction(false);
						}
					}
					languagePanel.StartCoroutine(languagePanel.SetSubPannalAction(false));
					
					LobbyClassBridge.lobbyControl.SetOptionData("Language", true, 0f, id);
					languagePanel.infoText[0].text = languagePanel.subPannal.buttons[id].buttonTex[0].text;
					moreGameCtr.UpdateLocalTex();
                    if(vCoolingOff != null) {
                        vCoolingOff.UpdateCoolingOffState();
                    }
                    break;
				}
				return;
			case LobbyButtonSprite.buttonType.closeTap:
				// closeTap picks the state to return to from the panel that is closing;
				// removeCount adds extra panels to close.
				if (targetPannal == LobbyPanel.PanalType.PopUp_PurchaseNoChar ||
				    targetPannal == LobbyPanel.PanalType.PopUp_PurchaseNoGold) {
					
					if (targetPannal == LobbyPanel.PanalType.PopUp_PurchaseNoChar) {
						LobbyClassBridge.lobbyControl.SelectBaseRankCharacter();
						LobbyClassBridge.lobbyManager.Buttons[4].ButtonAction();
						LobbyClassBridge.lobbyManager.ChkButtonState();
					}
					
					SetState(LobbyManager.UiState.Lobby);
					removeCount = 1;
				} else if (targetPannal == LobbyPanel.PanalType.PopUp_PurchaseComp) {
					
					LobbyClassBridge.lobbySound.PlayOnListlobbyPopupGoldSucces();
					if (currentState == LobbyManager.UiState.Purchase) {
						removeCount = 1;
						SetState(LobbyManager.UiState.Lobby);
					} else {
						SetState(LobbyManager.UiState.Lobby);
					}
					LobbyClassBridge.lobbyControl.inputBlocker.SetActive(true);
					
				} else if (targetPannal == LobbyPanel.PanalType.RankInfo) {
					if (currentState == LobbyManager.UiState.gradeSingle) {
						SetState(LobbyManager.UiState.Lobby);
					} else {
						// While the grade sequence still has a delay, the first tap only skips the
						// waits. A tap after that, when the delay is 0, moves on to Grade.
						if (gradeInfoDelay != 0) {
							removeCount = -1;
							StopGradeAction();
							return;
						} else {
							SetState(LobbyManager.UiState.Grade);
						}
					}
				} else if (targetPannal == LobbyPanel.PanalType.PopUpCommingSoon) {
					SetState(LobbyManager.UiState.moreGameView);
				} else if (targetPannal == LobbyPanel.PanalType.commercialReward) {
					if (currentState == LobbyManager.UiState.shop) {
						SetState(LobbyManager.UiState.shop);
					} else {
						SetState(LobbyManager.UiState.Lobby);
					}
				} else if (targetPannal == LobbyPanel.PanalType.moreGame) {
					SetState(LobbyManager.UiState.Lobby);
					LobbyClassBridge.lobbyControl.OnMoreGameCancel(currentMoreBtn);
				} else if (targetPannal == LobbyPanel.PanalType.switchPlatform) {
					SetState(LobbyManager.UiState.Option);
				} else if (targetPannal == LobbyPanel.PanalType.Popup_NameChangeWanning) {
					SetState(LobbyManager.UiState.nameChange);
				} else if (targetPannal == LobbyPanel.PanalType.PopUp_Char_Purchase) {
					SetState(LobbyManager.UiState.Lobby);
				} else if (targetPannal == LobbyPanel.PanalType.PopUp_RewardWanning ||
				           targetPannal == LobbyPanel.PanalType.moreGameViewB ||
				           targetPannal == LobbyPanel.PanalType.moreGameView
				) { /** Just Remove **/			} else {
					SetState(LobbyManager.UiState.Lobby);
				}
				
				break;
			case LobbyButtonSprite.buttonType.shopBuy: 
				SetState(LobbyManager.UiState.shop);
				LobbyClassBridge.lobbyControl.SetShopPopupInfo(id);
				break;
			case LobbyButtonSprite.buttonType.closeRankinfo: 
				break;
			case LobbyButtonSprite.buttonType.Shop: 
				SetState(LobbyManager.UiState.shop);
				break;
			case LobbyButtonSprite.buttonType.PurchaseCharacter: 
				SetState(LobbyManager.UiState.Purchase);
				break;
			case LobbyButtonSprite.buttonType.AccecptPurchaseChar: 
				// Known unlock results switch the target to a matching popup. Any other result
				// targets PopUp_Char_Purchase and closes the top panel.
				string unlockResult = LobbyClassBridge.lobbyControl.UnlockSelectedCharacter();
				if (unlockResult == "DifCharEmty") {
					targetPannal = LobbyPanel.PanalType.PopUp_PurchaseNoChar;
				} else if (unlockResult == "NeedMoreGold") {
					targetPannal = LobbyPanel.PanalType.PopUp_PurchaseNoGold;
				} else if(unlockResult == "Purchased") {
					SetState(LobbyManager.UiState.Purchase);
					targetPannal = LobbyPanel.PanalType.PopUp_PurchaseNoGold;
				} else if (unlockResult == "DoNotPurchase") {
					targetPannal = LobbyPanel.PanalType.Popup_PurchaseWanning;
				} else {
					targetPannal = LobbyPanel.PanalType.PopUp_Char_Purchase;
					removeActivePanal(1);
				}
				break;
			case LobbyButtonSprite.buttonType.jumptoShop: 
				SetState(LobbyManager.UiState.shop);
				removeActivePanal(2);
				break;
			case LobbyButtonSprite.buttonType.AccecptShopBuy: 
				SetState(LobbyManager.UiState.shop);
				removeActivePanal(2);
				break;
			case LobbyButtonSprite.buttonType.Setup: 
				SetState(LobbyManager.UiState.Option);
				break;
			case LobbyButtonSprite.buttonType.CharInfo: 
				SetState(LobbyManager.UiState.PlayerInfo);
				break;
			case LobbyButtonSprite.buttonType.None: 	 
				break;
			case LobbyButtonSprite.buttonType.MoreGame: 
				SetState(LobbyManager.UiState.MoreGame);
				break;
			case LobbyButtonSprite.buttonType.Quit:
				GameManager.main.QuitApp(0f);
				break;
			case LobbyButtonSprite.buttonType.jumptoQuit: 
				SetState(LobbyManager.UiState.Quit);
				break;
			case LobbyButtonSprite.buttonType.jumptoPreGrade: 
				SetState(LobbyManager.UiState.PreGradeAction);
				break;
			case LobbyButtonSprite.buttonType.JumpToRank: break;
			case LobbyButtonSprite.buttonType.JumpToGradeSingle: SetState(LobbyManager.UiState.gradeSingle);
				break;
			case LobbyButtonSprite.buttonType.infoArrow:
				// id 0 presses Buttons[2] and any other id presses Buttons[3]; the selected
				// character info is then refreshed.
				if (id == 0) {
					Buttons[2].ButtonAction();
				} else {
					Buttons[3].ButtonAction();
				}
				
				LobbyClassBridge.lobbyControl.SetSelectedCharacterInfo();
				break;
			case LobbyButtonSprite.buttonType.callEvaluatePopup: 
				SetState(LobbyManager.UiState.evaluate);
				LobbyPanel evaluateTargetPannal = SelectPannal(LobbyPanel.PanalType.Popup_evaluate);
				for (int i = 0; i < evaluateTargetPannal.buttons.Count; i++) {
					evaluateTargetPannal.buttons[i].imageGauge.SetActive(false);
				}
				break;
			case LobbyButtonSprite.buttonType.evaluateStar: 
				LobbyPanel evaluateRewardTarget = SelectPannal(LobbyPanel.PanalType.Popup_evaluate);
				removeActivePanal(1);
				if (currentState == LobbyManager.UiState.evaluate) {
					
					
					// Fills stars 0 to id, so id 2 lights the first three.
					for (int i = 0; i < evaluateRewardTarget.buttons.Count; i++) {
						if (i > id) {
							evaluateRewardTarget.buttons[i].imageGauge.SetActive(false);
						} else {
							evaluateRewardTarget.buttons[i].imageGauge.SetActive(true);
						}
					}				
					LobbyClassBridge.lobbyControl.SetEvaluate(id);
				}
				
				SetState(LobbyManager.UiState.Lobby);
				break;
			case LobbyButtonSprite.buttonType.callEvaluateReward: 
				
				break;
			case LobbyButtonSprite.buttonType.switchPlatform: 
				if (SelectButton(LobbyPanel.PanalType.Option, LobbyButtonSprite.buttonType.switchPlatform).isActive == false) {
					SetState(LobbyManager.UiState.switchPlatform);
				}
				break;
			case LobbyButtonSprite.buttonType.shopButton:
				if (SelectPannal(LobbyPanel.PanalType.Shop).buttons[id].isActive == true) {
					LobbyClassBridge.lobbyControl.ShopAction(id);
				}
				break;	
			case LobbyButtonSprite.buttonType.upDate: 
				if (SelectButton(LobbyPanel.PanalType.Option, LobbyButtonSprite.buttonType.upDate).isActive == true) {
					LobbyClassBridge.lobbyControl.DoUpdate();
				}
				break;
			case LobbyButtonSprite.buttonType.activeMoreGame:
				removeActivePanal(2);
				LobbyClassBridge.lobbyControl.CallMoreGame();
				SetState(LobbyManager.UiState.Lobby);
				break;	
			case LobbyButtonSprite.buttonType.jumpToCommecailReward: 
				
				break;	
			case LobbyButtonSprite.buttonType.collectMailReward: 
				LobbyClassBridge.lobbyControl.OpenNRemoveMail(id);
				break;
			case LobbyButtonSprite.buttonType.mailBox: 
				SetState(LobbyManager.UiState.mailBox);
				break;
			case LobbyButtonSprite.buttonType.nameChange: 
				SetState(LobbyManager.UiState.nameChange);
				break;
			case LobbyButtonSprite.buttonType.assignName: 
				string newName = SelectPannal(LobbyPanel.PanalType.nameChange).inputField.text;
				// Applies the same 1 to 50 length rule as SetNameAction; an invalid name opens the
				// warning here.
				if (newName.Length < 1 || newName.Length > 50) {
					LobbyPanel wanningTarget = SelectPannal(LobbyPanel.PanalType.Popup_NameChangeWanning);
					wanningTarget.gameObject.SetActive(true);
					activatedPannal.Add(wanningTarget);
					isActive = true;
				}
				break;
			case LobbyButtonSprite.buttonType.moreGameJumpToGame:
				break;
			case LobbyButtonSprite.buttonType.moreGameView: 
				currentMoreBtn = LobbyControl.MoreGameButton.LeftTop;
				SetState(LobbyManager.UiState.moreGameView);
				LobbyClassBridge.lobbyControl.OnMoreGameButtonClick(LobbyControl.MoreGameButton.LeftTop);
				break;
			case LobbyButtonSprite.buttonType.moreGameViewB:
				SetState(LobbyManager.UiState.moreGameView);
				break;
			case LobbyButtonSprite.buttonType.moreGameViewCat: 
				currentMoreBtn = LobbyControl.MoreGameButton.Cat;
				SetState(LobbyManager.UiState.moreGameView);
				LobbyClassBridge.lobbyControl.OnMoreGameButtonClick(LobbyControl.MoreGameButton.Cat);
				break;
			case LobbyButtonSprite.buttonType.moreGameSubButton:
				if(initailizedMoreGame == false) {
					InstSubPannals(LobbyPanel.PanalType.moreGameView);
					initailizedMoreGame = true;
				}
				LobbyMoreGamePanel targetGame = moreGameList[id];
				LobbyClassBridge.lobbyControl.OnMoreGameLinkClick(currentMoreBtn, targetGame, LobbyControl.moreGameActionType.Link);
				break;
			case LobbyButtonSprite.buttonType.JumptoCommingSoon:
				break;
			case LobbyButtonSprite.buttonType.moreGamePlayVideo:
                if(initailizedMoreGame == false) {
					InstSubPannals(LobbyPanel.PanalType.moreGameView);
					initailizedMoreGame = true;
				}
				LobbyMoreGamePanel targetGame2 = moreGameList[id];
				LobbyClassBridge.lobbyControl.OnMoreGameLinkClick(currentMoreBtn, targetGame2, LobbyControl.moreGameActionType.Video);
				break;
			case LobbyButtonSprite.buttonType.jumpToEvRewardWanning:
				break;
			case LobbyButtonSprite.buttonType.EvaluateV2Close:
				removeActivePanal(1);
				SetState(LobbyManager.UiState.EvaluateV2Close);
				break;
			case LobbyButtonSprite.buttonType.EvaluateV2JumpToAs:
				removeActivePanal(1);
				SetState(LobbyManager.UiState.EvaluateV2JumpToAs);
				break;
			case LobbyButtonSprite.buttonType.callEvaluateRewardV2:
				SetState(LobbyManager.UiState.EvaluateV2);
				break;
			case LobbyButtonSprite.buttonType.EvaluateV2SendOpinion:
				removeActivePanal(1);
				SetState(LobbyManager.UiState.Lobby);
				LobbyClassBridge.lobbyControl.SendOpinion();
				break;
			case LobbyButtonSprite.buttonType.EvaluateV2:
				removeActivePanal(1);
				SetState(LobbyManager.UiState.Lobby);
				LobbyClassBridge.lobbyControl.EvaluateAction();
				break;
			}
			if (buttonType == LobbyButtonSprite.buttonType.closeTap) {
				isActive = false;
			} else if (buttonType == LobbyButtonSprite.buttonType.switchPlatform) {
				if (!lobbyControl.CheckIsGuestLogin()) {
					isActive = true;
					targetPannal = LobbyPanel.PanalType.Option;
				} else {
					isActive = true;
				}
			} else {
				isActive = true;
			}
			LobbyPanel target = SelectPannal(targetPannal);
			if (isActive) {
				if (! activatedPannal.Contains(target)) {
					activatedPannal.Add(target);
				}
			} else {
				removeActivePanal(1 + removeCount);
			}
			StartCoroutine(UIPannalSwitch(target, isActive));
		}
	}

	public void SetCharacterBuyType(JumpCharacterSpec.UnlockMethod unlockMethod, string valueCash, string valueGold)
	{


	}

	/// <summary>
	/// Runs alongside PreGradeAction. Escape skips the remaining waits, and once the state changes,
	/// the defaults of 0.3 s and speed 10 come back for the next sequence.
	/// </summary>
	IEnumerator ChkInput()
	{
		do {
			yield return 0;
			if (Input.GetKeyDown(KeyCode.Escape)) {
				StopGradeAction();
			}
		} while (currentState == LobbyManager.UiState.PreGradeAction);
		gradeInfoDelay = 0.3f;
		gradeAutoTargetSpeed = 10;
	}

	/// <summary>
	/// Zero delay and speed 10000 cut each remaining PreGradeAction step to about one frame.
	/// </summary>
	public void StopGradeAction()
	{
		gradeInfoDelay = 0f;
		gradeAutoTargetSpeed = 10000;
	}

	void _OnQuitInput()
	{
		
	}

	/// <summary>
	/// On allows shaders up to LOD 600 and mesh LOD level 0, the most detailed. Off caps shaders at
	/// 500 and starts meshes at LOD level 1.
	/// </summary>
	void LightOnOff(bool isOn)
	{
		if (isOn) {
			Shader.globalMaximumLOD = 600;
			QualitySettings.maximumLODLevel = 0;
		} else {
			Shader.globalMaximumLOD = 500;
			QualitySettings.maximumLODLevel = 1;
		}
	}

	public void OptionMasterVolumeDiliver() {
		// Slider 1 of the option panel is the master volume.
		float settingValue = SelectPannal(LobbyPanel.PanalType.Option).sliders[1].value;
		LobbyClassBridge.lobbyControl.SetOptionData("MasterVolume", true, settingValue, 0);
	}

	public void OptionMusicVolumeDiliver() {
		// Slider 0 of the option panel is the music volume.
		float settingValue = SelectPannal(LobbyPanel.PanalType.Option).sliders[0].value;
		LobbyClassBridge.lobbyControl.SetOptionData("MusicVolume", true, settingValue, 0);
	}

	/// <summary>
	/// Resizes only the mail list, at 230 per entry, so 3 mails give 690; other types are ignored.
	/// </summary>
	public void ResizeListRect(LobbyPanel.PanalType target, int count)
	{
		RectTransform targetRect = null;
		switch (target) {
		case LobbyPanel.PanalType.mailBox: 
			LobbyPanel tempLobbyPanel = SelectPannal(LobbyPanel.PanalType.mailBox);
			targetRect = tempLobbyPanel.instSubPannlaRoot.GetComponent<RectTransform>();
			targetRect.sizeDelta = new Vector2(targetRect.sizeDelta.x, count * 230);
			break;
		}
	}

	/// <summary>
	/// The trial uses the next-rank character when there is one, otherwise the selected character.
	/// It flags the trial, records that it was used and starts the game.
	/// </summary>
	public void StartTrialCharacter()
	{
		JumpCharacterSpec lNextSpec = lobbyControl.GetNextRankCharacter(lobbyControl.aSelectedCharacterSpec);
	
		if(lNextSpec != null) {
			GameManager.main.vUserData.SetPlayerCharacter(lNextSpec);
		} 
		else {
			GameManager.main.vUserData.SetPlayerCharacter(lobbyControl.aSelectedCharacterSpec);
		}
		
		GameManager.main.SetIsTrialCharacter(true);
		GameManager.main.vUserData.DoneTrialCharacter();
		GameManager.main.StartGame();
	}

	IEnumerator PlayMovie()
	{
		Application.OpenURL("https://youtu.be/o_kdDWi-l_E");
		
		// Covers the lobby with the blind panel and switches to landscape for full-screen
		// playback. It then returns to portrait and removes the blind, with end-of-frame waits
		// between the orientation changes.
		SelectPannal(LobbyPanel.PanalType.blind).gameObject.SetActive(true);
		yield return new WaitForEndOfFrame();
		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;
		Screen.orientation = ScreenOrientation.LandscapeRight;
		
		Handheld.PlayFullScreenMovie("MoreGame_Movie_Sample.mp4", Color.black, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFit);
		yield return new WaitForEndOfFrame();
		yield return null;
		Screen.autorotateToLandscapeLeft = false;
		Screen.autorotateToLandscapeRight = false;
		Screen.orientation = ScreenOrientation.Portrait;
		
		
		yield return new WaitForEndOfFrame();
		SelectPannal(LobbyPanel.PanalType.blind).gameObject.SetActive(false);
	}
	
	
	/// <summary>
	/// Closes up to count panels from the top of activatedPannal, with lastPoint taken once before
	/// the loop. 3 panels and count 2 close indexes 2 and 1; count 5 stops once all three are
	/// closed.
	/// </summary>
	void removeActivePanal(int count)
	{

		int lastPoint = activatedPannal.Count - 1;
		for (int i = 0; i < count; i++)
		{
			if (activatedPannal.Count > 0) {
				int lastCount = lastPoint - i;
				StartCoroutine(UIPannalSwitch(activatedPannal[lastCount], false));
				activatedPannal.Remove(activatedPannal[lastCount]);
			}
		}
	}
}
