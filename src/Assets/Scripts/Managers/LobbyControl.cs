/*
 * Runs the lobby screen: the player's record, the character preview and purchase, the options
 * panel, ad rewards, the rating prompt, accounts and login, and the extra-games panels. Character
 * browsing treats JumpCharacterSpecTable as an index-ordered list. In that list each character
 * type is a contiguous run of ranks, so the prev/next rank and type walks step by index and stop
 * at a type change. aSelectedCharacterSpec is the shared state behind the preview, the lock UI,
 * the unlock request and the in-app purchase. Awake checks references and resets flags, OnEnable
 * subscribes to the ad and extra-games callbacks, and Start fills the record and picks the first
 * character. Coroutines poll the ad service until it is ready and wait for network callbacks by
 * watching mUnlockState.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 로비 클래스
/// </summary>
public class LobbyControl : MonoBehaviour
{
	/// <summary>
	/// Panel and state controller; UnlockSelectedCharacter and _GetOfferWallReward read its
	/// currentState to decide whether to act.
	/// </summary>
	public LobbyManager	vLobbyManager;
	public RankInfo		vRankInfo;
	/// <summary>
	/// Seconds _ShowUnlockEffect waits, after the sound and before hiding the lock objects.
	/// </summary>
	public float		vCharacterUnlockPreDelay = 1.5f;
	/// <summary>
	/// Total seconds from the unlock animator trigger until the unlock object is hidden;
	/// _ShowUnlockEffect spends 1 second of it before refreshing the preview and the rest
	/// afterwards.
	/// </summary>
	public float		vCharacterUnlockShowDelay = 4f;
	public float		vGameStartDelay = 2.5f;

	public AudioSource	vLobbyBgmAudioSource;
	public AudioClip	vLobbyBgmAudioClip;
	public AudioClip	vMoreGameBgmAudioClip;

	public GameObject	vAchievementUpdatedObject;

	public Image		vGradeIcon;
	public RectClampText vUserNameLabel;
	public Text			vUserCoinLabel;
	public Text			vBestHeightLabel;
	public Text			vUsnTextLabel;
	public Text			vVersionInfoText;
	public Text			vEvaluationRewardGoldText;
	public Text			vShopRewardedVideoRewardInfoText;

	/// <summary>
	/// Parent for the instantiated preview character; each new preview is placed at its local
	/// origin.
	/// </summary>
	public Transform	vCharacterRoot;
	/// <summary>
	/// Editor placeholder only; Awake destroys it so the first real preview replaces it.
	/// </summary>
	public GameObject	vDummyCharacterObject;
	/// <summary>
	/// Every label in this array shows the same localized name of the selected character.
	/// </summary>
	public Text[]		vCharacterNameLabels;
	public Text[]		vCharacterPriceTexts;
	public GameObject	vCharacterLockButton;
	/// <summary>
	/// Shown while the selected character is locked; _ShowUnlockEffect hides all of them except
	/// vCharacterUnlockObject.
	/// </summary>
	public GameObject[]	vCharacterLockObjects;
	public GameObject	vCharacterUnlockObject;
	public Animator		vCharacterUnlockAnimator;
	/// <summary>
	/// Looked up once per language in LoadOptionData, so each language button shows its name in its
	/// own language.
	/// </summary>
	public string		vLanguageNameKey = "OptionPanel_LanguageName";
	public string		vOptionGuestLoginLocalizingKey = "OptionPanel_LoginGuest";
	public string		vLoginPlatformGooglePlayLocalizingKey = "OptionPanel_LoginGooglePlay";
	public string		vLoginPlatformGameCenterLocalizingKey = "OptionPanel_LoginGameCenter";
	public string		vPlatformLoginGuideGooglePlayLocalizingKey = "PopUp_SwitchPlatform_InfoGooglePlay";
	public string		vPlatformLoginGuideGameCenterLocalizingKey = "PopUp_SwitchPlatform_InfoGameCenter";
	public string		vAdRewardInfoKey = "AdRewardPopUp_RewardInfo";
	public LocalizingText[]	vLocalizingTexts;

	public Image vJumpRankImage;
	public Image vSpringRankImage;
	public Image vAgilityRankImage;
	/// <summary>
	/// Indexed by the int value of JumpCharacterSpec.StatRank, so it needs one sprite per enum
	/// member, in enum order.
	/// </summary>
	public Sprite[] vRankSprites;

	public LobbyPlayerInfoPopUp vLobbyPlayerInfoPopUp;

	public Text vLoginPlatformText;
	public Text vPlatformLoginGuideText;
	public Text vAdRewardGoldText;
	public Text vAdRewardInfoText;

	public string vInfoMessageGooglePlayNotLoginedLocalizingKey = "InfoMessage_GooglePlayNotLogined";
	public string vInfoMessageGameCenterNotLoginedLocalizingKey = "InfoMessage_GameCenterNotLogined";

	/// <summary>
	/// Active only when GameConfig enables test option buttons; null entries are skipped.
	/// </summary>
	public GameObject[] vTestObjects;
	/// <summary>
	/// Mail count reported by GetCountOfMailList; OpenNRemoveMail lowers it by one per removed
	/// mail.
	/// </summary>
	public int vTestMailCount = 0;

	/// <summary>
	/// The single preview instance; it is destroyed before each new one is created.
	/// </summary>
	private GameObject	mCharacterObject;
	/// <summary>
	/// Last rank chosen for each character type, keyed by aCharacterType.
	/// </summary>
	private Dictionary<int, int> mLastSelectionRankDictionary;
	/// <summary>
	/// Seconds _GetOfferWallReward waits for offer-wall gold to arrive when none is recorded yet.
	/// </summary>
	private const float cOfferWallRewardCheckDelay = 5f;
	/// <summary>
	/// Set when the rating popup is opened; a focus loss while it is set marks
	/// mIsInEvaluationFocus, and GetEvaluateReward clears it.
	/// </summary>
	private bool mIsInEvaluationStarted = false;
	private bool mIsInEvaluationFocus = false;
	/// <summary>
	/// True when the store version is newer; ChkUpdateButtononOff reports it to the lobby manager.
	/// </summary>
	private bool mIsOldVersion = false;
	/// <summary>
	/// Latched true by ChkShopTimer once the offer wall reports availability, and cleared when it
	/// is shown.
	/// </summary>
	private bool mIsOfferWallAvailable = false;
	/// <summary>
	/// Guards ShowOfferWall so only one _ShowOfferWall coroutine polls at a time.
	/// </summary>
	private bool mIsOfferWallShowing = false;
	/// <summary>
	/// Latched like mIsOfferWallAvailable, but for the shop rewarded video.
	/// </summary>
	private bool mIsRewardedVideoAvailable = false;
	/// <summary>
	/// True from the start of _ShowRewardedVideo until the video is viewed or finishes; it disables
	/// the shop buttons.
	/// </summary>
	private bool mIsRewardedVideoShowing = false;
	/// <summary>
	/// Result of an unlock attempt: null while a request is pending, otherwise "No", "DifCharEmty",
	/// "DoNotPurchase", "NeedMoreGold" or "Purchased".
	/// </summary>
	private string mUnlockState;
	/// <summary>
	/// PlayerPrefs key holding the play count the player must pass before the rating popup opens.
	/// </summary>
	private static readonly string cEvaluationDelayCountPrefKey = "cEvaluationDelayCount";
	/// <summary>
	/// PlayerPrefs key holding the day of year the extra-games notice was last shown.
	/// </summary>
	private static readonly string cMoreGameNotiDayOfYearPrefKey = "cMoreGameNotiDayOfYear";
	/// <summary>
	/// PlayerPrefs flag set to 1 after the first extra-games button click, so the one-time
	/// analytics event fires once per device.
	/// </summary>
	private static readonly string cMoreGameButtonClickPrefKey = "cMoreGameButtonClick";
	private static readonly string cMoreGameLinkClickPrefKey = "cMoreGameLinkClick";
	/// <summary>
	/// Number of extra plays added to the current play count before the rating popup may appear.
	/// </summary>
	private const int cEvaluationDelayCount = 3;

	public MoreGameCtr moreGameCtr;
	public UIAccountControll uIAccountControll;

	/// <summary>
	/// Written only through _UpdateSelectedCharacter, which also rebuilds the preview and the lock
	/// UI.
	/// </summary>
	public JumpCharacterSpec aSelectedCharacterSpec
	{
		get;
		private set;
	}

	/// <summary>
	/// Forwards to the ad service's offer-wall state.
	/// </summary>
	public GameFyber.OfferWallState aOfferWallState
	{
		get
		{
			return GameManager.main.vFyber.aOfferWallState;
		}
	}

	// Mono ==========================================================================

	void Awake()
	{
		// Every missing inspector reference is logged and Awake carries on; a later use of that
		// reference will then fail.
		if (vLobbyManager == null)
		{
			Debug.LogError("vLobbyManager is empty - " + this);
		}
		if (vRankInfo == null)
		{
			Debug.LogError("vRankInfo is empty - " + this);
		}
		if (vLobbyBgmAudioSource == null)
		{
			Debug.LogError("vLobbyBgmAudioSource is empty - " + this);
		}
		if (vLobbyBgmAudioClip == null)
		{
			Debug.LogError("vLobbyBgmAudioClip is empty - " + this);
		}
		if (vMoreGameBgmAudioClip == null)
		{
			Debug.LogError("vMoreGameBgmAudioClip is empty - " + this);
		}
		if (vAchievementUpdatedObject == null)
		{
			Debug.LogError("vAchievementUpdatedObject is empty - " + this);
		}
		if (vGradeIcon == null)
		{
			Debug.LogError("vGradeIcon is empty - " + this);
		}
		if (vUserNameLabel == null)
		{
			Debug.LogError("vUserNameLabel is empty - " + this);
		}
		if (vUserCoinLabel == null)
		{
			Debug.LogError("vUserCoinLabel is empty - " + this);
		}
		if (vBestHeightLabel == null)
		{
			Debug.LogError("vBestHeightLabel is empty - " + this);
		}
		if (vUsnTextLabel == null)
		{
			Debug.LogError("vUsnTextLabel is empty - " + this);
		}
		if (vVersionInfoText == null)
		{
			Debug.LogError("vVersionInfoText is empty - " + this);
		}
		if (vEvaluationRewardGoldText == null)
		{
			Debug.LogError("vEvaluationRewardGoldText is empty - " + this);
		}
		if (vShopRewardedVideoRewardInfoText == null)
		{
			Debug.LogError("vShopRewardedVideoRewardInfoText is empty - " + this);
		}
		if (vCharacterRoot == null)
		{
			Debug.LogError("vCharacterRoot is empty - " + this);
		}
		if (vDummyCharacterObject == null)
		{
			Debug.LogError("vDummyCharacterObject is empty - " + this);
		}
		if (vCharacterNameLabels == null)
		{
			Debug.LogError("vCharacterNameLabels is empty - " + this);
		}
		if (vCharacterPriceTexts == null)
		{
			Debug.LogError("vCharacterPriceTexts is empty - " + this);
		}
		if (vCharacterLockButton == null)
		{
			Debug.LogError("vCharacterLockButton is empty - " + this);
		}
		if (vCharacterLockObjects == null)
		{
			Debug.LogError("vCharacterLockObjects is empty - " + this);
		}
		if (vCharacterUnlockObject == null)
		{
			Debug.LogError("vCharacterUnlockObject is empty - " + this);
		}
		if (vCharacterUnlockAnimator == null)
		{
			Debug.LogError("vCharacterUnlockAnimator is empty - " + this);
		}
		if (vJumpRankImage == null)
		{
			Debug.LogError("vJumpRankImage is empty - " + this);
		}
		if (vSpringRankImage == null)
		{
			Debug.LogError("vSpringRankImage is empty - " + this);
		}
		if (vAgilityRankImage == null)
		{
			Debug.LogError("vAgilityRankImage is empty - " + this);
		}
		if (vLobbyPlayerInfoPopUp == null)
		{
			Debug.LogError("vLobbyPlayerInfoPopUp is empty - " + this);
		}
		// _UpdateSelectedCharacter uses StatRank values as indexes into vRankSprites, so the array
		// length is checked against the enum's member count.
		int vRankSpriteLength = Enum.GetValues(typeof(JumpCharacterSpec.StatRank)).Length;
		if (vRankSprites.Length != vRankSpriteLength)
		{
			Debug.LogError("vRankSprites.Length mismatch");
		}
		for (int iRank = 0; iRank < vRankSpriteLength; iRank++)
		{
			if (vRankSprites[iRank] == null)
			{
				Debug.LogError("vRankSprites[iRank] is empty - " + this);
			}
		}
		if (vLoginPlatformText == null)
		{
			Debug.LogError("vLoginPlatformText is empty - " + this);
		}
		if (vPlatformLoginGuideText == null)
		{
			Debug.LogError("vPlatformLoginGuideText is empty - " + this);
		}
		if (vAdRewardGoldText == null)
		{
			Debug.LogError("vAdRewardGoldText is empty - " + this);
		}
		if (vAdRewardInfoText == null)
		{
			Debug.LogError("vAdRewardInfoText is empty - " + this);
		}

		// Test-only objects follow the GameConfig test flag.
		for (int iTestObject = 0; iTestObject < vTestObjects.Length; iTestObject++)
		{
			if (vTestObjects[iTestObject] != null)
			{
				vTestObjects[iTestObject].SetActive(GameConfig.get.aIsTestOptionButton);
			}
		}

		// Removes the placeholder before Start instantiates the real preview under vCharacterRoot.
		Destroy(vDummyCharacterObject);

		// The login texts always use the Google Play keys; ChangeLanguage sets them again after a
		// language switch.
		vLoginPlatformText.text = LocalizingTable.get.GetLocalizingText(vLoginPlatformGooglePlayLocalizingKey);
		vPlatformLoginGuideText.text = LocalizingTable.get.GetLocalizingText(vPlatformLoginGuideGooglePlayLocalizingKey);
		LocalizingText.UpdateLocalizingFont(vLoginPlatformText);
		LocalizingText.UpdateLocalizingFont(vPlatformLoginGuideText);

		// Shows the device's unique identifier, the same value GetLoginId returns.
		vUsnTextLabel.text = "USN : " + SystemInfo.deviceUniqueIdentifier;
		vVersionInfoText.text = GamePatcher.main.aInstalledVersionInfo.vAppVersionLabel;
		vEvaluationRewardGoldText.text = GameConfig.get.aEvaluationRewardGold.ToString();
		vShopRewardedVideoRewardInfoText.text = GameConfig.get.aShopRewardedVideoRewardGold.ToString();

		// The dictionary must exist before Start calls _UpdateSelectedCharacter, which writes to
		// it.
		mLastSelectionRankDictionary = new Dictionary<int, int>();
		// Resets every ad, rating and version flag and the one-shot ranking check each time the
		// component wakes.
		mIsInEvaluationStarted = false;
		mIsInEvaluationFocus = false;
		mIsOldVersion = false;
		mIsOfferWallAvailable = false;
		mIsOfferWallShowing = false;
		mIsRewardedVideoAvailable = false;
		mIsRewardedVideoShowing = false;
		mIsCheckEndOfRankingAction = false;
	}

	void OnEnable()
	{
		// These subscriptions are paired with the removals in OnDisable so that a disabled lobby
		// gets no callbacks.
		GameMoreGame gameMoreGame = GameManager.main.vMoreGame;
		gameMoreGame.aOnMoreGameDownloadedDelegate += _OnMoreGameDownloaded;
		GameFyber gameFyber = GameManager.main.vFyber;
		gameFyber.aOnOfferWallFinishedDelegate += _OnOfferWallFinished;
		gameFyber.aOnRewardedVideoFinishedDelegate += _OnRewardedVideoFinished;
		// Asks the ad service to check for pending currency rewards each time the lobby is
		// enabled.
		gameFyber.CheckVirtualCurrencyRequest();
	}

	void OnDisable()
	{
		// GameManager.main and vFyber are checked for null before unsubscribing.
		if (GameManager.main != null)
		{
			if (GameManager.main.vFyber != null)
			{
				GameFyber gameFyber = GameManager.main.vFyber;
				gameFyber.aOnOfferWallFinishedDelegate -= _OnOfferWallFinished;
				gameFyber.aOnRewardedVideoFinishedDelegate -= _OnRewardedVideoFinished;
			}

			GameMoreGame gameMoreGame = GameManager.main.vMoreGame;
			gameMoreGame.aOnMoreGameDownloadedDelegate -= _OnMoreGameDownloaded;
		}
	}

	void Start()
	{
		// Runs the version check first because it sets mIsOldVersion and asks the lobby manager to
		// refresh the account buttons.
		_UpdateVersionCheckInfo();
		PlayTime.get.AccelTime(false);

		if (GameManager.main == null)
		{
			Debug.LogError("can't find GameManager - " + this);
		}
		_UpdateRecord();
		// Starts on the highest unlocked rank in the saved character's line. Example: if the saved
		// rank is 1 and ranks 1 and 2 are owned, rank 2 is shown. If none of the line is owned,
		// the saved spec itself is used.
		JumpCharacterSpec savedCharacterSpec = GetBestRankUnlockedCharacter(GameManager.main.vUserData.aPlayerCharacterSpec);
		if (savedCharacterSpec == null)
		{
			savedCharacterSpec = GameManager.main.vUserData.aPlayerCharacterSpec;
		}
		_UpdateSelectedCharacter(savedCharacterSpec);

		// Pays out a rewarded video that was viewed before this lobby was created.
		if (GameManager.main.vFyber.aIsUserViewedRewardedVideo)
		{
			RewardRewardedVideo();
		}

		GameManager.main.vAnalytics.LogDayCount();

		// The achievement badge shows only while the game center reports an update.
		vAchievementUpdatedObject.SetActive(GameManager.main.vGameCenter.aIsAchievementUpdated);

		// If the extra-games data is already valid, the downloaded handler is called directly,
		// since its event may have fired before this lobby subscribed.
		if (GameManager.main.vMoreGame.aIsValid)
		{
			_OnMoreGameDownloaded();
		}
	}

	void OnApplicationFocus(bool pHasFocus)
	{
		// The rating flow opens the store, so losing focus while a rating is in progress marks it
		// and regaining focus goes on to the reward step.
		if (pHasFocus == false)
		{
			// 어플리케이션이 포커스를 잃었을 때
			if (mIsInEvaluationStarted == true)
			{
				mIsInEvaluationFocus = true;
			}
		}
		else
		{
			// 어플리케이션이 포커스를 얻었을 때
			if (mIsInEvaluationFocus == true)
			{
				mIsInEvaluationFocus = false;
				_OpenEvaluationRewardPopUp();
			}

			// On every focus gain, pending ad currency is checked again.
			GameManager.main.vFyber.CheckVirtualCurrencyRequest();
		}
	}

	// Command ========================================================================

	public JumpCharacterSpec GetPrevTypeCharacter(JumpCharacterSpec pCharacterSpec)
	{
		// Walks back by index, skipping specs whose balance is invalid and the current type.
		// Example: type A at indexes 2-4 with ranks 1-3, ranks 1 and 2 owned, start from type B at
		// 5. Index 4 resolves to its best owned rank, index 3, which differs, so the walk goes on;
		// index 3 resolves to itself and is returned. With nothing owned, index 4 returns its base
		// rank, index 2.
		int lCharacterIdx = pCharacterSpec.aIdx;
		while (lCharacterIdx > 0)
		{
			JumpCharacterSpec lCharacterSpec = JumpCharacterSpecTable.get.GetSpecByIdx(--lCharacterIdx);
			if (GameManager.main.CheckValidBalance(lCharacterSpec.aBalanceNo) == false)
			{
				continue;
			}

			if (lCharacterSpec.aCharacterType == pCharacterSpec.aCharacterType)
			{
				continue;
			}

			JumpCharacterSpec lResultSpec = GetBestRankUnlockedCharacter(lCharacterSpec);
			if (lResultSpec == null)
			{
				return GetDefaultRankCharacter(lCharacterSpec);
			}
			// A different result means a lower index of the same line holds the best owned rank,
			// so the loop keeps stepping back until it reaches it.
			if (lResultSpec == lCharacterSpec)
			{
				return lCharacterSpec;
			}
		}
		// Null when index 0 is passed without finding another type; the Select callers then keep
		// the current selection.
		return null;
	}

	/// <summary>
	/// Does nothing when no earlier type exists.
	/// </summary>
	public void SelectPrevTypeCharacter()
	{
		JumpCharacterSpec lCharacterSpec = GetPrevTypeCharacter(aSelectedCharacterSpec);
		if (lCharacterSpec != null)
		{
			_UpdateSelectedCharacter(lCharacterSpec);
		}
	}

	/// <summary>
	/// The forward version of GetPrevTypeCharacter. Example: type A at indexes 2-4, ranks 1 and 2
	/// owned, start from index 1 of another type. Index 2 resolves to index 3 and is skipped; index
	/// 3 resolves to itself and is returned. If the first spec of the next line is unowned and
	/// nothing in the line is owned, its base rank is returned.
	/// </summary>
	public JumpCharacterSpec GetNextTypeCharacter(JumpCharacterSpec pCharacterSpec)
	{
		int lCharacterIdx = pCharacterSpec.aIdx;
		while (lCharacterIdx < JumpCharacterSpecTable.get.aSpecCount - 1)
		{
			JumpCharacterSpec lCharacterSpec = JumpCharacterSpecTable.get.GetSpecByIdx(++lCharacterIdx);
			if (GameManager.main.CheckValidBalance(lCharacterSpec.aBalanceNo) == false)
			{
				continue;
			}

			if (lCharacterSpec.aCharacterType == pCharacterSpec.aCharacterType)
			{
				continue;
			}

			JumpCharacterSpec lResultSpec = GetBestRankUnlockedCharacter(lCharacterSpec);
			if (lResultSpec == null)
			{
				return GetDefaultRankCharacter(lCharacterSpec);
			}
			if (lResultSpec == lCharacterSpec)
			{
				return lCharacterSpec;
			}
		}
		return null;
	}

	/// <summary>
	/// For an owned spec, climbs next ranks while each one is owned and returns the last owned spec
	/// before a gap. For an unowned spec, walks down ranks and returns the first owned one, or null
	/// when the base rank is passed without finding one. Example: ranks 1-3 with 1 and 2 owned;
	/// rank 1 or rank 3 both give rank 2.
	/// </summary>
	public JumpCharacterSpec GetBestRankUnlockedCharacter(JumpCharacterSpec pCharacterSpec)
	{
		JumpCharacterSpec lCharacterSpec = pCharacterSpec;
		if (GameManager.main.vUserData.CheckIsCharacterUnlocked(pCharacterSpec))
		{
			while (true)
			{
				JumpCharacterSpec lNextCharacterSpec = GetNextRankCharacter(lCharacterSpec);
				if (lNextCharacterSpec != null && GameManager.main.vUserData.CheckIsCharacterUnlocked(lNextCharacterSpec))
				{
					lCharacterSpec = lNextCharacterSpec;
				}
				else
				{
					return lCharacterSpec;
				}
			}
		}

		// Reached only for an unowned spec; lCharacterSpec then moves down one rank per step.
		while (true)
		{
			JumpCharacterSpec lPrevCharacterSpec = GetPrevRankCharacter(lCharacterSpec);
			if (lPrevCharacterSpec == null)
			{
				return null;
			}
			else if (!GameManager.main.vUserData.CheckIsCharacterUnlocked(lPrevCharacterSpec))
			{
				lCharacterSpec = lPrevCharacterSpec;
			}
			else
			{
				return lPrevCharacterSpec;
			}
		}
	}

	/// <summary>
	/// Follows GetPrevRankCharacter down to the lowest rank of the same type, whether owned or not.
	/// </summary>
	public JumpCharacterSpec GetDefaultRankCharacter(JumpCharacterSpec pCharacterSpec)
	{
		JumpCharacterSpec lCharacterSpec = pCharacterSpec;
		while (true)
		{
			JumpCharacterSpec lPrevCharacterSpec = GetPrevRankCharacter(lCharacterSpec);
			if (lPrevCharacterSpec == null)
			{
				return lCharacterSpec;
			}
			lCharacterSpec = lPrevCharacterSpec;
		}
	}

	public void SelectNextTypeCharacter()
	{
		JumpCharacterSpec lCharacterSpec = GetNextTypeCharacter(aSelectedCharacterSpec);
		if (lCharacterSpec != null)
		{
			_UpdateSelectedCharacter(lCharacterSpec);
		}
	}

	public JumpCharacterSpec GetPrevRankCharacter(JumpCharacterSpec pCharacterSpec)
	{
		// Looks for exactly rank - 1 by scanning back through the table. Specs with an invalid
		// balance are skipped, and the search gives up at the first spec of another type. For rank
		// 1 it looks for 0 and so returns null at the type boundary or at index 0.
		int lRank = pCharacterSpec.aCharacterRank - 1;
		int lCharacterIdx = pCharacterSpec.aIdx;

		while (lCharacterIdx > 0)
		{
			JumpCharacterSpec lCharacterSpec = JumpCharacterSpecTable.get.GetSpecByIdx(--lCharacterIdx);
			if (GameManager.main.CheckValidBalance(lCharacterSpec.aBalanceNo) == false)
			{
				continue;
			}

			// Relies on each type's specs being contiguous in the table; crossing into another
			// type means there is no lower rank.
			if (lCharacterSpec.aCharacterType != pCharacterSpec.aCharacterType)
			{
				return null;
			}
			if (lCharacterSpec.aCharacterRank == lRank)
			{
				return lCharacterSpec;
			}
		}

		return null;
	}

	public void SelectPrevRankCharacter()
	{
		JumpCharacterSpec lCharacterSpec = GetPrevRankCharacter(aSelectedCharacterSpec);
		if (lCharacterSpec != null)
		{
			_UpdateSelectedCharacter(lCharacterSpec);
		}
	}

	public JumpCharacterSpec GetNextRankCharacter(JumpCharacterSpec pCharacterSpec)
	{
		// Looks for exactly rank + 1 going forward, with the same skipping and type-boundary rules
		// as GetPrevRankCharacter, up to the last table index.
		int lRank = pCharacterSpec.aCharacterRank + 1;
		int lCharacterIdx = pCharacterSpec.aIdx;

		while (lCharacterIdx < JumpCharacterSpecTable.get.aSpecCount - 1)
		{
			JumpCharacterSpec lCharacterSpec = JumpCharacterSpecTable.get.GetSpecByIdx(++lCharacterIdx);
			if (GameManager.main.CheckValidBalance(lCharacterSpec.aBalanceNo) == false)
			{
				continue;
			}

			if (lCharacterSpec.aCharacterType != pCharacterSpec.aCharacterType)
			{
				return null;
			}
			if (lCharacterSpec.aCharacterRank == lRank)
			{
				return lCharacterSpec;
			}
		}

		return null;
	}

	public void SelectNextRankCharacter()
	{
		JumpCharacterSpec lCharacterSpec = GetNextRankCharacter(aSelectedCharacterSpec);
		if (lCharacterSpec != null)
		{
			_UpdateSelectedCharacter(lCharacterSpec);
		}
	}

	public JumpCharacterSpec GetBaseRankCharacter(JumpCharacterSpec pCharacterSpec)
	{
		// Steps down ranks until none is left and returns the lowest one; every caller in this
		// class passes aSelectedCharacterSpec.
		JumpCharacterSpec lCharacterSpec = aSelectedCharacterSpec;
		while (true)
		{
			JumpCharacterSpec lPrevCharacterSpec = GetPrevRankCharacter(lCharacterSpec);
			if (lPrevCharacterSpec != null)
			{
				lCharacterSpec = lPrevCharacterSpec;
			}
			else
			{
				return lCharacterSpec;
			}
		}
	}

	/// <summary>
	/// Always reselects, even when already on the base rank, which rebuilds the preview.
	/// </summary>
	public void SelectBaseRankCharacter()
	{
		JumpCharacterSpec lCharacterSpec = GetBaseRankCharacter(aSelectedCharacterSpec);
		_UpdateSelectedCharacter(lCharacterSpec);
	}

	public void UpdateSelectedCharacter()
	{
		_UpdateSelectedCharacter(aSelectedCharacterSpec);
	}

	/// <summary>
	/// Returns true only when the selected character is owned and is saved as the player character.
	/// Otherwise it starts an unlock attempt and returns false, so the caller does not start the
	/// game.
	/// </summary>
	public bool UpdatePlayerCharacterSelection()
	{
		if (!GameManager.main.vUserData.CheckIsCharacterUnlocked(aSelectedCharacterSpec))
		{
			UnlockSelectedCharacter();
			return false;
		}
		GameManager.main.vUserData.SetPlayerCharacter(aSelectedCharacterSpec);
		return true;
	}

	public void UpdateGradeIcon(int pGrade)
	{
		// Loads the grade's icon sprite through the asset manager by the asset key from the grade
		// spec table.
		AssetKey lIconAssetKey = JumpAccountGradeSpecTable.get.FindSpec(pGrade).aIconAssetKey;
		vGradeIcon.sprite = AssetManager.get.Load<Sprite>(lIconAssetKey);
	}

	public string UnlockSelectedCharacter()
	{
		// Needed for the rule that a higher rank can only be bought once the base rank of its line
		// is owned.
		JumpCharacterSpec lBaseSpec = GetBaseRankCharacter(aSelectedCharacterSpec);
		// Cleared so the _RequestUnlockCharacter coroutine waits for the network callback to set a
		// new value.
		mUnlockState = null;

		// Checks run in a fixed order and the first failure wins. Order: not in the Purchase
		// state, already owned, base rank not owned, offline or airplane mode, then not enough
		// gold. Only when all pass is the server request started.
		if (vLobbyManager.currentState != LobbyManager.UiState.Purchase)
		{
			mUnlockState = "No";
		}
		else if (GameManager.main.vUserData.CheckIsCharacterUnlocked(aSelectedCharacterSpec))
		{
			mUnlockState = "No";
		}
		else if (lBaseSpec != aSelectedCharacterSpec && !GameManager.main.vUserData.CheckIsCharacterUnlocked(lBaseSpec))
		{
			mUnlockState = "DifCharEmty";
		}
		else if (GameManager.main.aIsAirplaneModeOn || !GameManager.main.vHttpNetwork.aIsConnected)
		{
			mUnlockState = "DoNotPurchase";
		}
		else if (GameManager.main.vUserData.aGold < aSelectedCharacterSpec.aPriceGold)
		{
			mUnlockState = "NeedMoreGold";
		}
		else
		{
			// The coroutine sets mUnlockState from the request callback, so on this path the
			// return value is null unless that callback has already run.
			StartCoroutine(_RequestUnlockCharacter());
		}

		// Both screen logs run for every attempt, whatever the outcome.
		GameManager.main.vAnalytics.LogScreen("CharacterUnlock_" + aSelectedCharacterSpec.aSpecNo);
		GameManager.main.vAnalytics.LogScreen(GameManager.main.vLobbySceneName);

		return mUnlockState;
	}

	public void TestSelectedCharacter()
	{
		// Free play of a locked character is allowed only when the GameConfig test flag is on.
		if (GameConfig.get.aIsTestFreePlay == false)
		{
			return;
		}
		GameManager.main.vUserData.SetPlayerCharacter(aSelectedCharacterSpec);
		GameManager.main.StartGame();
	}

	public void ChangeGold(GameNetworkProtocol.GoldChangeType pGoldChangeType, int pGold)
	{
		// Applies the change, saves right away, then updates the coin label; callers pass a
		// negative amount to spend.
		GameManager.main.vUserData.ChangeGold(pGoldChangeType, pGold);
		GameManager.main.SavePlay();
		vUserCoinLabel.text = GameManager.main.vUserData.aGold.ToString();
	}

	public void ChangeLanguage(LocalizingLanguage pLocalizingLanguage)
	{
		GameManager.main.SetLocalizingLanguage(pLocalizingLanguage);
		GameManager.main.SavePlay();

		// Re-localizes every text the lobby manager tracks: panel texts, rank panels, rank reward
		// panels, extra-games entries and this class's own list. It then sets the character name
		// labels and the login texts again, since they are filled from keys rather than
		// LocalizingText components.
		for (int iUiPanel = 0; iUiPanel < vLobbyManager.uiPanels.Count; iUiPanel++)
		{
			foreach (LocalizingText text in vLobbyManager.uiPanels[iUiPanel].localText)
			{
				text.UpdateText();
			}
		}
		for (int iUiPanel = 0; iUiPanel < vLobbyManager.rankPanelList.Count; iUiPanel++)
		{
			foreach (LocalizingText text in vLobbyManager.rankPanelList[iUiPanel].localizingTexts)
			{
				text.UpdateText();
			}
		}
		for (int iUiPanel = 0; iUiPanel < vLobbyManager.rankRewardPanelList.Count; iUiPanel++)
		{
			vLobbyManager.rankRewardPanelList[iUiPanel].UpdateLocalizingTexts();
		}
		for (int iUiPanel = 0; iUiPanel < vLobbyManager.moreGameList.Count; iUiPanel++)
		{
			vLobbyManager.moreGameList[iUiPanel].UpdateLocalizingTexts();
		}
		for (int iLocalizingText = 0; iLocalizingText < vLocalizingTexts.Length; iLocalizingText++)
		{
			if (vLocalizingTexts[iLocalizingText] != null)
			{
				vLocalizingTexts[iLocalizingText].UpdateText();
			}
		}
		for (int iCharacter = 0; iCharacter < vCharacterNameLabels.Length; iCharacter++)
		{
			vCharacterNameLabels[iCharacter].text = LocalizingTable.get.GetLocalizingText(aSelectedCharacterSpec.aLabelKey);
			LocalizingText.UpdateLocalizingFont(vCharacterNameLabels[iCharacter]);
		}

		vLoginPlatformText.text = LocalizingTable.get.GetLocalizingText(vLoginPlatformGooglePlayLocalizingKey);
		vPlatformLoginGuideText.text = LocalizingTable.get.GetLocalizingText(vPlatformLoginGuideGooglePlayLocalizingKey);
		LocalizingText.UpdateLocalizingFont(vLoginPlatformText);
		LocalizingText.UpdateLocalizingFont(vPlatformLoginGuideText);

		// 언어변경에 따른 무브 게임 새로고침
		if (LobbyClassBridge.moreGameActor.localInfo != null)
		{
			// Also updates the extra-games actor's texts when it has local info.
			LobbyClassBridge.moreGameActor.localInfo.UpdateText();
		}
	}

	public bool CheckOfferWallAvailable()
	{
		return GameManager.main.vFyber.CheckOfferWallAvailable();
	}

	public string GetOfferWallRemainingTimeString()
	{
		return GameManager.main.vFyber.GetOfferWallRemainingTimeString();
	}

	public void ShowOfferWall()
	{
		// A call made while the offer wall is already being prepared is ignored.
		if (!mIsOfferWallShowing)
		{
			StartCoroutine(_ShowOfferWall());
		}
	}

	public void ShowRewardedVideo(GameFyber.RewardedVideoType pRewardedVideoType)
	{
		// A call made while a rewarded video is in progress is ignored.
		if (!mIsRewardedVideoShowing)
		{
			StartCoroutine(_ShowRewardedVideo(pRewardedVideoType));
		}
	}

	public bool CheckUserViewedRewardedVideo()
	{
		return GameManager.main.vFyber.aIsUserViewedRewardedVideo;
	}

	public bool CheckRewardedVideoAvailable()
	{
		return GameManager.main.vFyber.CheckRewardedVideoAvailable(GameFyber.RewardedVideoType.Shop);
	}

	public string GetRewardedVideoRemainingTimeString()
	{
		return GameManager.main.vFyber.GetRewardedVideoRemainingTimeString(GameFyber.RewardedVideoType.Shop);
	}

	public void RewardRewardedVideo()
	{
		// Pays only when the ad service says a video was viewed, then resets the service's video
		// state after granting the gold.
		if (!GameManager.main.vFyber.aIsUserViewedRewardedVideo)
		{
			return;
		}
		ChangeGold(GameNetworkProtocol.GoldChangeType.ShopRewardedVideoReward, GameManager.main.vFyber.aRewardedVideoRewardGold);
		GameManager.main.vFyber.ResetRewardedVideo();
	}

	public void ShowInterstitial()
	{
		// A state other than Ready is only logged; the show call is made in every case.
		if (GameManager.main.vFyber.aInterstitialState != GameFyber.InterstitialState.Ready)
		{
			Debug.Log("OpenInterstitial() GameManager.main.vFyber.aInterstitialState=" + GameManager.main.vFyber.aInterstitialState);
		}
		GameManager.main.vFyber.ShowInterstitial();
	}

	// Private ========================================================================

	void _UpdateRecord()
	{
		// Fills the name, gold and best-height labels; the height gets an "m" suffix.
		vUserNameLabel.text = GameManager.main.vUserData.aDisplayName;
		vUserCoinLabel.text = GameManager.main.vUserData.aGold.ToString();
		vBestHeightLabel.text = GameManager.main.vUserData.aPlayerRecord.aBestHeight.ToString() + "m";
	}

	void _UpdateSelectedCharacter(JumpCharacterSpec pCharacterSpec)
	{
		// The new spec is stored first, because the helpers called below read
		// aSelectedCharacterSpec rather than the parameter.
		aSelectedCharacterSpec = pCharacterSpec;

		// Removing and re-adding keeps one entry per type holding the newest rank.
		if (mLastSelectionRankDictionary.ContainsKey(pCharacterSpec.aCharacterType))
		{
			mLastSelectionRankDictionary.Remove(pCharacterSpec.aCharacterType);
		}
		mLastSelectionRankDictionary.Add(pCharacterSpec.aCharacterType, pCharacterSpec.aCharacterRank);

		// Only one preview exists at a time; the old one is destroyed before the new one is made.
		if (mCharacterObject != null)
		{
			Destroy(mCharacterObject);
		}
		AssetKey lPrefabAssetKey = aSelectedCharacterSpec.aLobbyPrefabAssetKey;
		// Specs without a lobby prefab fall back to their dummy prefab.
		if (lPrefabAssetKey == null)
		{
			lPrefabAssetKey = aSelectedCharacterSpec.aDummyPrefabAssetKey;
		}

		mCharacterObject = AssetManager.get.InstantiateObject<GameObject>(lPrefabAssetKey);
		Transform lCharacterTransform = mCharacterObject.transform;
		// Assigning the parent keeps the world pose, so local position, rotation and scale are
		// reset to place the model at the root's origin.
		lCharacterTransform.parent = vCharacterRoot;
		lCharacterTransform.localPosition = Vector3.zero;
		lCharacterTransform.localRotation = Quaternion.identity;
		lCharacterTransform.localScale = Vector3.one;

		// Drops any trail points the new model recorded before it was moved under vCharacterRoot.
		ClearTrailRenderers();

		for (int iCharacter = 0; iCharacter < vCharacterNameLabels.Length; iCharacter++)
		{
			if (vCharacterNameLabels[iCharacter] != null)
			{
				vCharacterNameLabels[iCharacter].text = LocalizingTable.get.GetLocalizingText(aSelectedCharacterSpec.aLabelKey);
				LocalizingText.UpdateLocalizingFont(vCharacterNameLabels[iCharacter]);
			}
		}

		// The three stat images map StatRank values straight to sprite indexes.
		vJumpRankImage.sprite = vRankSprites[(int)aSelectedCharacterSpec.aInfoJumpRank];
		vSpringRankImage.sprite = vRankSprites[(int)aSelectedCharacterSpec.aInfoSpringRank];
		vAgilityRankImage.sprite = vRankSprites[(int)aSelectedCharacterSpec.aInfoAgilityRank];

		// Locked state drives the lock button, trial button, lock objects, prices and
		// purchase-type buttons below; the unlock object is hidden only when locked.
		bool lIsLocked = (GameManager.main.vUserData.CheckIsCharacterUnlocked(aSelectedCharacterSpec) == false);
		if (lIsLocked)
		{
			vCharacterUnlockObject.SetActive(false);
		}
		vCharacterLockButton.SetActive(lIsLocked);
		vTrialCharacterButton.gameObject.SetActive(lIsLocked);

		for (int iCharacter = 0; iCharacter < vCharacterLockObjects.Length; iCharacter++)
		{
			if (vCharacterLockObjects[iCharacter] != null)
			{
				vCharacterLockObjects[iCharacter].SetActive(lIsLocked);
			}
		}
		if (lIsLocked)
		{
			for (int iCharacterPrice = 0; iCharacterPrice < vCharacterPriceTexts.Length; iCharacterPrice++)
			{
				if (vCharacterPriceTexts[iCharacterPrice] != null)
				{
					// A price of 0 or less shows the localized "free" text instead of a number.
					string lCachPrice = LocalizingTable.get.GetLocalizingText("ShopPurchasePanel_Free");
					if (aSelectedCharacterSpec.aPriceGold > 0)
					{
						lCachPrice = aSelectedCharacterSpec.aPriceGold.ToString();
					}
					vCharacterPriceTexts[iCharacterPrice].text = lCachPrice;
				}
			}

			// Picks which purchase button to show from the spec's unlock method.
			CheckCharacterByingType(pCharacterSpec.aUnlockMethod, pCharacterSpec.aIdx);
		}
		SetCostumeLobbyInfoOnOff(pCharacterSpec.aIdx);

		// Costume state: BothLock when nothing in the line is owned, CostumeLock when the best
		// owned rank is 1, and BothUnlock when a higher rank is owned.
		JumpCharacterSpec lUnlockedSpec = GetBestRankUnlockedCharacter(aSelectedCharacterSpec);
		LobbyControl.CostumeState value;
		if (lUnlockedSpec != null)
		{
			value = (lUnlockedSpec.aCharacterRank == 1) ? LobbyControl.CostumeState.CostumeLock : LobbyControl.CostumeState.BothUnlock;
		}
		else
		{
			value = LobbyControl.CostumeState.BothLock;
		}
		LobbyClassBridge.lobbyManager.SetUpgradeButtonOnOff(value);
	}

	void ClearTrailRenderers()
	{
		if (mCharacterObject == null)
		{
			return;
		}
		// Clears every trail renderer under the preview; it returns early when there is no preview
		// or no trails.
		TrailRenderer[] lTrailRenderers = mCharacterObject.GetComponentsInChildren<TrailRenderer>();
		if (lTrailRenderers.Length == 0)
		{
			return;
		}
		for (int lIndex = 0; lIndex < lTrailRenderers.Length; lIndex++)
		{
			lTrailRenderers[lIndex].Clear();
		}
	}

	void _OpenCharacterUnlockPopUp()
	{
		Debug.Log("이 때 캐릭터 잠금 해제 팝업 창을 엽니다.");
	}

	IEnumerator _ShowUnlockEffect()
	{
		// isOnEvent is set for the whole effect and cleared only after the final wait.
		vLobbyManager.isOnEvent = true;
		LobbyClassBridge.lobbySound.PlayOnListlobbyvSfxLevel();
		yield return new WaitForSeconds(vCharacterUnlockPreDelay);

		// The spec is captured so the cleanup at the end runs only if the player has not switched
		// characters during the effect.
		JumpCharacterSpec lUnlockEffectCharacterSpec = aSelectedCharacterSpec;

		// Hides the lock visuals but leaves vCharacterUnlockObject, which plays the unlock
		// animation.
		for (int iCharacter = 0; iCharacter < vCharacterLockObjects.Length; iCharacter++)
		{
			if (vCharacterLockObjects[iCharacter] != null && vCharacterLockObjects[iCharacter] != vCharacterUnlockObject)
			{
				vCharacterLockObjects[iCharacter].SetActive(false);
			}
		}
		// Starts the animator's "finish" transition, then waits one second before switching
		// panels.
		vCharacterUnlockAnimator.SetTrigger("finish");
        Debug.Log("Lock");
		yield return new WaitForSeconds(1f);

		// Turns input back on, refreshes the buttons and moves to the player-info popup.
		inputBlocker.SetActive(false);
		LobbyClassBridge.lobbyManager.ChkButtonState();
        LobbyClassBridge.lobbyManager.SetPanelSwitcher(LobbyManager.PanalType.PopUpPlayerInfo, LobbyManager.RemoveType.All, 0);
        LobbyClassBridge.lobbyManager.SetState(LobbyManager.UiState.PlayerInfo);
		// Rebuilds the preview; the character is owned now, so the lock UI and buttons go away.
		_UpdateSelectedCharacter(aSelectedCharacterSpec);

		// This wait plus the 1 second above adds up to vCharacterUnlockShowDelay after the
		// trigger: 1 + 3 = 4 seconds with the defaults.
		yield return new WaitForSeconds(vCharacterUnlockShowDelay - 1f);
		vLobbyManager.isOnEvent = false;
		// Hides the unlock object and the purchase popup root only if the same character is still
		// selected.
		if (lUnlockEffectCharacterSpec == aSelectedCharacterSpec)
		{
			vCharacterUnlockObject.SetActive(false);

			vLobbyManager.uicontents.actor[LobbyPanel.PanalType.PopUp_PurchaseLobby.ToString() + ContentCollector.ContentMainIndex.Root.ToString()].SetActive(false);
		}
	}

	public IEnumerator _RequestUnlockCharacter()
	{
		// Sends the unlock record with the price, the current gold, the spec number and the unlock
		// type. An in-app unlock sends the stored receipt string; any other type sends a fixed
		// text.
		GameManager.main.aNetworkProtocol.Request_RecordCharacter(
			DateTime.Now,
			aSelectedCharacterSpec.aCharacterCode,
			GameNetworkProtocol.CharacterChangeType.Unlock,
			aSelectedCharacterSpec.aPriceGold,
			GameManager.main.vUserData.aGold,
			aSelectedCharacterSpec.aSpecNo,
			mCurrentCharacterUnlockType,
			mCurrentCharacterUnlockType == GameNetworkProtocol.CharacterUnlockType.IAB ? mBribevelIABReceipt : "mobile finger jump",
			null,
			delegate (string pError, object pUserInfo)
			{
				// An empty error means success. The reply's GOLD value is the server's balance,
				// and the difference is applied so local gold matches it. Example: local 500 and
				// server 200 give a change of -300.
				if (string.IsNullOrEmpty(pError))
				{
					Dictionary<string, object> lUserInfo = (Dictionary<string, object>)pUserInfo;
					int lGold = int.Parse(lUserInfo["GOLD"].ToString());
					ChangeGold(GameNetworkProtocol.GoldChangeType.CharacterUnlock, (lGold - GameManager.main.vUserData.aGold));
					// The character is unlocked before the effect starts, so the effect's refresh
					// sees it as owned.
					GameManager.main.vUserData.UnlockCharacter(aSelectedCharacterSpec);
					StartCoroutine(_ShowUnlockEffect());
					mUnlockState = "Purchased";

					vLobbyManager.SetPanelSwitcher(LobbyManager.PanalType.PopUp_PurchaseComp, LobbyManager.RemoveType.All, 0);
					vLobbyManager.SetState(LobbyManager.UiState.PurchaseComp);
				}
				else
				{
					// A failed request only sets the state; gold and ownership are left as they
					// are.
					mUnlockState = "No";
				}
				if (mCurrentCharacterUnlockType == GameNetworkProtocol.CharacterUnlockType.IAB)
				{
					// For in-app unlocks, the store purchase is finished on success or when the
					// error parses to 106. Its transaction and pay ids are read from the stored
					// receipt JSON.
					if (string.IsNullOrEmpty(pError) || int.Parse(pError) == 106)
					{
						CombatJson.JSONObject pReceipt = new CombatJson.JSONObject(mBribevelIABReceipt);
						Debug.Log("Character Unlock FinishPurchase : " + pReceipt.ToString());
						GameManager.main.vSelleDor.FinishPurchase(pReceipt.GetField("transaction_id").s, pReceipt.GetField("pay_id").s);
					}
				}
				return;
			});
		// Blocks until the callback above sets mUnlockState; the analytics unlock event is logged
		// only after a successful purchase.
		yield return new WaitUntil(() => mUnlockState != null);
		if (string.Compare(mUnlockState, "Purchased") == 0)
		{
			GameManager.main.vAnalytics.LogCharacterUnlock(aSelectedCharacterSpec);
		}
	}

	void _UpdateVersionCheckInfo()
	{
		// 선택된 다운로드가 없는 경우에는 Version Check가 선행이 되지 않으므로 Show 하지 않는다.
		if (GamePatcher.main.aInstalledVersionInfo == null)
		{
			return;
		}

		if (GamePatcher.main.aIsLatestVersion == true)
		{
			vVersionInfoText.text = GamePatcher.main.aInstalledVersionInfo.vAppVersionLabel;
			_EnableVersionUpdateButton(false);
		}
		else
		{
			// Store update is offered when either the installed major or minor patch number is
			// lower than the patch info's. Example: installed 1.5 against 1.6 enables the button.
			if (GamePatcher.main.aInstalledVersionInfo.vAppMajorPatchVersion < GamePatcher.main.aPatchVersionInfo.vAppMajorPatchVersion ||
				GamePatcher.main.aInstalledVersionInfo.vAppMinorPatchVersion < GamePatcher.main.aPatchVersionInfo.vAppMinorPatchVersion)
			{
				// 스토어 업데이트 유도
				_EnableVersionUpdateButton(true);
			}
			else
			{
				_EnableVersionUpdateButton(false);
			}
		}
	}

	IEnumerator _CallEvaluatePopup()
	{
		// Waits one frame before opening the popup.
		yield return null;

		// The flag lets OnApplicationFocus notice the trip to the store. A star value of -1 makes
		// aEvaluationStar non-zero, so ChkEndofRankingAction will not prompt again.
		mIsInEvaluationStarted = true;
		GameManager.main.vUserData.SetEvaluationStar(-1);
		GameManager.main.SavePlay();

		CallEvaluateV2();
	}

	void _OpenEvaluationRewardPopUp()
	{
	}
		
	void _OnOfferWallFinished(bool pIsFinidhed)
	{
		// Each finish event starts its own reward coroutine.
		StartCoroutine(_GetOfferWallReward(pIsFinidhed));
	}

	IEnumerator _GetOfferWallReward(bool pIsFinidhed)
	{
		Debug.LogWarning("_GetOfferWallReward() pIsFinidhed=" + pIsFinidhed);
		// Whether to warn about a missing reward is decided now, from the service flag and whether
		// the wall finished.
		bool lIsCheckOfferWallReward = GameManager.main.vFyber.aIsCheckOfferWallReward && pIsFinidhed;

		// When no gold is recorded yet, it gives the service 5 seconds for the reward to come in
		// before deciding.
		if (GameManager.main.vFyber.aOfferWallRewardGold <= 0)
		{
			yield return new WaitForSeconds(cOfferWallRewardCheckDelay);
		}

		// Waits until the lobby is in the Lobby or shop state so that the reward popup does not
		// cover another panel.
		while (vLobbyManager.currentState != LobbyManager.UiState.Lobby && vLobbyManager.currentState != LobbyManager.UiState.shop)
		{
			yield return null;
		}

		Debug.LogWarning("_GetOfferWallReward() GameManager.main.vFyber.aOfferWallRewardGold=" + GameManager.main.vFyber.aOfferWallRewardGold);

		// Reads the amount once, grants it, resets the service and shows the reward popup with
		// that amount.
		if (GameManager.main.vFyber.aOfferWallRewardGold > 0)
		{
			int pRewardGold = GameManager.main.vFyber.aOfferWallRewardGold;
			ChangeGold(GameNetworkProtocol.GoldChangeType.OfferWallReward, pRewardGold);
			GameManager.main.vFyber.ResetOfferWall();
			CommercialComp(pRewardGold);
		}
		else
		{
			Debug.LogWarning("_GetOfferWallReward() GameManager.main.vFyber.aIsCheckOfferWallReward=" + GameManager.main.vFyber.aIsCheckOfferWallReward);
			// No gold arrived; the warning popup opens only if the wall finished and the service
			// was checking for a reward.
			if (lIsCheckOfferWallReward)
			{
				CallEvaluateRewardWanning();
			}
		}
	}

	IEnumerator _ShowOfferWall()
	{
		// Requests the offer wall every frame until the service reports Ready, then shows it.
		mIsOfferWallShowing = true;
		while (GameManager.main.vFyber.aOfferWallState != GameFyber.OfferWallState.Ready)
		{
			GameManager.main.vFyber.RequestOfferWall();
			yield return null;
		}
		// Clears the latch so ChkShopTimer checks availability again after this showing.
		mIsOfferWallAvailable = false;
		mIsOfferWallShowing = false;
		GameManager.main.vFyber.ShowOfferWall();
	}

	IEnumerator _ShowRewardedVideo(GameFyber.RewardedVideoType pRewardedVideoType)
	{
		// Requests a video every frame until one is Ready, shows it with the given type, then
		// waits for the viewed flag before releasing the guard.
		mIsRewardedVideoShowing = true;
		while (GameManager.main.vFyber.aRewardedVideoState != GameFyber.RewardedVideoState.Ready)
		{
			GameManager.main.vFyber.RequestRewardedVideo();
			yield return null;
		}
		mIsRewardedVideoAvailable = false;
		GameManager.main.vFyber.ShowRewardedVideo(pRewardedVideoType);
		// _OnRewardedVideoFinished may clear mIsRewardedVideoShowing earlier than this loop does.
		while (!GameManager.main.vFyber.aIsUserViewedRewardedVideo)
		{
			yield return null;
		}
		mIsRewardedVideoShowing = false;
	}

	void _OnRewardedVideoFinished(bool pIsFinidhed)
	{
		// Pays the video's gold when the service reports any, resets the service and shows the
		// reward popup; with zero gold it only releases the guard.
		mIsRewardedVideoShowing = false;
		if (GameManager.main.vFyber.aRewardedVideoRewardGold > 0)
		{
			int pRewardGold = GameManager.main.vFyber.aRewardedVideoRewardGold;
			ChangeGold(GameNetworkProtocol.GoldChangeType.ShopRewardedVideoReward, pRewardGold);
			GameManager.main.vFyber.ResetRewardedVideo();
			CommercialComp(pRewardGold);
		}
	}
	void _EnableVersionUpdateButton(bool pIsEnable)
	{
		// Stores the result and has the lobby manager recheck its account and update buttons,
		// which read it through ChkUpdateButtononOff.
		mIsOldVersion = pIsEnable;
		vLobbyManager.ChkAccountState();
	}

	public void SetShopPopupInfo(int id)
	{
		// id indexes the shop item table directly; infoText[0] gets the cash price and infoText[1]
		// the gold amount.
		JumpShopItemSpec lItemSpec = JumpShopItemSpecTable.get.aSpecs[id];

		LobbyPanel panel=vLobbyManager.SelectPannal(LobbyPanel.PanalType.PopUp_Shop_Purchase);
		panel.infoText[0].text = lItemSpec.aCashPrice.ToString();
		panel.infoText[1].text = lItemSpec.aGoldAmount.ToString();
	}

	public void LoadOptionData()
	{
		LobbyPanel getPanel=LobbyClassBridge.lobbyManager.SelectPannal(LobbyPanel.PanalType.Option);
		// Slider 0 is music volume and slider 1 is master volume.
		getPanel.sliders[0].value = SoundManager.main.aMusicVolume;
		getPanel.sliders[1].value = SoundManager.main.aMasterVolume;
		//set Toggles
		if(GameManager.main.aIsEffectOn)
		{
			// Each option is a pair of toggles: A is on and B is off. Index 0 is effects, 1 is
			// light, 2 is airplane mode and 3 is push.
			getPanel.buttonToggleA[0].SetToggleAction(true);
			getPanel.buttonToggleB[0].SetToggleAction(false);
		}
		else
		{
			getPanel.buttonToggleA[0].SetToggleAction(false);
			getPanel.buttonToggleB[0].SetToggleAction(true);
		}
		if(GameManager.main.aIsLightOn)
		{
			getPanel.buttonToggleA[1].SetToggleAction(true);
			getPanel.buttonToggleB[1].SetToggleAction(false);
		}
		else
		{
			getPanel.buttonToggleA[1].SetToggleAction(false);
			getPanel.buttonToggleB[1].SetToggleAction(true);
		}
		if(GameManager.main.aIsAirplaneModeOn)
		{
			getPanel.buttonToggleA[2].SetToggleAction(true);
			getPanel.buttonToggleB[2].SetToggleAction(false);
		}
		else
		{
			getPanel.buttonToggleA[2].SetToggleAction(false);
			getPanel.buttonToggleB[2].SetToggleAction(true);
		}
		if(GameManager.main.vLocalNotificationMgr.aIsPushAllow)
		{
			getPanel.buttonToggleA[3].SetToggleAction(true);
			getPanel.buttonToggleB[3].SetToggleAction(false);
		}
		else
		{
			getPanel.buttonToggleA[3].SetToggleAction(false);
			getPanel.buttonToggleB[3].SetToggleAction(true);
		}
		//set LanguageChangeList
		int getLanguage = (int)LocalizingTable.get.aLanguage;

		LobbySubPanel lLanguageButtonPanel = getPanel.subPannal;
		if (lLanguageButtonPanel.buttons.Count != 7)
		{
			Debug.LogError("mismatch lLanguageButtonPanel.buttons.Count - " + this);
		}
		// Button index equals the LocalizingLanguage value; only the button for the current
		// language is toggled on. Seven buttons are expected, the count GetLanguageCount returns.
		for (int iLanguage = 0; iLanguage < lLanguageButtonPanel.buttons.Count; iLanguage++)
		{
			lLanguageButtonPanel.buttons[iLanguage].buttonTex[0].text = LocalizingTable.get.GetLocalizingText(vLanguageNameKey, (LocalizingLanguage)iLanguage);
			LocalizingText.UpdateLocalizingFont(lLanguageButtonPanel.buttons[iLanguage].buttonTex[0]);
			lLanguageButtonPanel.buttons[iLanguage].SetToggleAction(iLanguage == getLanguage);
		}
		// infoText[0] shows the current language's name.
		getPanel.infoText[0].text = LocalizingTable.get.GetLocalizingText(vLanguageNameKey, LocalizingTable.get.aLanguage);
		LocalizingText.UpdateLocalizingFont(getPanel.infoText[0]);
	}

	public void SetOptionData(string type, bool onOff, float value, int index)
	{
		LobbyPanel option = LobbyClassBridge.lobbyManager.SelectPannal(LobbyPanel.PanalType.Option);
		// Dispatches on the type string from the UI; an unknown type does nothing.
		switch (type)
		{
		case "MasterVolume":
			SoundManager.main.SetMasterVolume(value);
			// At zero volume the icon is tinted greyish. Icon 1 belongs to master volume and icon
			// 0 to music.
			if (value <= 0f)
			{
				option.icons[1].color = new Color(0.525f, 0.462f, 0.462f, 1f);
			}
			else
			{
				option.icons[1].color = new Color(1f, 1f, 1f, 1f);
			}
			break;
		case "MusicVolume":
			SoundManager.main.SetMusicVolume(value);
			if (value <= 0f)
			{
				option.icons[0].color = new Color(0.525f, 0.462f, 0.462f, 1f);
			}
			else
			{
				option.icons[0].color = new Color(1f, 1f, 1f, 1f);
			}
			break;
		case "Effect":
			// Effect, light, airplane mode and push changes are saved as soon as they are made.
			GameManager.main.SetEffectOption(onOff);
			GameManager.main.SavePlay();
			break;
		case "Light":
			GameManager.main.SetLightOption(onOff);
			GameManager.main.SavePlay();
			break;
		case "AirPlane":
			GameManager.main.SetAirplaneModeOption(onOff);
			GameManager.main.SavePlay();
			break;
		case "Language":
			// index is cast to LocalizingLanguage, the same order as the language buttons.
			ChangeLanguage((LocalizingLanguage)index);
			option.infoText[0].text = LocalizingTable.get.GetLocalizingText(vLanguageNameKey, LocalizingTable.get.aLanguage);
			LocalizingText.UpdateLocalizingFont(option.infoText[0]);
			break;
		case "Push":
			GameManager.main.vLocalNotificationMgr.aIsPushAllow = onOff;
			GameManager.main.SavePlay();
			break;
		}
	}

	public void SetSelectedCharacterInfo()
	{
		vLobbyPlayerInfoPopUp.UpdateCharacterInfo();
	}

	public void CallMoreGame()
	{
		Application.OpenURL(GameConfig.get.aMoreGameUrlAndroid);
	}
	public void CallUpdate()
	{
		Application.OpenURL(GameConfig.get.aUpdateUrlAndroid);
	}

	public void CallEvaluatePopup()
	{
		StartCoroutine(_CallEvaluatePopup());
	}

	public void GetEvaluateReward()
	{
		mIsInEvaluationStarted = false;
		ChangeGold(GameNetworkProtocol.GoldChangeType.AppEvaluationReward, GameConfig.get.aEvaluationRewardGold);
	}

	public void DevGetGold()
	{
		ChangeGold(GameNetworkProtocol.GoldChangeType.AppEvaluationReward, -100000);
	}

	public void SetEvaluate(int pStarIdx)
	{
		// pStarIdx is zero-based; index 4 is a 5-star rating.
		int lStarCount = pStarIdx + 1;
		GameManager.main.vUserData.SetEvaluationStar(lStarCount);
		GameManager.main.SavePlay();
		GameManager.main.vAnalytics.LogEvaluationStar(lStarCount);
		// A rating at or above the GameConfig threshold opens the store rating page.
		if (lStarCount >= GameConfig.get.aEvaluationStarCount)
		{
			Application.OpenURL(GameConfig.get.aEvaluationUrlAndroid);
		}
	}

	public bool CheckIsGuestLogin()
	{
		return GameManager.main.vSelleDor.aIsGuestLogin;
	}

	public string GetLoginId()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}

	public bool CheckIsGooglePlay()
	{
		return true;
	}

	public bool ChkShopTimer(int id)
	{
		// Decides whether a shop ad button is usable. id 0 is the rewarded video and id 1 is the
		// offer wall; any other id gives false.
		switch (id)
		{
		case 0:
			// Fyber 광고 보기 버튼
			if (!GameManager.main.vHttpNetwork.aIsConnected)
			{
				return false;
			}

			if (mIsRewardedVideoShowing)
			{
				return false;
			}

			// Once the service reports a video, the flag stays true until _ShowRewardedVideo
			// clears it.
			if (!mIsRewardedVideoAvailable && CheckRewardedVideoAvailable())
			{
				mIsRewardedVideoAvailable = true;
			}

			return mIsRewardedVideoAvailable;
		case 1:
			// Fyber OfferWall 버튼
			if (GameManager.main.aIsAirplaneModeOn)
			{
				return false;
			}

			// The offer-wall flag is latched the same way and cleared by _ShowOfferWall.
			if (!mIsOfferWallAvailable && CheckOfferWallAvailable())
			{
				mIsOfferWallAvailable = true;
			}

			return mIsOfferWallAvailable;
		default:
			return false;
		}
	}

	public void ShopAction(int id)
	{
		Debug.Log("ShopAction() id=" + id);
		// id 0 shows a shop video, 1 the offer wall and 2 a free-reward video; any other id is
		// ignored.
		switch (id)
		{
		case 0:
			// Fyber 광고 보기 버튼
			if (!mIsRewardedVideoShowing)
			{
				ShowRewardedVideo(GameFyber.RewardedVideoType.Shop);
			}
			break;
		case 1:
			// Fyber OfferWall 버튼
			ShowOfferWall();
			break;
		case 2:
			// Fyber 무료 보상 버튼
			if (!mIsRewardedVideoShowing)
			{
				ShowRewardedVideo(GameFyber.RewardedVideoType.Free);
			}
			break;
		}
	}

	public void DoUpdate()
	{
		CallUpdate();
	}

	/// <summary>
	/// Ensures ChkEndofRankingAction runs once per lobby instance; Awake resets it.
	/// </summary>
	private bool mIsCheckEndOfRankingAction;
	public void ChkEndofRankingAction()
	{
		if (mIsCheckEndOfRankingAction)
		{
			return;
		}
		mIsCheckEndOfRankingAction = true;
		// Pending ad gold from earlier is paid out here through the normal finish handlers.
		if (GameManager.main.vFyber.aOfferWallRewardGold > 0)
		{
			_OnOfferWallFinished(true);
		}
		if (GameManager.main.vFyber.aRewardedVideoRewardGold > 0)
		{
			_OnRewardedVideoFinished(true);
		}
		// 평가 보상을 받지 않았다면, 평가 보상 팝업을 연다.
		// 특정 높이 이상, 평가 보상 시도 뒤 3판 후
		if (GameManager.main.vUserData.aEvaluationStar == 0 && GameManager.main.vUserData.aPlayerRecord.aBestHeight >= GameConfig.get.aEvaluationRewardHeight)
		{
			// 평가 0일 때의 상태 변화 처리
			if (!PlayerPrefs.HasKey(cEvaluationDelayCountPrefKey))
			{
				// On the first qualifying check, stores the play count after which the rating
				// popup may appear. Example: at play count 10 it stores 13.
				PlayerPrefs.SetInt(cEvaluationDelayCountPrefKey, GameManager.main.vUserData.aPlayCount + cEvaluationDelayCount);
			}
			else
			{
				int lDelayCount = PlayerPrefs.GetInt(cEvaluationDelayCountPrefKey);
				// The popup opens once the play count is above the stored value; with 13 stored,
				// that is play 14. The popup then sets the star to -1, so the outer condition
				// fails after that.
				if (lDelayCount < GameManager.main.vUserData.aPlayCount)
				{
					StartCoroutine(_CallEvaluatePopup());
				}
			}
		}

		if (!vRankInfo.aIsRankingUpdated)
		{
			// The extra-games notice is shown at most once per day of year, and only when rankings
			// were not updated.
			int lMoreGameNotiDayOfYear = PlayerPrefs.GetInt(cMoreGameNotiDayOfYearPrefKey, 0);
			if (lMoreGameNotiDayOfYear != DateTime.Now.DayOfYear)
			{
				CallMoreGameActor();
				PlayerPrefs.SetInt(cMoreGameNotiDayOfYearPrefKey, DateTime.Now.DayOfYear);
			}
		}
	}

	public void CommercialComp(int pRewardGold)
	{
		Debug.LogWarning("CommercialComp() pRewardGold=" + pRewardGold);
		// Zero or negative amounts show no popup.
		if (pRewardGold <= 0)
		{
			return;
		}
		vAdRewardGoldText.text = pRewardGold.ToString();
		vAdRewardInfoText.text = string.Format(LocalizingTable.get.GetLocalizingText(vAdRewardInfoKey), pRewardGold.ToString());
		LocalizingText.UpdateLocalizingFont(vAdRewardInfoText);
		// Fills the gold and message texts first, then switches to the reward panel that shows
		// them.
		LobbyClassBridge.lobbyManager.StateChanger(LobbyButtonSprite.buttonType.jumpToCommecailReward, LobbyPanel.PanalType.commercialReward, 0, 0);
	}

	public bool ChkUpdateButtononOff()
	{
		bool lIsTrue = mIsOldVersion;
		return lIsTrue;
	}
	public int GetCountOfMailList()
	{
		int lReturnvalue = vTestMailCount;
		return lReturnvalue;
	}
	
	public string GetMailInfo(string InfoType)
	{
		string lReturnValue = null;

		switch (InfoType)
		{
			case "GoldAmount":
				lReturnValue = "1,000";
				break;
			case "Sender":
				lReturnValue = "Administrator";
				break;
			case "MailInfo":
				lReturnValue = " 테스트 보상 골드";
				break;
		}
		
		return lReturnValue;
	}

	public void OpenNRemoveMail(int id)
	{
		Debug.Log("id에 해당하는 메일 보상 지급");

		LobbyMailPanel removePanel = null;
		for (int lCount = 0; lCount < LobbyClassBridge.lobbyManager.mailList.Count; lCount++)
		{
			// Finds the mail panel whose button id matches; if ids repeat, the last match is
			// removed.
			if(id == LobbyClassBridge.lobbyManager.mailList[lCount].subButton.id)
				removePanel = LobbyClassBridge.lobbyManager.mailList[lCount];
		}

		// Removes the panel from the list, destroys it, then resizes the mailbox to the new count.
		LobbyClassBridge.lobbyManager.mailList.Remove(removePanel);
		Destroy(removePanel.gameObject);
		LobbyClassBridge.lobbyManager.ResizeListRect(LobbyPanel.PanalType.mailBox,LobbyClassBridge.lobbyManager.mailList.Count);
		vTestMailCount--;
	}

	public int GetLanguageCount()
	{
		// Must stay at 7, the button count LoadOptionData checks for.
		int lReturnValue = 7;
		return lReturnValue;
	}

	public string GetInfoMessage(InfoMessageType pInfoMessageType)
	{
		// Only SnsNotLogined has a message, and it always uses the Google Play key; any other type
		// gives an empty string.
		switch (pInfoMessageType)
		{
		case InfoMessageType.SnsNotLogined:
			return LocalizingTable.get.GetLocalizingText(vInfoMessageGooglePlayNotLoginedLocalizingKey);
		}
		return string.Empty;
	}

	public void SetDispName()
	{
		vUserNameLabel.text = GameManager.main.vUserData.aDisplayName;
	}

	public int SetMoreGameCount()
	{
		int Count = 10;
		return Count;
	}

	public void CallEvaluateRewardWanning()
	{
		Debug.LogWarning("CallEvaluateRewardWanning()");
		vLobbyManager.StateChanger(LobbyButtonSprite.buttonType.jumpToEvRewardWanning, LobbyPanel.PanalType.PopUp_RewardWanning, 0, 0);
	}
	public void CallEvaluateV2()
	{
		vLobbyManager.StateChanger(LobbyButtonSprite.buttonType.callEvaluateRewardV2, LobbyPanel.PanalType.Popup_EvaluateV2, 0, 0);
	}

	public void SendOpinion()
	{
		GameManager.main.vSelleDor.OpenCustomerCenter();
	}

	public void EvaluateAction()
	{
		SetEvaluate(4);
	}
	public void CustomerSupport()
	{
		GameManager.main.vSelleDor.OpenCustomerCenter();
	}
	public void CallMoreGameActor()
	{
	}

	public void ChkLobbyStateInOut(LobbyManager.UiState state,LobbyClassBridge.StateInOut inOut)
	{
		Debug.Log(state+" / "+inOut.ToString());
		
		switch(state)
		{
			case LobbyManager.UiState.shop:
			if(inOut==LobbyClassBridge.StateInOut.In)
			{
				GameManager.main.vAnalytics.LogScreen("Shop");
			}
			else if(inOut==LobbyClassBridge.StateInOut.Out)
			{
				GameManager.main.vAnalytics.LogScreen(GameManager.main.vLobbySceneName);
			}
				break;
			case LobbyManager.UiState.nameChange:
			if(inOut==LobbyClassBridge.StateInOut.In)
			{
				GameManager.main.vAnalytics.LogScreen("NameChange");
			}
			else if(inOut==LobbyClassBridge.StateInOut.Out)
			{
				GameManager.main.vAnalytics.LogScreen(GameManager.main.vLobbySceneName);
			}
				break;
			case LobbyManager.UiState.moreGameView:
				if(inOut==LobbyClassBridge.StateInOut.In)
			{
				GameManager.main.vAnalytics.LogScreen("MoreGame");
			}
			else if(inOut==LobbyClassBridge.StateInOut.Out)
			{
				GameManager.main.vAnalytics.LogScreen(GameManager.main.vLobbySceneName);
			}
				break;
		}
		
	}

	public void OnMoreGameButtonClick(MoreGameButton pMoreGameButton)
	{
		// The one-time event is logged only while the PlayerPrefs flag is 0. The per-button click
		// is logged on every call.
		if (PlayerPrefs.GetInt(cMoreGameButtonClickPrefKey, 0) == 0)
		{
			PlayerPrefs.SetInt(cMoreGameButtonClickPrefKey, 1);
			GameManager.main.vAnalytics.LogMoreGameButtonEvent();
		}
		Debug.Log("OnMoreGameButtonClick() pMoreGameButton=" + pMoreGameButton);
		GameManager.main.vAnalytics.LogMoreGameButtonClick(pMoreGameButton);
		
		// Custom Event
		GameManager.main.vSelleDor.LogTrackingEvent("MOREGAME_C", "IMP");
		
	}

	public void OnMoreGameLinkClick(MoreGameButton pMoreGameButton, LobbyMoreGamePanel getPanel, moreGameActionType type)
	{
		if (PlayerPrefs.GetInt(cMoreGameLinkClickPrefKey, 0) == 0)
		{
			PlayerPrefs.SetInt(cMoreGameLinkClickPrefKey, 1);
			GameManager.main.vAnalytics.LogMoreGameLinkEvent();
		}
		getPanel.OnClick(type);
		Debug.Log("OnMoreGameLinkClick() pMoreGameButton=" + pMoreGameButton + " pMoreGameLink=" + getPanel.materialId + "ActionType=" + type.ToString());
		GameManager.main.vAnalytics.LogMoreGameLinkClick(pMoreGameButton, getPanel.materialId);
	}
	public void OnMoreGameOpen()
	{
		Debug.Log("OnMoreGameOpen()");
		// Switches the lobby music to the extra-games clip and restarts playback.
		vLobbyBgmAudioSource.clip = vMoreGameBgmAudioClip;
		vLobbyBgmAudioSource.Play();
	}
	public void OnMoreGameCancel(MoreGameButton pMoreGameButton)
	{
		Debug.Log("OnMoreGameCancel() pMoreGameButton=" + pMoreGameButton);
		OnMoreGameClosed(false);
	}
	public void OnMoreGameClosed(bool pIsEnded)
	{
		Debug.Log("OnMoreGameClosed()");
		// Puts the lobby clip back and restarts it; cancel takes the same path.
		vLobbyBgmAudioSource.clip = vLobbyBgmAudioClip;
		vLobbyBgmAudioSource.Play();
	}

	public enum CostumeState
	{
		CostumeLock,
		BothLock,
		BothUnlock
	}
	
	private void SetCostumeLobbyInfoOnOff(int characterId)
	{
		// An odd index shows the upgrade text and the ability panels, with keys built from the
		// index. Example: index 3 uses "Character_AbilityInfo3" and "Character_AbilityJumpInfo3".
		// An even index shows the buy text and hides those panels.
		if (characterId % 2 != 0)
		{
			this.vCharacterUpgradeText.vLocalizingKey = "UpgradeInfo";
			this.vCharacterUpgradeText.UpdateText();
			this.vCharacterAbilityRoot.SetActive(true);
			this.vCharacterAbilityInfo.vLocalizingKey = "Character_AbilityInfo" + characterId.ToString();
			this.vCharacterAbilityInfo.UpdateText();
			this.vCharacterJumpAbilityRoot.SetActive(true);
			this.vCharacterJumpAbilityInfo.vLocalizingKey = "Character_AbilityJumpInfo" + characterId.ToString();
			this.vCharacterJumpAbilityInfo.UpdateText();
		}
		else
		{
			this.vCharacterUpgradeText.vLocalizingKey = "BuycahrInfo";
			this.vCharacterAbilityPopupRoot.SetActive(false);
			this.vCharacterAbilityRoot.SetActive(false);
			this.vCharacterJumpAbilityRoot.SetActive(false);
		}
		vCharacterUpgradeText.UpdateText();
	}

	private void CheckCharacterByingType(JumpCharacterSpec.UnlockMethod pUnlockMethod, int charcterId)
	{
		// Shows exactly one of the gold, cash or gold-and-cash buttons and fills its price text.
		// Any other unlock method leaves the buttons as they were.
		switch (pUnlockMethod)
		{
		case JumpCharacterSpec.UnlockMethod.Gold:
			this.vCharacterLockButtonInApp.SetActive(false);
			this.vCharacterLockButtonInAppNGold.SetActive(false);
			this.vCharacterLockButtonGold.SetActive(true);
			// A gold price of 0 or less shows the localized "free" text.
			string lGoldPriceText = LocalizingTable.get.GetLocalizingText("ShopPurchasePanel_Free");
			if (this.aSelectedCharacterSpec.aPriceGold > 0)
			{
				lGoldPriceText = this.aSelectedCharacterSpec.aPriceGold.ToString();
			}
			this.vCharacterLockButtonGoldStringGold.text = lGoldPriceText;
			break;
		case JumpCharacterSpec.UnlockMethod.Cash:
			this.vCharacterLockButtonInApp.SetActive(true);
			this.vCharacterLockButtonInAppNGold.SetActive(false);
			this.vCharacterLockButtonGold.SetActive(false);
			this.vCharacterLockButtonInAppStringInApp.text = this.aSelectedCharacterSpec.aPriceCashText;
			break;
		case JumpCharacterSpec.UnlockMethod.GoldAndCash:
			this.vCharacterLockButtonInApp.SetActive(false);
			this.vCharacterLockButtonInAppNGold.SetActive(true);
			this.vCharacterLockButtonGold.SetActive(false);
			this.vCharacterLockButtonInAppNGoldStringInApp.text = this.aSelectedCharacterSpec.aPriceCashText;
			{
				string lInAppGoldPriceText = LocalizingTable.get.GetLocalizingText("ShopPurchasePanel_Free");
				if (this.aSelectedCharacterSpec.aPriceGold > 0)
				{
					lInAppGoldPriceText = this.aSelectedCharacterSpec.aPriceGold.ToString();
				}
				this.vCharacterLockButtonInAppNGoldStringGold.text = lInAppGoldPriceText;
			}
			break;
		}
	}

	public GameObject inputBlocker;

	public GameObject vCharacterAbilityRoot;

	public GameObject vCharacterAbilityPopupRoot;

	public LocalizingText vCharacterAbilityInfo;

	public LocalizingText vCharacterAbilityPopupInfo;

	public LocalizingText vCharacterUpgradeText;

	public GameObject vCharacterJumpAbilityRoot;

	public LocalizingText vCharacterJumpAbilityInfo;

	public ButtonMain vTrialCharacterButton;

	public GameObject vCharacterLockButtonGold;

	public Text vCharacterLockButtonGoldStringGold;

	public GameObject vCharacterLockButtonInApp;

	public Text vCharacterLockButtonInAppStringInApp;

	public GameObject vCharacterLockButtonInAppNGold;

	public Text vCharacterLockButtonInAppNGoldStringInApp;

	public Text vCharacterLockButtonInAppNGoldStringGold;
	
	public void DoInAppPurchase()
	{
		Debug.Log("인앱구매 실행 : " + aSelectedCharacterSpec.aCharacterCode + " : " + PPFUtil.GetPlatformStoreProductKey(aSelectedCharacterSpec));
		// Applies the same base-rank rule as UnlockSelectedCharacter. When the base rank is not
		// owned, a popup opens and the lobby returns to its main state instead of buying.
		JumpCharacterSpec lBaseSpec = GetBaseRankCharacter(aSelectedCharacterSpec);
		if (lBaseSpec != aSelectedCharacterSpec && !GameManager.main.vUserData.CheckIsCharacterUnlocked(lBaseSpec))
		{
			LobbyClassBridge.lobbyManager.SetPanelSwitcher(LobbyManager.PanalType.PopUp_PurchaseNoChar, LobbyManager.RemoveType.All, 0);
			LobbyClassBridge.lobbyManager.SetState(LobbyManager.UiState.Lobby);
			return;
		}
		// Buys with the platform store key for the selected spec, passing the spec number as the
		// second argument.
		GameManager.main.vSelleDor.Purchase(PPFUtil.GetPlatformStoreProductKey(aSelectedCharacterSpec), aSelectedCharacterSpec.aSpecNo.ToString());
	}

	public void ActiveAccountInfo()
	{
		vLobbyManager.SetPanelSwitcher(LobbyManager.PanalType.Account, LobbyManager.RemoveType.All, 0);

		GameUserData data = GameManager.main.vUserData;
		uIAccountControll.accountInfoLocal.storeName.text = LocalizingTable.get.GetLocalizingText(vOptionGuestLoginLocalizingKey);
		LocalizingText.UpdateLocalizingFont(uIAccountControll.accountInfoLocal.storeName);
		uIAccountControll.accountInfoLocal.name.text = data.aDisplayName;
		LocalizingText.UpdateLocalizingFont(uIAccountControll.accountInfoLocal.name);
		// Displayed level is the distance from the top grade plus one. Example: with a grade count
		// of 10, grade 10 shows 1 and grade 1 shows 10.
		uIAccountControll.accountInfoLocal.level.text = (Math.Abs(data.aGrade-GameConfig.get.aGameRankingGradeCount)+1).ToString();
		uIAccountControll.accountInfoLocal.maxHeight.text = data.aPlayerRecord.aBestHeight.ToString();
		uIAccountControll.accountInfoLocal.goldCount.text = data.aGold.ToString();
		uIAccountControll.accountInfoLocal.characterCount.text = data.aCharacterSpecList.Count.ToString();
		uIAccountControll.SetStoreIcon(LobbyClassBridge.StoreInfo.GooglePlay);
		
		uIAccountControll.accountInfoServer.storeName.text = LocalizingTable.get.GetLocalizingText(vLoginPlatformGooglePlayLocalizingKey);
		LocalizingText.UpdateLocalizingFont(uIAccountControll.accountInfoServer.storeName);
		// The server side is filled from the temporary account data, for the player to compare
		// with the local account.
		uIAccountControll.accountInfoServer.name.text = data.aTempNickname;
		LocalizingText.UpdateLocalizingFont(uIAccountControll.accountInfoServer.name);
		uIAccountControll.accountInfoServer.level.text = (Math.Abs(data.aTempGrade-GameConfig.get.aGameRankingGradeCount)+1).ToString();
		uIAccountControll.accountInfoServer.maxHeight.text = data.aTempBestHeight.ToString();
		uIAccountControll.accountInfoServer.goldCount.text = data.aTempGold.ToString();
		uIAccountControll.accountInfoServer.characterCount.text = data.aTempCharacterCount.ToString();
	}

	public void CallAchievement()
	{
		Debug.Log("CallAchievement");
		// When not logged in, the show step is stored and runs after login succeeds.
		if (!GameManager.main.vGameCenter.aInterface.aIsLogined)
		{
			mOnGameCenterLogined = _ShowAchievements;
			_LoginGameCenter();
		}
		else
		{
			StartCoroutine(_ShowAchievements());
		}
	}

	IEnumerator _ShowAchievements()
	{
		GameManager.main.vGameCenter.ResetAchievementUpdate();
		vAchievementUpdatedObject.SetActive(false);
		// Clears the update badge, then waits half a second before opening the achievements UI.
		yield return new WaitForSeconds(0.5f);
		GameManager.main.vGameCenter.aInterface.ShowAchievementsUi();
	}

	public void CallLeaderboard()
	{
		Debug.Log("CallLeaderboard");
		if (!GameManager.main.vGameCenter.aInterface.aIsLogined)
		{
			mOnGameCenterLogined = _ShowLeaderboard;
			_LoginGameCenter();
		}
		else
		{
			StartCoroutine(_ShowLeaderboard());
		}
	}

	IEnumerator _ShowLeaderboard()
	{
		yield return new WaitForSeconds(0.5f);
		GameManager.main.vGameCenter.aInterface.ShowLeaderboardUi();
	}

	/// <summary>
	/// Coroutine factory run once after the next successful login; null means none.
	/// </summary>
	private Func<IEnumerator> mOnGameCenterLogined;

	void _LoginGameCenter()
	{
		// Subscribes before calling Login so that the result callback is not missed.
		GameManager.main.vGameCenter.aInterface.aOnAuthenticateDelegate += _OnAuthenticate;
		GameManager.main.vGameCenter.aInterface.Login();
	}

	void _OnAuthenticate(bool pIsSuccess)
	{
		// Unsubscribes at once, so each login attempt handles one result; on failure the stored
		// callback is not run.
		GameManager.main.vGameCenter.aInterface.aOnAuthenticateDelegate -= _OnAuthenticate;
		if (pIsSuccess)
		{
			Debug.LogWarning("GameManager.main.vGameCenter.aInterface.aLoginName" + GameManager.main.vGameCenter.aInterface.aLoginName);
			if (mOnGameCenterLogined != null)
			{
				StartCoroutine(mOnGameCenterLogined());
			}
		}
	}

	public void CallLogin()
	{
		Debug.Log("CallLogin");
		if (!GameManager.main.vGameCenter.aInterface.aIsLogined)
		{
			// A plain login has no follow-up, so any earlier pending action is dropped.
			mOnGameCenterLogined = null;
			_LoginGameCenter();
		}
	}

	public void CallLogout()
	{
		Debug.Log("CallLogout");
		if (GameManager.main.vGameCenter.aInterface.aIsLogined)
		{
			GameManager.main.vGameCenter.aInterface.Logout();
		}
	}
    LobbyClassBridge.AccountType mSyncTarget;
	public void SetAccountInfo(LobbyClassBridge.AccountType SyncTarget)
	{
		Debug.Log("Do Sync -" + SyncTarget);
		// Remembered for AccountMapping.
		mSyncTarget = SyncTarget;
	}

	public void AccountMapping()
	{
		GameManager.main.vUserData.SetAccountChoice(false);
		// Choosing the server account loads the temporary user info and reloads the lobby; any
		// other choice asks the server to map accounts.
		if (string.Compare(mSyncTarget.ToString(), LobbyClassBridge.AccountType.Server.ToString()) == 0)
		{
			GameManager.main.SetPlayerData(GameManager.main.vUserData.aTempUserInfo);
			GameManager.main.LoadLobby();
		}
		else
		{
			GameManager.main.RequestAccountMapping();
		}
	}

	GameNetworkProtocol.CharacterUnlockType mCurrentCharacterUnlockType;
	public void SetCurrentUnlockType(GameNetworkProtocol.CharacterUnlockType pCharacterUnlockType)
	{
		// Read by _RequestUnlockCharacter to pick the receipt text and to finish in-app purchases.
		mCurrentCharacterUnlockType = pCharacterUnlockType;
	}

	string mBribevelIABReceipt;
	public bool SetBribevelIABReceipt(CombatJson.JSONObject pReceipt)
	{
		// The receipt is kept only when its store product id matches the selected character's
		// product key, and the purchase is then reported to tracking. Otherwise the stored receipt
		// is emptied and false is returned.
		string lStoreProductId = pReceipt.GetField("store_product_id").s;
		string lCharacterProductId = PPFUtil.GetPlatformStoreProductKey(aSelectedCharacterSpec);
		if (string.Compare(lStoreProductId, lCharacterProductId) == 0)
		{
			mBribevelIABReceipt = pReceipt.ToString();
			AppsFlyerTrackerCallbacks.main.TrackPurchaseEvent(lStoreProductId,aSelectedCharacterSpec.aPriceCashText);
			return true;
		}
		mBribevelIABReceipt = string.Empty;
		return false;
	}

	public void DoRestore()
	{
		Debug.Log("계정 복구시도.");
		// A restore is attempted only while the network is connected.
		if (!GameManager.main.vHttpNetwork.aIsConnected)
		{
			return;
		}
		GameManager.main.vSelleDor.RestoreCompletedPurchases();
	}

	public void CallRestoreResultPopup(bool result)
	{
		if (result)
		{
			LobbyClassBridge.lobbyManager.SetPanelSwitcher(LobbyManager.PanalType.PopUp_PopUpRestoreComp, LobbyManager.RemoveType.All, 0);
		}
		else
		{
			LobbyClassBridge.lobbyManager.SetPanelSwitcher(LobbyManager.PanalType.Popup_PopUpRestoreFail, LobbyManager.RemoveType.All, 0);
		}
	}

	void _OnMoreGameDownloaded()
	{
		LobbyClassBridge.lobbyManager.MoregameActivator();
		Debug.Log("_OnMoreGameDownloaded()");
	}

	public void DoLogOut()
	{
		GameManager.main.vSelleDor.LogoutWithGooglePlay();
		Debug.Log("LogOut");
		
	}
	public enum moreGameActionType
	{
		Link,
		Video
	}
	public enum MoreGameButton
	{
		LeftTop,
		LeftBottom,
		Cat,
		RightBottom
	}

	public enum MoreGameLink
	{
		Game1,
		Game2,
		Game3,
		EvsavoStore
	}

	public LobbyControl.CostumeState GetCharactorUnlockInfo()
	{
		return LobbyControl.CostumeState.CostumeLock;
	}
	public enum InfoMessageType
	{
		SnsNotLogined
	}

	public void DataLoadPopupOnOff(bool onOff)
	{
		if(onOff)
		{
			// Opening shows the waiting panel and the WaitingLoad state; closing goes back to the
			// Lobby state.
			LobbyClassBridge.lobbyManager.SetPanelSwitcher(LobbyManager.PanalType.WaitingLoadData, LobbyManager.RemoveType.All,0);
			LobbyClassBridge.lobbyManager.SetState(LobbyManager.UiState.WaitingLoad);
		}
		else
		{
			LobbyClassBridge.lobbyManager.SetPanelClose(LobbyManager.PanalType.WaitingLoadData, LobbyManager.RemoveType.All, 0);
			LobbyClassBridge.lobbyManager.SetState(LobbyManager.UiState.Lobby);
		}
	}


	public void OnClickCoolingOffDetail()
	{
		Application.OpenURL(GameConfig.get.aEvsavoCoolingOffUrl);
	}
	
	public void OnClickStartTrialCharacter()
	{
		Logger.Log("OnClickStartTrialCharacter");
		LobbyClassBridge.lobbyManager.StartTrialCharacter();
	}

	public void OnClickTrialCharacter()
	{
		LobbyClassBridge.lobbyManager.SetPanelSwitcher(LobbyManager.PanalType.Popup_Trial_Character,LobbyManager.RemoveType.All,0);
	}
}
