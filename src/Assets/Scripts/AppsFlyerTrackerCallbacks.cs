/*
 * Keeps a single persistent instance that sets up the AppsFlyer plugin in Start and sends named
 * events through AppsFlyer.trackRichEvent. It also records in PlayerPrefs which milestone events
 * have been sent. Each SetEvent_ method tracks an event and then stores a flag of 1 under
 * "AppsFlyer_" plus a key. LoadEventLogs copies stored flags into the aIs properties, so those
 * properties show the state at the last load, not later SetEvent_ calls. The callback methods only
 * print what the plugin hands them.
 */
using UnityEngine;

public class AppsFlyerTrackerCallbacks : MonoBehaviour
{
	public string vAppsFlyerDevKey = "YOUR_APPSFLYER_DEV_KEY";
	public string vAppleAppId = "YOUR_APPLE_APP_ID";
	public string vAndroidAppId = "YOUR_ANDROID_APP_ID";

	/// <summary>
	/// Holds the first instance created; Awake sets it and OnDestroy clears it.
	/// </summary>
	static AppsFlyerTrackerCallbacks sMain;
	public static AppsFlyerTrackerCallbacks main { get { return sMain; } }


	/// <summary>
	/// These properties change only inside LoadEventLogs, so they stay stale after a SetEvent_ call
	/// until LoadEventLogs runs again.
	/// </summary>
	public bool aIsPlayed2Days { get; private set; }
	public bool aIsPlayed3Days { get; private set; }
	public bool aIsPlayed3Stages { get; private set; }
	public bool aIsPlayed5Stages { get; private set; }
	public bool aIsPlayed10Stages { get; private set; }
	public bool aIsUnlockCustomLancelot { get; private set; }

	public bool aIsUnlockVerdandi { get; private set; }
	public bool aIsUnlockCustomVerdandi { get; private set; }

	public bool aIsUnlockAria { get; private set; }
	public bool aIsUnlockCustomAria { get; private set; }

	bool mIsTokenSent;

	/// <summary>
	/// Keeps the flags apart from other PlayerPrefs keys; for example, "Played2Days" is stored
	/// under "AppsFlyer_Played2Days".
	/// </summary>
	static readonly string cLogPrefix = "AppsFlyer_";


	#region Unity Functions 
	void Awake()
	{
		// The first instance to wake becomes the singleton and survives scene loads; any later
		// copy destroys its GameObject and returns before touching sMain.
		if (sMain == null)
		{
			sMain = this;

			if (Application.isPlaying)
				DontDestroyOnLoad(gameObject);
		}
		else if (sMain != this)
		{
			DestroyObject(gameObject);
			return;
		}
	}

	void Start()
	{
		Application.runInBackground = true;
		Screen.orientation = ScreenOrientation.Portrait;
		DontDestroyOnLoad(this);

		AppsFlyer.setIsDebug (true);

		// The dev key and the Android app ID are given here; vAppleAppId is not passed anywhere in
		// this method.
		AppsFlyer.init (vAppsFlyerDevKey);
		AppsFlyer.setAppID (vAndroidAppId);
		// The receiver name here and the two method names below are plain strings, so they must
		// match this object and the onInAppBilling methods in name.
		AppsFlyer.loadConversionData ("AppsFlyerTrackerCallbacks");

		AppsFlyer.createValidateInAppListener ("AppsFlyerTrackerCallbacks", "onInAppBillingSuccess", "onInAppBillingFailure");

		AppsFlyer.setGCMProjectNumber ("YOUR_GCM_PROJECT_NUMBER");

		// Runs last in Start, so the aIs properties are false until Start has run.
		LoadEventLogs();
	}

	void OnDestroy()
	{
		// Only the registered instance clears sMain and sends the app to the background; destroyed
		// duplicates skip both steps.
		if (sMain == this)
		{
			sMain = null;
		
			_GoToBackgroundState();
		}
	}

	void Update()
	{
	}
	#endregion


	#region Public Functions
	public bool LoadEventLog(string pEventName)
	{
		// A missing key falls back to 0, so an event never saved reads as false; only a stored 1
		// counts as true.
		if (PlayerPrefs.GetInt(cLogPrefix + pEventName, 0) == 1)
		{
			return true;
		}

		return false;
	}

	public void SaveEventLog(string pEventName)
	{
		PlayerPrefs.SetInt(cLogPrefix + pEventName, 1);
		// Flushes to storage at once, so the flag survives even if the app is killed soon after.
		PlayerPrefs.Save();

		Debug.Log("SaveEventLog() pEventName=" + pEventName);
	}

	public void LoadEventLogs()
	{
		aIsPlayed2Days = LoadEventLog("Played2Days");
		aIsPlayed3Days = LoadEventLog("Played3Days");
		aIsPlayed3Stages = LoadEventLog("Played3Stages");
		aIsPlayed5Stages = LoadEventLog("Played5Stages");
		aIsPlayed10Stages = LoadEventLog("Played10Stages");

		aIsUnlockCustomLancelot = LoadEventLog("UnlockCustomLancelot");

		aIsUnlockVerdandi = LoadEventLog("UnlockVerdandi");
		aIsUnlockCustomVerdandi = LoadEventLog("UnlockCustomVerdandi");

		aIsUnlockAria = LoadEventLog("UnlockAria");
		aIsUnlockCustomAria = LoadEventLog("UnlockCustomAria");
	}

	public void TrackTestEvent()
	{
		var eventValue = new System.Collections.Generic.Dictionary<string, string>();
		// Sends fixed sample values under a fixed event name, independent of any real purchase.
		eventValue.Add("af_revenue", "200");
		eventValue.Add("af_content_type", "category_a");
		eventValue.Add("af_content_id", "1234567");
		eventValue.Add("af_currency", "USD");
		AppsFlyer.trackRichEvent("test_purchase_0418", eventValue);

		Debug.LogWarning("TrackTestEvent() - " + this);
	}

	public void TrackPurchaseEvent(string pContentId, string pRevenue)
	{
		var eventValue = new System.Collections.Generic.Dictionary<string, string>();
		eventValue.Add("af_currency", "USD");  //Revenue currency type, such as USD, EUR, etc.
		// The revenue string is forwarded as given, with currency fixed to USD and quantity fixed
		// to 1.
		eventValue.Add("af_revenue", pRevenue);
		eventValue.Add("af_quantity", "1");  // This is an example of a quantity parameter.
		eventValue.Add("af_content_id", pContentId);

		AppsFlyer.trackRichEvent("af_purchase", eventValue);

		Debug.LogWarning("TrackPurchaseEvent() - " + this);
	}

	public void TrackEvent(string pEventName)
	{
		var eventValue = new System.Collections.Generic.Dictionary<string, string>();
		// Every generic event carries the same content id of "1", so events differ only by name.
		eventValue.Add("af_content_id", "1");

		AppsFlyer.trackRichEvent(pEventName, eventValue);
	}

	public void SetEvent_Played2Days()
	{
		// Nothing checks whether the event was already sent: a second call tracks it again and
		// rewrites the flag as 1, so callers should test the matching aIs property or LoadEventLog
		// first.
		TrackEvent("played_2_days");
		SaveEventLog("Played2Days");
	}

	public void SetEvent_Played3Days()
	{
		TrackEvent("played_3_days");
		SaveEventLog("Played3Days");
	}

	public void SetEvent_Played3Stages()
	{
		TrackEvent("played_3_stages");
		SaveEventLog("Played3Stages");
	}

	public void SetEvent_Played5Stages()
	{
		TrackEvent("played_5_stages");
		SaveEventLog("Played5Stages");
	}

	public void SetEvent_Played10Stages()
	{
		TrackEvent("played_10_stages");
		SaveEventLog("Played10Stages");
	}

	public void SetEvent_UnlockCustomLancelot()
	{
		TrackEvent("unlock_custom_lancelot");
		SaveEventLog("UnlockCustomLancelot");
	}

	public void SetEvent_UnlockVerdandi()
	{
		TrackEvent("unlock_verdandi");
		SaveEventLog("UnlockVerdandi");
	}

	public void SetEvent_UnlockCustomVerdandi()
	{
		TrackEvent("unlock_custom_verdandi");
		SaveEventLog("UnlockCustomVerdandi");
	}

	public void SetEvent_UnlockAria()
	{
		TrackEvent("unlock_aria");
		SaveEventLog("UnlockAria");
	}

	public void SetEvent_UnlockCustomAria()
	{
		TrackEvent("unlock_custom_aria");
		SaveEventLog("UnlockCustomAria");
	}

	public void SetEvent_UnlockParcivale()
	{
		TrackEvent("unlock_parcivale");
		SaveEventLog("UnlockParcivale");
	}

	public void SetEvent_UnlockEcaterina()
	{
		TrackEvent("unlock_ecaterina");
		SaveEventLog("UnlockEcaterina");
	}

	public void SetEvent_UnlockAmon()
	{
		TrackEvent("unlock_amon");
		SaveEventLog("UnlockAmon");
	}
	#endregion


	#region Protected or Private Functions
	void _GoToBackgroundState()
	{
		// Reaches the Android activity through UnityPlayer.currentActivity via JNI and asks it to
		// move its task to the back; these classes exist only on Android.
		AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
		activity.Call<bool>("moveTaskToBack", true);
	}
	#endregion


	#region Callback Functions
	// Mark AppsFlyer CallBacks
	public void didReceiveConversionData(string conversionData)
	{
		print("AppsFlyerTrackerCallbacks:: got conversion data = " + conversionData);

		// This is a plain substring test, so any payload that contains "Non" anywhere, such as a
		// "Non-organic" status, is logged as non-organic, and everything else as organic.
		if (conversionData.Contains("Non"))
		{
			Debug.LogWarning("Non-Organic Install");
		}
		else
		{
			Debug.LogWarning("Organic Install");
		}
	}


	public void didReceiveConversionDataWithError(string error)
	{
		print("AppsFlyerTrackerCallbacks:: got conversion data error = " + error);
	}


	public void didFinishValidateReceipt(string validateResult)
	{
		print("AppsFlyerTrackerCallbacks:: got didFinishValidateReceipt  = " + validateResult);
	}


	public void didFinishValidateReceiptWithError(string error)
	{
		print("AppsFlyerTrackerCallbacks:: got idFinishValidateReceiptWithError error = " + error);
	}


	public void onAppOpenAttribution(string validateResult)
	{
		print("AppsFlyerTrackerCallbacks:: got onAppOpenAttribution  = " + validateResult);								
	}


	public void onAppOpenAttributionFailure(string error)
	{
		print("AppsFlyerTrackerCallbacks:: got onAppOpenAttributionFailure error = " + error);
	}

	/// <summary>
	/// Named in createValidateInAppListener as the success receiver, so renaming it breaks that
	/// link.
	/// </summary>
	public void onInAppBillingSuccess() {
		print("AppsFlyerTrackerCallbacks:: got onInAppBillingSuccess succcess");
	}

	public void onInAppBillingFailure(string error) {
		print("AppsFlyerTrackerCallbacks:: got onInAppBillingFailure error = " + error);		
	}
	#endregion
}
