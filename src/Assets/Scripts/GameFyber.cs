/*
 * Wraps the Fyber ad SDK for three ad formats, offer wall, rewarded video and interstitial, and
 * keeps per-player limits for them in PlayerPrefs. Callers use a Check method to test
 * availability, a Request method to start a retry coroutine that keeps asking the SDK until an
 * OnAdAvailable, OnAdNotAvailable or OnRequestFail callback clears its requesting flag, and a Show
 * method to start the held Ad. The SDK callbacks subscribed in OnEnable move each format between
 * Ready and IsNotReady. Offer wall gold comes from a virtual currency request whose response is
 * credited and reported through the finished delegates, while rewarded video gold is added from
 * GameConfig amounts. Init, run once from Awake, must come first because it loads the saved day
 * counters and allocates the cooldown array.
 */
using FyberPlugin;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameFyber : MonoBehaviour
{
	public delegate void OnOfferWallFinishedDelegate(bool pIsFinidhed);
	public delegate void OnRewardedVideoFinishedDelegate(bool pIsFinidhed);

	public enum OfferWallState { NoConnection, Ready, IsNotReady }
	public enum RewardedVideoState { NoConnection, Ready, IsNotReady }
	public enum InterstitialState { NoConnection, Ready, IsNotReady }

	public enum RewardedVideoType { Free, Stage, Shop }

	/// <summary>
	/// Size of aNextRewardedVideoTimes; it matches the three RewardedVideoType values and the three
	/// entries of cNextRewardedVideoTimePrefKeys, all indexed by the enum's integer value.
	/// </summary>
	private const int cRewardedVideoTypeCount = 3;
	/// <summary>
	/// Seconds each retry coroutine waits between SDK requests: 6 for the offer wall, 5 for
	/// rewarded video.
	/// </summary>
	private const float cOfferWallRetryDelay = 6f;
	private const float cRewardedVideoRetryDelay = 5f;
	/// <summary>
	/// Shown instead of a countdown while an ad is still loading or a cooldown has just run out.
	/// </summary>
	public static readonly string cWaitButtonLabel = "Loading...";

	private static readonly string cLastOfferWallDayPrefKey = "Fyber_LastOfferWallDay";
	private static readonly string cTodayOfferWallCountPrefKey = "Fyber_TodayOfferWallCount";
	/// <summary>
	/// The pending-reward flag is saved so an offer wall reward left unconfirmed when the app
	/// closes is checked again on the next start.
	/// </summary>
	private static readonly string cCheckOfferWallRewardPrefKey = "Fyber_CheckOfferWallReward";

	/// <summary>
	/// Indexed by (int)RewardedVideoType; slot 0 belongs to Free, which has no cooldown, so the
	/// load and save methods return before reading it.
	/// </summary>
	private static readonly string[] cNextRewardedVideoTimePrefKeys = new string[]
	{
		string.Empty,
		"Fyber_NextRewardedVideoTime_Stage",
		"Fyber_NextRewardedVideoTime_Shop",
	};

	private static readonly string cLastInterstitialDayPrefKey = "Fyber_LastInterstitialDay";
	private static readonly string cTotalInterstitialCountPrefKey = "Fyber_TotalInterstitialCount";
	private static readonly string cStageInterstitialCountPrefKey = "Fyber_StageInterstitialCount";

	public GameManager vManager;

	public float vAdRequestStartDelay = 15f;
	
	public float vOfferWallRequestDelay = 10f;

	public OfferWallState aOfferWallState { get; private set; }
	public int aOfferWallRewardGold { get; private set; }
	public DateTime aLastOfferWallDay { get; private set; }
	public int aTodayOfferWallCount { get; private set; }
	public bool aIsOfferWallRequesting { get; private set; }
	public bool aIsCheckOfferWallReward { get; private set; }

	public RewardedVideoState aRewardedVideoState { get; private set; }
	public bool aIsUserViewedRewardedVideo { get; private set; }
	public int aRewardedVideoRewardGold { get; private set; }
	public DateTime[] aNextRewardedVideoTimes { get; private set; }
	public RewardedVideoType aActiveRewardedVideoType { get; private set; }
	public bool aIsRewardedVideoRequesting { get; private set; }

	public InterstitialState aInterstitialState { get; private set; }
	public DateTime aLastInterstitialDay { get; private set; }
	public int aTotalInterstitialCount { get; private set; }
	public int aStageInterstitialCount { get; private set; }
	public bool aIsInterstitialRequesting { get; private set; }

	public OnOfferWallFinishedDelegate aOnOfferWallFinishedDelegate { get; set; }
	public OnRewardedVideoFinishedDelegate aOnRewardedVideoFinishedDelegate { get; set; }

	/// <summary>
	/// While false, both retry coroutines hold after their current wait instead of sending another
	/// request; Init sets it true.
	/// </summary>
	public bool aIsRetryRequest { get; set; }


	private bool mIsInited;

	private Ad mOfferWallAd;
	/// <summary>
	/// Set when no offer wall day was ever stored; the next currency response or error is then
	/// consumed without crediting gold or firing the delegate.
	/// </summary>
	private bool mIsCheckOfferWallGarbage;

	private Ad mRewardedVideoAd;

	private Ad mInterstitialAd;

	/// <summary>
	/// Unity calls OnEnable after Awake, so the states Init sets to NoConnection become IsNotReady
	/// right away.
	/// </summary>
	private void Awake()
	{
		if (vManager == null)
		{
			Debug.LogError("vManager is empty - " + this);
		}

		Init();
	}

	/// <summary>
	/// OnDisable removes these same handlers, so a disabled object receives no SDK callbacks.
	/// </summary>
	private void OnEnable()
	{
		FyberCallback.NativeError += OnNativeExceptionReceivedFromSDK;
		FyberCallback.AdAvailable += OnAdAvailable;
		FyberCallback.AdNotAvailable += OnAdNotAvailable;
		FyberCallback.RequestFail += OnRequestFail;
		FyberCallback.AdStarted += OnAdStarted;
		FyberCallback.AdFinished += OnAdFinished;
		FyberCallback.VirtualCurrencySuccess += OnCurrencyResponse;
		FyberCallback.VirtualCurrencyError += OnCurrencyErrorResponse;

		aOfferWallState = OfferWallState.IsNotReady;
		aRewardedVideoState = RewardedVideoState.IsNotReady;
		aInterstitialState = InterstitialState.IsNotReady;
	}

	private void OnDisable()
	{
		FyberCallback.NativeError -= OnNativeExceptionReceivedFromSDK;
		FyberCallback.AdAvailable -= OnAdAvailable;
		FyberCallback.AdNotAvailable -= OnAdNotAvailable;
		FyberCallback.RequestFail -= OnRequestFail;
		FyberCallback.AdStarted -= OnAdStarted;
		FyberCallback.AdFinished -= OnAdFinished;
		FyberCallback.VirtualCurrencySuccess -= OnCurrencyResponse;
		FyberCallback.VirtualCurrencyError -= OnCurrencyErrorResponse;

		aOfferWallState = OfferWallState.NoConnection;
		aRewardedVideoState = RewardedVideoState.NoConnection;
		aInterstitialState = InterstitialState.NoConnection;
	}

	/// <summary>
	/// Guarded by mIsInited, so later calls do nothing. The cooldown array has to be allocated
	/// before each saved time is loaded into it.
	/// </summary>
	public void Init()
	{
		if (mIsInited)
			return;

		mIsInited = true;

		aOfferWallState = OfferWallState.NoConnection;
		aOfferWallRewardGold = 0;
		aIsOfferWallRequesting = false;
		mIsCheckOfferWallGarbage = false;
		aIsCheckOfferWallReward = false;

		_LoadLastOfferWallDay();

		aNextRewardedVideoTimes = new DateTime[cRewardedVideoTypeCount];
		
		// Starts at 1 to skip Free, whose slot has no saved time.
		for (int i=1 ; i<cRewardedVideoTypeCount ; i++)
		{
			_LoadNextRewardedVideoTime((RewardedVideoType)i);
		}

		aRewardedVideoState = RewardedVideoState.NoConnection;
		aIsUserViewedRewardedVideo = false;
		aRewardedVideoRewardGold = 0;
		aIsRewardedVideoRequesting = false;

		aInterstitialState = InterstitialState.NoConnection;
		aIsInterstitialRequesting = false;
		_LoadLastInterstitialDay();

		aIsRetryRequest = true;

		aActiveRewardedVideoType = RewardedVideoType.Free;
	}

	/// <summary>
	/// Starts the SDK with the Android app id and token from GameConfig. If a first-run check or an
	/// unconfirmed offer wall reward is pending, it asks for the currency balance at once so the
	/// currency handlers can settle it.
	/// </summary>
	public void Connect()
	{
		string appId = GameConfig.get.aFyberAppIdAndroid;
		string securityToken = GameConfig.get.aFyberSecurityTokenAndroid;

		Fyber.With(appId)
			.WithSecurityToken(securityToken)
			.Start();

		if (mIsCheckOfferWallGarbage == true || aIsCheckOfferWallReward == true)
		{
			Debug.LogWarning("Start() VirtualCurrencyRequester.Create().Request()");
			VirtualCurrencyRequester.Create().Request();
		}
	}

	public bool CheckConnected()
	{
		// The Check, Request and Show methods repeat these same three tests inline.
		if (GameManager.main.aIsAirplaneModeOn == true)
			return false;

		if (!GameManager.main.vHttpNetwork.aIsConnected)
			return false;

		if (!gameObject.activeInHierarchy)
			return false;

		return true;
	}

	public void CheckVirtualCurrencyRequest()
	{
		Debug.LogWarning("CheckVirtualCurrencyRequest() VirtualCurrencyRequester.Create().Request()");
		VirtualCurrencyRequester.Create().Request();
	}

	public bool CheckOfferWallAvailable()
	{
		if (GameManager.main.aIsAirplaneModeOn == true)
			return false;

		if (!GameManager.main.vHttpNetwork.aIsConnected)
			return false;

		if (!gameObject.activeInHierarchy)
			return false;

		// A new calendar day reloads the stored day, which resets today's count to 0 before the
		// limit test.
		if (aLastOfferWallDay.Date != DateTime.Now.Date)
		{
			_LoadLastOfferWallDay();
		}

		// Example: with a limit of 3, counts 0 to 2 allow the wall and 3 blocks it until the day
		// changes.
		if (aTodayOfferWallCount >= GameConfig.get.aOfferWallShowLimit)
			return false;

		return true;
	}

	public void RequestOfferWall()
	{
		if (GameManager.main.aIsAirplaneModeOn == true)
			return;

		if (!GameManager.main.vHttpNetwork.aIsConnected)
			return;

		if (!gameObject.activeInHierarchy)
			return;

		// Only one offer wall retry coroutine runs at a time, and none starts once an ad is ready.
		if (aIsOfferWallRequesting)
			return;

		if (aOfferWallState == OfferWallState.Ready)
			return;

		StartCoroutine(_RequestOfferWall());
	}

	public void ShowOfferWall()
	{
		if (GameManager.main.aIsAirplaneModeOn == true)
			return;

		if (!GameManager.main.vHttpNetwork.aIsConnected)
			return;

		if (!gameObject.activeInHierarchy)
			return;

		if (aIsOfferWallRequesting)
			return;

		// With no ad held yet, this call starts loading instead, and the caller must call Show
		// again after OnAdAvailable.
		if (mOfferWallAd == null)
		{
			RequestOfferWall();
			return;
		}

		// Saved before the wall opens so that, if the app closes before the currency response, the
		// next Init reloads the flag and Connect asks for the balance again.
		aIsCheckOfferWallReward = true;
		PlayerPrefs.SetInt(cCheckOfferWallRewardPrefKey, 1);
		PlayerPrefs.Save();

		mOfferWallAd.Start();
	}

	public void ResetOfferWall()
	{
		aOfferWallRewardGold = 0;
	}

	public string GetOfferWallRemainingTimeString()
	{
		if (GameManager.main.aIsAirplaneModeOn == true)
			return string.Empty;

		if (!GameManager.main.vHttpNetwork.aIsConnected)
			return string.Empty;

		if (!gameObject.activeInHierarchy)
			return string.Empty;

		// CheckOfferWallAvailable runs first and may reset the count for a new day, so the count
		// test sees the updated value; only the daily limit case shows a countdown to local
		// midnight.
		if (!CheckOfferWallAvailable() && aTodayOfferWallCount >= GameConfig.get.aOfferWallShowLimit)
		{
			DateTime dateTime = DateTime.Today.AddDays(1.0);
			TimeSpan remainingTime = dateTime - DateTime.Now;
			
			// Example: at 21:30:15 the span to midnight is 2:29:45, shown as "02:29:45".
			string remainingTimeString = string.Format("{0:D2}:{1:D2}:{2:D2}", remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds);
			
			return remainingTimeString;
		}

		return cWaitButtonLabel;
	}

	public bool CheckRewardedVideoAvailable(RewardedVideoType pRewardedVideoType)
	{
		if (GameManager.main.aIsAirplaneModeOn == true)
			return false;

		if (!GameManager.main.vHttpNetwork.aIsConnected)
			return false;

		if (!gameObject.activeInHierarchy)
			return false;

		// Stage and Shop must wait until their stored next time has passed.
		if (pRewardedVideoType == RewardedVideoType.Free)
			return true;

		if ((aNextRewardedVideoTimes[(int)pRewardedVideoType] - DateTime.Now).TotalSeconds > 0)
			return false;

		return true;
	}

	public void RequestRewardedVideo()
	{
		Debug.LogWarning("RequestRewardedVideo()");

		if (GameManager.main.aIsAirplaneModeOn == true)
			return;

		if (!GameManager.main.vHttpNetwork.aIsConnected)
			return;

		if (!gameObject.activeInHierarchy)
		{
			Debug.LogWarning("if (!gameObject.activeInHierarchy)");
			return;
		}

		if (aIsRewardedVideoRequesting)
		{
			Debug.LogWarning("if (aIsRewardedVideoRequesting)");
			return;
		}

		if (aRewardedVideoState == RewardedVideoState.Ready)
		{
			Debug.LogWarning("if (aRewardedVideoState == RewardedVideoState.Ready)");
			return;
		}

		// No new loop starts while an ad is already held, even if the state is not Ready.
		if (mRewardedVideoAd == null && !aIsRewardedVideoRequesting)
		{
			StartCoroutine(_RequestRewardedVideo());
		}
	}

	public void ShowRewardedVideo(RewardedVideoType pRewardedVideoType)
	{
		Debug.LogWarning("ShowRewardedVideo() pRewardedVideoType=" + pRewardedVideoType);

		if (GameManager.main.aIsAirplaneModeOn == true)
			return;

		if (!GameManager.main.vHttpNetwork.aIsConnected)
			return;

		if (!gameObject.activeInHierarchy)
			return;

		if (aIsRewardedVideoRequesting)
			return;

		if (mRewardedVideoAd == null)
		{
			RequestRewardedVideo();
			return;
		}

		// Recorded before Start so OnAdFinished applies the matching cooldown and reward amount
		// for this view.
		aActiveRewardedVideoType = pRewardedVideoType;
		mRewardedVideoAd.Start();
	}

	/// <summary>
	/// OnAdFinished keeps adding gold across views until this clears it.
	/// </summary>
	public void ResetRewardedVideo()
	{
		aIsUserViewedRewardedVideo = false;
		aRewardedVideoRewardGold = 0;
	}

	public string GetRewardedVideoRemainingTimeString(RewardedVideoType pRewardedVideoType)
	{
		if (GameManager.main.aIsAirplaneModeOn == true)
			return string.Empty;

		if (!GameManager.main.vHttpNetwork.aIsConnected)
			return string.Empty;

		if (!gameObject.activeInHierarchy)
			return string.Empty;

		if (pRewardedVideoType == RewardedVideoType.Free)
			return string.Empty;

		// A past time is clamped to zero so the label shows "Loading..." rather than a negative
		// countdown.
		TimeSpan remainingTime = aNextRewardedVideoTimes[(int)pRewardedVideoType] - DateTime.Now;
		if (remainingTime.TotalSeconds <= 0)
		{
			remainingTime = TimeSpan.Zero;
		}
		// Only minutes and seconds are shown: 90 seconds left gives "01:30", and 1 h 5 min 3 s
		// gives "05:03" because hours are dropped.
		string remainingTimeString = string.Format("{0:D2}:{1:D2}", remainingTime.Minutes, remainingTime.Seconds);
		if (remainingTime.Hours == 0 && remainingTime.Minutes == 0 && remainingTime.Seconds == 0)
		{
			remainingTimeString = cWaitButtonLabel;
		}
		return remainingTimeString;
	}

	public void RequestInterstitial()
	{
	}

	public void ShowInterstitial()
	{
		if (GameManager.main.aIsAirplaneModeOn == true)
			return;

		if (!GameManager.main.vHttpNetwork.aIsConnected)
			return;

		if (!gameObject.activeInHierarchy)
			return;

		if (aIsInterstitialRequesting)
			return;

		if (mInterstitialAd == null)
		{
			RequestInterstitial();
			return;
		}

		mInterstitialAd.Start();
	}

	/// <summary>
	/// A different saved day resets the count, the same day restores it, and no saved key at all
	/// marks first run through mIsCheckOfferWallGarbage.
	/// </summary>
	private void _LoadLastOfferWallDay()
	{
		if (PlayerPrefs.HasKey(cLastOfferWallDayPrefKey))
		{
			string lastOfferWallDayString = PlayerPrefs.GetString(cLastOfferWallDayPrefKey, DateTime.Now.ToString());
			aLastOfferWallDay = DateTime.Parse(lastOfferWallDayString);

			if (aLastOfferWallDay.Date != DateTime.Now.Date)
			{
				_ResetOfferWallDay();
			}
			else
			{
				aTodayOfferWallCount = PlayerPrefs.GetInt(cTodayOfferWallCountPrefKey, 0);
			}

			// 보상 요청 확인

			aIsCheckOfferWallReward = (PlayerPrefs.GetInt(cCheckOfferWallRewardPrefKey, 0) != 0);
		}
		else
		{
			mIsCheckOfferWallGarbage = true;

			_ResetOfferWallDay();
		}
	}

	/// <summary>
	/// Stamps now as the last offer wall day with a count of 0 and writes 0 to the saved
	/// pending-reward flag, so a reload on a new day reads that flag as false.
	/// </summary>
	private void _ResetOfferWallDay()
	{
		aLastOfferWallDay = DateTime.Now;
		aTodayOfferWallCount = 0;

		PlayerPrefs.SetString(cLastOfferWallDayPrefKey, aLastOfferWallDay.ToString());
		PlayerPrefs.SetInt(cTodayOfferWallCountPrefKey, aTodayOfferWallCount);

		PlayerPrefs.SetInt(cCheckOfferWallRewardPrefKey, 0);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Sends a request, waits 6 seconds, holds while aIsRetryRequest is false, and repeats until a
	/// callback clears aIsOfferWallRequesting; a callback arriving mid-wait still lets that wait
	/// finish first.
	/// </summary>
	private IEnumerator _RequestOfferWall()
	{
		aIsOfferWallRequesting = true;

		do
		{
			Debug.LogWarning("OfferWallRequester.Create().Request()");
			OfferWallRequester.Create().Request();

			yield return new WaitForSeconds(cOfferWallRetryDelay);

			while (aIsRetryRequest == false)
			{
				yield return null;
			}
		}
		while (aIsOfferWallRequesting);
	}

	/// <summary>
	/// Same loop as the offer wall one, with a 5-second wait and aIsRewardedVideoRequesting as the
	/// stop flag.
	/// </summary>
	private IEnumerator _RequestRewardedVideo()
	{
		aIsRewardedVideoRequesting = true;

		do
		{
			Debug.LogWarning("RewardedVideoRequester.Create().Request()");
			RewardedVideoRequester.Create().Request();

			yield return new WaitForSeconds(cRewardedVideoRetryDelay);

			while (aIsRetryRequest == false)
			{
				yield return null;
			}
		}
		while (aIsRewardedVideoRequesting);
	}

	/// <summary>
	/// A missing key yields the current time, so that type is available at once.
	/// </summary>
	private void _LoadNextRewardedVideoTime(RewardedVideoType pRewardedVideoType)
	{
		if (pRewardedVideoType == RewardedVideoType.Free)
			return;

		if (PlayerPrefs.HasKey(cNextRewardedVideoTimePrefKeys[(int)pRewardedVideoType]))
		{
			string nextRewardedVideoTimeString = PlayerPrefs.GetString(cNextRewardedVideoTimePrefKeys[(int)pRewardedVideoType], DateTime.Now.ToString());
			aNextRewardedVideoTimes[(int)pRewardedVideoType] = DateTime.Parse(nextRewardedVideoTimeString);
		}
		else
		{
			aNextRewardedVideoTimes[(int)pRewardedVideoType] = DateTime.Now;
		}
		
		Debug.LogWarning("_LoadNextRewardedVideoTime() " + cNextRewardedVideoTimePrefKeys[(int)pRewardedVideoType] + "=" + aNextRewardedVideoTimes[(int)pRewardedVideoType]);
	}

	private void _SaveNextRewardedVideoTime(RewardedVideoType pRewardedVideoType)
	{
		if (pRewardedVideoType == RewardedVideoType.Free)
			return;

		// Example: with a 30-minute delay, a view finished at 14:00 blocks that type until 14:30,
		// and the saved time keeps the block across a restart.
		aNextRewardedVideoTimes[(int)pRewardedVideoType] = DateTime.Now.AddMinutes(GameConfig.get.aRewardedVideoRequestDelayMinutes);

		PlayerPrefs.SetString(cNextRewardedVideoTimePrefKeys[(int)pRewardedVideoType], aNextRewardedVideoTimes[(int)pRewardedVideoType].ToString());

		Debug.LogWarning("_SaveNextRewardedVideoTime() " + cNextRewardedVideoTimePrefKeys[(int)pRewardedVideoType] + "=" + aNextRewardedVideoTimes[(int)pRewardedVideoType]);

		PlayerPrefs.Save();
	}

	/// <summary>
	/// Same day logic as the offer wall: a new day zeroes both interstitial counters, the same day
	/// restores them.
	/// </summary>
	private void _LoadLastInterstitialDay()
	{
		if (PlayerPrefs.HasKey(cLastInterstitialDayPrefKey))
		{
			string lastInterstitialDayString = PlayerPrefs.GetString(cLastInterstitialDayPrefKey, DateTime.Now.ToString());
			aLastInterstitialDay = DateTime.Parse(lastInterstitialDayString);

			if (aLastInterstitialDay.Date != DateTime.Now.Date)
			{
				_ResetInterstitialDay();
			}
			else
			{
				aTotalInterstitialCount = PlayerPrefs.GetInt(cTotalInterstitialCountPrefKey, 0);
				aStageInterstitialCount = PlayerPrefs.GetInt(cStageInterstitialCountPrefKey, 0);
			}
		}
		else
		{
			_ResetInterstitialDay();
		}
	}

	private void _ResetInterstitialDay()
	{
		aLastInterstitialDay = DateTime.Now;
		aTotalInterstitialCount = 0;
		aStageInterstitialCount = 0;

		PlayerPrefs.SetString(cLastInterstitialDayPrefKey, aLastInterstitialDay.ToString());
		PlayerPrefs.SetInt(cTotalInterstitialCountPrefKey, aTotalInterstitialCount);
		PlayerPrefs.SetInt(cStageInterstitialCountPrefKey, aStageInterstitialCount);

		PlayerPrefs.Save();
	}

	/// <summary>
	/// True when one more increment would reach the play count: with a play count of 3, a stage
	/// count of 2 gives 3 &gt;= 3.
	/// </summary>
	private bool _CheckInterstitialCount()
	{
		return (aStageInterstitialCount + 1 >= GameConfig.get.aInterstitialPlayCount);
	}

	/// <summary>
	/// With a play count of 3, the stage count runs 1, 2, then wraps to 0 as the total rises by 1;
	/// the day stamp is left unchanged.
	/// </summary>
	private void _IncrementInterstitialCount()
	{
		aStageInterstitialCount += 1;

		if (aStageInterstitialCount >= GameConfig.get.aInterstitialPlayCount)
		{
			aTotalInterstitialCount += 1;
			aStageInterstitialCount = 0;
		}

		PlayerPrefs.SetInt(cTotalInterstitialCountPrefKey, aTotalInterstitialCount);
		PlayerPrefs.SetInt(cStageInterstitialCountPrefKey, aStageInterstitialCount);

		PlayerPrefs.Save();
	}

	private void OnNativeExceptionReceivedFromSDK(string pMessage)
	{
		Debug.LogError("OnNativeExceptionReceivedFromSDK() pMessage=" + pMessage);
	}

	/// <summary>
	/// Clearing the requesting flag ends that format's retry loop after its current wait.
	/// </summary>
	private void OnAdAvailable(Ad ad)
	{
		Debug.Log("OnAdAvailable() ad.AdFormat=" + ad.AdFormat);

		switch (ad.AdFormat)
		{
		case AdFormat.OFFER_WALL:
			mOfferWallAd = ad;
			aOfferWallState = OfferWallState.Ready;
			aIsOfferWallRequesting = false;
			break;

		case AdFormat.REWARDED_VIDEO:
			mRewardedVideoAd = ad;
			aRewardedVideoState = RewardedVideoState.Ready;
			aIsRewardedVideoRequesting = false;
			break;

		case AdFormat.INTERSTITIAL:
			mInterstitialAd = ad;
			aInterstitialState = InterstitialState.Ready;
			aIsInterstitialRequesting = false;
			break;
		}
	}

	/// <summary>
	/// Drops any held ad and ends the retry loop but leaves the state unchanged, so a later Request
	/// call starts a new loop.
	/// </summary>
	private void OnAdNotAvailable(AdFormat adFormat)
	{
		Debug.LogWarning("OnAdNotAvailable() adFormat=" + adFormat);

		switch (adFormat)
		{
		case AdFormat.OFFER_WALL:
			mOfferWallAd = null;
			aIsOfferWallRequesting = false;
			break;

		case AdFormat.REWARDED_VIDEO:
			mRewardedVideoAd = null;
			aIsRewardedVideoRequesting = false;
			break;

		case AdFormat.INTERSTITIAL:
			mInterstitialAd = null;
			aIsInterstitialRequesting = false;
			break;
		}
	}

	/// <summary>
	/// The error carries no format here, so all three requesting flags are cleared and every
	/// running retry loop stops.
	/// </summary>
	private void OnRequestFail(RequestError error)
	{
		Debug.LogError("OnRequestError: " + error.Description);
		aIsOfferWallRequesting = false;
		aIsRewardedVideoRequesting = false;
		aIsInterstitialRequesting = false;
	}

	/// <summary>
	/// Each held ad is cleared once started, so the next Show call first requests a new one; only
	/// an interstitial start advances the interstitial counters.
	/// </summary>
	private void OnAdStarted(Ad ad)
	{
		switch (ad.AdFormat)
		{
		case AdFormat.OFFER_WALL:
			mOfferWallAd = null;
			aOfferWallState = OfferWallState.IsNotReady;
			break;

		case AdFormat.REWARDED_VIDEO:
			mRewardedVideoAd = null;
			aRewardedVideoState = RewardedVideoState.IsNotReady;
			break;

		case AdFormat.INTERSTITIAL:
			mInterstitialAd = null;
			aInterstitialState = InterstitialState.IsNotReady;
			_IncrementInterstitialCount();
			break;
		}
	}

	private void OnAdFinished(AdResult result)
	{
		switch (result.AdFormat)
		{
		case AdFormat.OFFER_WALL:
			Debug.Log("OfferWall closed with result: " + result.Status + " and message: " + result.Message);

			// On success the amount is not known yet, and OnCurrencyResponse fires the delegate
			// with true; any other status fires it with false at once.
			if (result.Status == AdStatus.OK)
			{
				Debug.LogWarning("OnAdFinished(OFFER_WALL) VirtualCurrencyRequester.Create().Request()");
				VirtualCurrencyRequester.Create().Request();
			}
			else
			{
				if (aOnOfferWallFinishedDelegate != null)
				{
					aOnOfferWallFinishedDelegate(false);
				}
			}
			break;
					
		case AdFormat.REWARDED_VIDEO:
			Debug.Log("RewardedVideo closed with result: " + result.Status + " and message: " + result.Message);

			// Counts as viewed only when the status is OK and the message is exactly
			// "CLOSE_FINISHED".
			aIsUserViewedRewardedVideo = (result.Status == AdStatus.OK && result.Message == "CLOSE_FINISHED");
			if (aIsUserViewedRewardedVideo)
			{
				_SaveNextRewardedVideoTime(aActiveRewardedVideoType);

				// Free falls into the default branch and gets the shop amount; its cooldown save
				// above returned early.
				switch (aActiveRewardedVideoType)
				{
				case RewardedVideoType.Stage:
					aRewardedVideoRewardGold += GameConfig.get.aStageRewardedVideoRewardGold;
					break;

				case RewardedVideoType.Shop:
				default:
					aRewardedVideoRewardGold += GameConfig.get.aShopRewardedVideoRewardGold;
					break;
				}

				Debug.LogWarning("OnAdFinished(REWARDED_VIDEO) VirtualCurrencyRequester.Create().Request()");
				VirtualCurrencyRequester.Create().Request();
			}
					
			// Fires on every rewarded video close, with false when the video was not fully viewed.
			if (aOnRewardedVideoFinishedDelegate != null)
			{
				aOnRewardedVideoFinishedDelegate(aIsUserViewedRewardedVideo);
			}
			break;

		case AdFormat.INTERSTITIAL:
			Debug.Log("Interstitial closed with result: " + result.Status + " and message: " + result.Message);
			break;
		}
	}

	private void OnCurrencyResponse(VirtualCurrencyResponse response)
	{
		Debug.LogWarning("OnCurrencyResponse() " +
						"Delta of coins: " + response.DeltaOfCoins + ". " +
						"Transaction ID: " + response.LatestTransactionId + ".\n" +
						"Curreny ID: " + response.CurrencyId + ". " +
						"Currency Name: " + response.CurrencyName + ". " +
						"Is the default currency?: " + response.DefaultCurrency
			);

		// First-run case: the response only clears the flags, so a balance already waiting is not
		// credited.
		if (mIsCheckOfferWallGarbage)
		{
			mIsCheckOfferWallGarbage = false;
			aIsCheckOfferWallReward = false;
		}
		else
		{
			// Every other response lands here, including one requested after a rewarded video, and
			// only a positive delta is added to the offer wall gold.
			int rewardGold = (int)response.DeltaOfCoins;

			if (rewardGold > 0)
			{
				aOfferWallRewardGold += rewardGold;
			}

			Debug.Log("aOfferWallRewardGold=" + aOfferWallRewardGold);

			// The delegate gets true even for a zero delta; a delta of 50 adds 50 gold and raises
			// today's count by 1, while 0 leaves both unchanged.
			if (aOnOfferWallFinishedDelegate != null)
			{
				aOnOfferWallFinishedDelegate(true);
			}

			aIsCheckOfferWallReward = false;

			if (rewardGold > 0)
			{
				aTodayOfferWallCount += 1;
				PlayerPrefs.SetInt(cTodayOfferWallCountPrefKey, aTodayOfferWallCount);
			}

			PlayerPrefs.SetInt(cCheckOfferWallRewardPrefKey, 0);
			PlayerPrefs.Save();
		}
	}

	private void OnCurrencyErrorResponse(VirtualCurrencyErrorResponse vcsError)
	{
		Debug.LogWarning(string.Format("OnCurrencyErrorResponse() Delta of coins request failed.\nError Type: {0}\nError Code: {1}\nError Message: {2}",
			vcsError.Type,
			vcsError.Code,
			vcsError.Message
			));

		// First-run errors are consumed silently; otherwise the delegate gets false and the saved
		// pending flag is cleared, so Connect will not ask again.
		if (mIsCheckOfferWallGarbage)
		{
			mIsCheckOfferWallGarbage = false;
			aIsCheckOfferWallReward = false;
		}
		else
		{
			if (aOnOfferWallFinishedDelegate != null)
			{
				aOnOfferWallFinishedDelegate(false);
			}

			aIsCheckOfferWallReward = false;
			PlayerPrefs.SetInt(cCheckOfferWallRewardPrefKey, 0);
			PlayerPrefs.Save();
		}
	}
}
