/*
 * Turns gameplay, shop, social and login occurrences into analytics events and sends them through
 * vGoogleAnalyticsV3. Each public Log method builds an action string from the configurable prefix
 * fields and passes it to _LogEvent. _LogEvent posts every event twice: once under its category
 * and once under that category prefixed with cActiveLogSet. StartSession sets the app version and
 * starts the session before logging begins. LogDayCount runs a once-per-calendar-day chain whose
 * counters live in PlayerPrefs.
 */
using UnityEngine;
using static GameNetworkProtocol;


public class GameAnalytics : MonoBehaviour
{

	// Analytics variables

	public GameManager vManager;
	public GoogleAnalyticsV3 vGoogleAnalyticsV3; // Set in scene

	// Set user category
	public string vUserCategory = "User";
	public string vUserNewSession = "NewSession";
	public string vUserLoginActionPrefix = "LoginDay";

	// Set action and label
	public string vCharacterUsageCategory = "CharacterUsage";
	public string vCharacterUsageActionPrefix = "CharacterUsage:";

	public string vCharacterUnlockCategory = "CharacterUnlock";
	public string vCharacterUnlockActionPrefix = "CharacterUnlock:";

	public string vCustomUnlockCategory = "CustomUnlock";
	public string vCustomUnlockActionPrefix = "CustomUnlock:";

	public string vUnlockTimingCategory = "UnlockTiming";
	public string vUnlockTimingActionPrefix = "UnlockTiming:";

	public string vHeightCategory = "Height";
	public string vHeightActionPrefix = "Height:";
	/// <summary>
	/// Play-count cap for height logging: LogHeight and LogDaycount_Height send nothing once
	/// aPlayCount is above this value, so with 300 a count of 300 still logs and 301 does not.
	/// </summary>
	public int vHeightLogPlayCountLimit = 300;

	public string vGameOverStateCategory = "GameOverState";
	public string vGameOverStateActionPrefix = "GameOverState:";

	public string vEvaluationStarCategory = "EvaluationStar";
	public string vEvaluationStarActionPrefix = "EvaluationStar:";
	public string vEvaluationStarPointPrefix = "STARPOINT_";

	public string vGoldRewardCategory = "GoldReward";
	public string vGoldRewardActionPrefix = "GoldReward:";
	public string vGoldRewardLabel = "Gold Reward";

	public string vPushCategory = "Push";
	public string vPushActionPrefix = "Push:";

	public string vInGamePlayCountCategory = "InGamePlayCount";
	public string vInGamePlayCountActionPrefix = "InGamePlayCount:";
	public string vInGamePlayCountLabel = "InGamePlayCount";

	public string vShopItemCategory = "ShopItem";
	public string vShopItemActionPrefix = "ShopItem:";

	public string vMoreGameButtonCategory = "MoreGameButton";
	public string vMoreGameButtonActionPrefix = "MoreGameButton:";
	public string vMoreGameButtonEventPostfix = "Event:";

	public string vContinueCategory = "InAppContinue";
	public string vContinueEventPrefix = "Continue";
	public string vContinueEventPostfix = "Event:";


	public string vMoreGameLinkCategory = "MoreGameLink";
	public string vMoreGameLinkActionPrefix = "MoreGameLink:";
	public string vMoreGameLinkEventPostfix = "Event:";

	public string vDayCountCategory = "DayCount";
	public string vDayCountPlayActionPrefix = "SessionCount";
	public string vDayCountLoginActionPostfix = "Day";
	public string vDayCountDayRangeCountActionPrefix_7 = "DayCount: In_7_Days_";
	public string vDayCountDayRangeCountActionPrefix_15 = "DayCount: In_15_Days_";
	public string vDayCountDayRangeCountActionPrefix_30 = "DayCount: In_30_Days_";
	public string vDayCountDayRangeCountActionPostfix = "_Times";

	public string vFaceBookCategory = "FaceBook";
	public string vFaceBookFirstLoginActionPrefix = "FirstLogin";
	public string vFaceBookFeedShareActionPrefix = "FeedShare";
	public string vFaceBookAppInviteActionPrefix = "AppInvite";

	public string vAttendanceCategory = "Attendance";
	public string vAttendanceRewardActionPrefix = "Reward";
	public string vAttendanceBannerClickActionPrefix = "BannerClick_JumpArena";

	public string vJumpArenaBannerCategory = "JumpArenaBanner";
	public string vJumpArenaBannerClick = "JumpArenaBanner_Click";
	public string vJumpArenaBannerReward = "JumpArenaBanner_Reward";

	/// <summary>
	/// Formatted with GameManager.main.aResetComboOnSamePlatformLanding, so day-count rule events
	/// are grouped by that setting's value.
	/// </summary>
	public string vRuleCategoryFormat = "Day count rule {0}";
	public string vDayCountRuleDetailPrefix = "Rule Daycount Day";

	public string vRuleHeightCategoryFormat = "Rule Height {0}";
	/// <summary>
	/// Filled with the same setting and the play count, so for play count 12 the action ends in
	/// "_Height:12".
	/// </summary>
	public string vHeightRuleFormat = "Rule_{0}_Height:{1}";

	// Logic

	static readonly string cDayCountPrefKey_Old = "DayCount";
	static readonly string cDayCountPrefKey = "NewDayCount";
	/// <summary>
	/// Holds the DateTime.Now string of the last counted session; only its date part is compared,
	/// which limits day counting to one run per calendar day.
	/// </summary>
	static readonly string cSessionDayPrefKey = "SessionDay";
	/// <summary>
	/// Its presence alone marks a returning install; StartSession writes it the first time and
	/// sends the new-session event only then.
	/// </summary>
	static readonly string cNewUserPrefKey = "NewUser";
	/// <summary>
	/// Upper bound on counted login days, also the widest window in _LogDayCount_Remaining.
	/// </summary>
	const int cDayCountLimit = 30;

	/// <summary>
	/// Prefix for the second copy of every event, so category "Push" is also sent as "v01_Push".
	/// </summary>
	static readonly string cActiveLogSet = "v01_";

	void Awake()
	{
		// Init components
		if (vManager == null) {
			Debug.LogError ("vManager is empty - " + this);
		}
		if (vGoogleAnalyticsV3 == null) {
			Debug.LogError ("vGoogleAnalyticsV3 is empty - " + this);
		}
	}

	// Functions

	public void DispatchHits()
	{
		vGoogleAnalyticsV3.DispatchHits ();
	}

	public void StartSession()
	{
		// Set app version
		vGoogleAnalyticsV3.bundleVersion = GamePatcher.main.aInstalledVersionInfo.vAppVersionLabel;

		// Start session
		vGoogleAnalyticsV3.StartSession ();

		// New user
		if (!PlayerPrefs.HasKey (cNewUserPrefKey)) {
			PlayerPrefs.SetInt (cNewUserPrefKey, 1);
			_LogEvent (vUserCategory, vUserNewSession, 1);
		}
	}

	public void LogDayCount()
	{
		// Runs the whole daily chain; repeated calls on the same calendar day return early inside
		// _LogDayCount.
		_LogDayCount ();
	}

	public void LogScreen( string pScreenName )
	{
		vGoogleAnalyticsV3.LogScreen(new AppViewHitBuilder ().SetScreenName (pScreenName));
	}

	public void LogCharacterUsage( JumpCharacterSpec pCharacterSpec )
	{
		// Make log
		string lAction = vCharacterUsageActionPrefix + pCharacterSpec.aSpecNo + "_" + pCharacterSpec.aSpecName;

		// Log event
		_LogEvent (vCharacterUsageCategory, lAction, 1);
	}

	public void LogCharacterUnlock( JumpCharacterSpec pCharacterSpec )
	{
		// Make log
		string lCategory = (pCharacterSpec.aCharacterRank != 1)? vCustomUnlockCategory : vCharacterUnlockCategory;
		string lActionPrefix = (pCharacterSpec.aCharacterRank != 1)? vCustomUnlockActionPrefix: vCharacterUnlockActionPrefix;
		string lAction = lActionPrefix + pCharacterSpec.aSpecNo + "_" + pCharacterSpec.aSpecName;

		// Log event
		_LogEvent (lCategory, lAction, 1);

		// Make unlock timing log
		lAction =  vUnlockTimingActionPrefix + pCharacterSpec.aSpecNo + "_" + pCharacterSpec.aSpecName;

		// Log event
		_LogEvent (vUnlockTimingCategory, lAction, GameManager.main.vUserData.aPlayCount);
	}

	public void LogHeight( int pHeight )
	{
		// Post height log

		if (GameManager.main.vUserData.aPlayCount > vHeightLogPlayCountLimit) {
			// ignore
		} else {

			// Make log
			string lAction = vHeightActionPrefix + GameManager.main.vUserData.aPlayCount.ToString ();

			// Log event
			_LogEvent (vHeightCategory, lAction, pHeight);
		}
	}

	public void LogGameOverState( JumpPlayer.GameOverState pGameOverState )
	{
		// Post game state log

		// Make log
		string lAction = vGameOverStateActionPrefix + pGameOverState.ToString();

		// Log event
		_LogEvent (vGameOverStateCategory, lAction, 1);
	}

	public void LogEvaluationStar( int pEvaluationStarCount )
	{
		// Post Evaluation log

		// Make log
		string lAction = vEvaluationStarActionPrefix + pEvaluationStarCount.ToString();

		// Log event
		_LogEvent (vEvaluationStarCategory, lAction, 1);

	}

	public void LogGoldReward( GoldChangeType pGoldChangeType, int pGoldReward )
	{
		// Post gold reward log

		// Make log
		string lAction = vGoldRewardActionPrefix + pGoldChangeType.ToString();

		// Log event
		_LogEvent (vGoldRewardCategory, lAction, pGoldReward);
	}

	public void LogPush()
	{
		string lAction = vPushActionPrefix;
		_LogEvent (vPushCategory, lAction, 1);
	}

	public void LogInGamePlayCount()
	{
		// make log
		string lAction = vInGamePlayCountActionPrefix;

		// Log event
		_LogEvent (vInGamePlayCountCategory, lAction, GameManager.main.vUserData.aInGamePlayCount);
	}

	public void LogShopItem( JumpShopItemSpec pShopItemSpec )
	{
		// Make log
		string lAction = vShopItemActionPrefix + pShopItemSpec.aSpecNo + "_" + pShopItemSpec.aSpecName;

		// Log event
		_LogEvent (vShopItemCategory, lAction, 1);
	}

	// More game button log
	public void LogMoreGameButtonEvent()
	{
		// Make log
		string lAction = vMoreGameButtonActionPrefix + "_" + vMoreGameButtonEventPostfix;

		// Log event
		_LogEvent (vMoreGameButtonCategory, lAction, 1);
	}

	// More game button log
	public void LogMoreGameButtonClick( LobbyControl.MoreGameButton pMoreGameButton )
	{
		// Make log
		string lAction = vMoreGameButtonActionPrefix + "_" + pMoreGameButton.ToString();

		// Log event
		_LogEvent (vMoreGameButtonCategory, lAction, 1);
	}

	// more game link log
	public void LogMoreGameLinkEvent()
	{
		// Make log
		string lAction = vMoreGameLinkActionPrefix + vMoreGameLinkEventPostfix;

		// Log event
		_LogEvent (vMoreGameLinkCategory, lAction, 1);
	}

	public void LogMoreGameLinkClick( LobbyControl.MoreGameButton pMoreGameButton, int pMoreGameId )
	{
		// Make log
		string lAction = vMoreGameLinkActionPrefix + pMoreGameButton.ToString() + "_" + pMoreGameId.ToString();

		// Log event
		_LogEvent (vMoreGameLinkCategory, lAction, 1);
	}

	public void LogFaceBookFirstLogin()
	{
		// Make log
		string lAction = vFaceBookFirstLoginActionPrefix + "_" + GameManager.main.vUserData.aInGamePlayCount;

		// Log event
		_LogEvent (vFaceBookCategory, lAction, 1);
	}

	public void LogFaceBookFeedShare()
	{
		// Make log
		string lAction = vFaceBookFeedShareActionPrefix + "_" + GameManager.main.vUserData.aInGamePlayCount;

		// Log event
		_LogEvent (vFaceBookCategory, lAction, 1);
	}

	public void LogFaceBookAppInvite()
	{
		// Make log
		string lAction = vFaceBookAppInviteActionPrefix + "_" + GameManager.main.vUserData.aInGamePlayCount;

		// Log event
		_LogEvent (vFaceBookCategory, lAction, 1);
	}

	public void LogAttendanceReward()
	{
		// Make log
		string lAction = vAttendanceRewardActionPrefix + "_" + GameManager.main.vUserData.aAttendanceDayCount;

		// Log event
		_LogEvent (vAttendanceCategory, lAction, 1);
	}

	public void LogAttendanceBanner()
	{
		// Make log
		string lAction = vAttendanceBannerClickActionPrefix;

		// Log event
		_LogEvent (vAttendanceCategory, lAction, 1);
	}

	public void LogInAppContinue()
	{
		// Make log
		string lAction = vContinueEventPrefix + "_" + vContinueEventPostfix ;

		// Log event
		_LogEvent (vContinueCategory, lAction, 1);
	}

	public void LogJumpArenaBannerClick()
	{
		// Log event
		_LogEvent (vJumpArenaBannerCategory, vJumpArenaBannerClick, 1);
	}

	public void LogJumpArenaBannerReward()
	{
		// Log event
		_LogEvent (vJumpArenaBannerCategory, vJumpArenaBannerReward, 1);
	}

	// Internal functions

	void _LogEvent( string pEventCategory, string pEventName, long pValue )
	{
		// Make on-off action log
		string lEventActionForOnOff = pEventName;
		// When balance variation is active (seed above zero), the action gets the balance number
		// appended while the label keeps the plain name; e.g. "Push:" with aBalanceNo 3 becomes
		// action "Push:_3" with label "Push:".
		if (GameConfig.get.aBalanceVariationSeed > 0) {
			lEventActionForOnOff = lEventActionForOnOff + "_" + GameManager.main.aBalanceNo;
		}

		// Make label
		string lEventLabel = pEventName;

		// Post log
		vGoogleAnalyticsV3.LogEvent (new EventHitBuilder().SetEventCategory (pEventCategory).SetEventAction (lEventActionForOnOff).SetEventLabel (lEventLabel).SetEventValue (pValue));

		// Post action log
		vGoogleAnalyticsV3.LogEvent (new EventHitBuilder().SetEventCategory (cActiveLogSet + pEventCategory).SetEventAction (lEventActionForOnOff).SetEventLabel (lEventLabel).SetEventValue (pValue));
	}

	void _LogDayCount()
	{
		Debug.Log ("[GA] aBalanceNo=" + GameManager.main.aBalanceNo);
		
		// Migration runs first so that a legacy count is in cDayCountPrefKey before it is read
		// below.
		if (PlayerPrefs.HasKey (cDayCountPrefKey_Old)) {
			_LogOldDayCount ();
		}

		// Already logged in
		if (PlayerPrefs.HasKey (cSessionDayPrefKey)) {
			// Returns when the stored session date equals today's date, so the rest runs at most
			// once per calendar day; any other date, earlier or later, continues.
			string lLastLogInDay = PlayerPrefs.GetString (cSessionDayPrefKey, System.DateTime.Now.ToString ());
			System.DateTime lLastStartDate = System.DateTime.Parse (lLastLogInDay);
			if (lLastStartDate.Date == System.DateTime.Now.Date) {
				return;
			}
		}

		// Number of days already counted; it is 0 on a fresh install.
		int lDayCount = PlayerPrefs.GetInt (cDayCountPrefKey, 0);

		// Once 30 days are counted, nothing more is logged or saved, including the session date.
		if (lDayCount >= cDayCountLimit) {
			return;
		}

		// 初回起動日記録.
		string lLoginLogText = vUserLoginActionPrefix + lDayCount;
		// Uses the count before the increment, so the first counted day logs "LoginDay0" and the
		// second "LoginDay1".
		_LogEvent (vUserCategory, lLoginLogText, 1);

		// プレイ回数記録.
		string lDayCountPlayLogText = vDayCountPlayActionPrefix;
		Debug.Log ("[GA] lDayCountPlayLogText=" + lDayCountPlayLogText);
		_LogEvent (vDayCountCategory, lDayCountPlayLogText, 1);

		// Incremented only after both events above, then saved together with today's date so that
		// a second call today stops at the date check.
		lDayCount++;

		// Save day count
		PlayerPrefs.SetInt (cDayCountPrefKey, lDayCount);

		// Set session date
		PlayerPrefs.SetString (cSessionDayPrefKey, System.DateTime.Now.ToString ());

		// Start date
		int lPlayDay = GameManager.main.vUserData.aPlayDay;

		if (lDayCount > cDayCountLimit) {
			return; 
		}
		// E.g. aPlayDay 3 with a saved count of 5 logs "4Day" and the rule event for day 4, and,
		// because the play day is above zero, the 7-, 15- and 30-day window events ending
		// "_5_Times".
		_LogDayCount_Login(lPlayDay);
		_LogDayCount_Rule(lPlayDay);

		// Play day 0 skips the window events.
		if (lPlayDay > 0) {
			_LogDayCount_Remaining(lPlayDay, lDayCount);
		}
	}

	void _LogDayCount_Login(int pPlayDay)
	{
		// 初回起動日記録.
		string lLoginLogText = (pPlayDay + 1).ToString() + vDayCountLoginActionPostfix;
		Debug.Log ("[GA] lLoginLogText=" + lLoginLogText);
		_LogEvent (vDayCountCategory, lLoginLogText, 1);

	}

	// プレイ回数記録.
	void _LogDayCount_Remaining( int pPlayDay, int pDayCount)
	{
		// The windows are nested, not exclusive: a play day below 7 logs all three, 7 to 14 logs
		// the 15- and 30-day events, 15 to 29 logs only the 30-day event, and 30 or more logs
		// none.
		if (pPlayDay < 7) {
			string lDayRangeCountLogText = vDayCountDayRangeCountActionPrefix_7 + pDayCount.ToString () + vDayCountDayRangeCountActionPostfix;
			Debug.Log ("[GA] lDayRangeCountLogText=" + lDayRangeCountLogText);
			_LogEvent (vDayCountCategory, lDayRangeCountLogText, 1);
		}
		if (pPlayDay < 15) {
			string lDayRangeCountLogText = vDayCountDayRangeCountActionPrefix_15 + pDayCount.ToString () + vDayCountDayRangeCountActionPostfix;
			Debug.Log ("[GA] lDayRangeCountLogText=" + lDayRangeCountLogText);
			_LogEvent (vDayCountCategory, lDayRangeCountLogText, 1);
		}
		if (pPlayDay < cDayCountLimit) {
			string lDayRangeCountLogText = vDayCountDayRangeCountActionPrefix_30 + pDayCount.ToString () + vDayCountDayRangeCountActionPostfix;
			Debug.Log ("[GA] lDayRangeCountLogText=" + lDayRangeCountLogText);
			_LogEvent (vDayCountCategory, lDayRangeCountLogText, 1);
		}
	}

	void _LogOldDayCount()
	{
		// The old value is copied and the old key deleted before the replay, so a later call finds
		// no legacy key and does not replay again.
		int lOldDayCount = PlayerPrefs.GetInt (cDayCountPrefKey_Old, 0);
		Debug.Log ("[GA] _LogOldDayCount() lOldDayCount=" + lOldDayCount);
		PlayerPrefs.SetInt (cDayCountPrefKey, lOldDayCount);
		PlayerPrefs.DeleteKey (cDayCountPrefKey_Old);

		// Replays one login and window set per legacy day, treating day i as having count i+1;
		// e.g. an old count of 3 emits "1Day", "2Day" and "3Day" with window counts 1, 2 and 3.
		for (int i=0 ; i<lOldDayCount ; i++) {
			_LogDayCount_Login (i);
			_LogDayCount_Remaining (i, i+1);
		}
	}

	void _LogDayCount_Rule( int pPlayDay )
	{
		// The category embeds the formatted value of
		// GameManager.main.aResetComboOnSamePlatformLanding, and the action carries the one-based
		// play day.
		string lEventCategory = string.Format (vRuleCategoryFormat, GameManager.main.aResetComboOnSamePlatformLanding);
		// プレイ回数記録
		string lDayCountRuleDetailLogText = string.Format ("{0} {1}", vDayCountRuleDetailPrefix, pPlayDay + 1);
		Debug.Log("[GA] " + lEventCategory + ", " + lDayCountRuleDetailLogText);
		_LogEvent (lEventCategory, lDayCountRuleDetailLogText, 1);
	}

	public void LogDaycount_Height( int pHeight )
	{
		// Post height log

		if (GameManager.main.vUserData.aPlayCount > vHeightLogPlayCountLimit) {
			// ignore
		} else {

			// Make log
			string lEventCategory = string.Format(vRuleHeightCategoryFormat, GameManager.main.aResetComboOnSamePlatformLanding);
			// Uses the same play-count cap as LogHeight; category and action both embed the
			// setting, the action also carries the play count, and the height is the value.
			string lRuleHeightFormat = string.Format(vHeightRuleFormat, GameManager.main.aResetComboOnSamePlatformLanding, GameManager.main.vUserData.aPlayCount);
			Debug.Log("[GA] " + lEventCategory + ", " + lRuleHeightFormat);
			_LogEvent (lEventCategory, lRuleHeightFormat, pHeight);
		}
	}

}
