// Stand-in for the Google Analytics V3 Unity plug-in (a scene component): nothing is sent; the session start, screens
// and events are printed on the log as "[GoogleAnalytics] session <bundleVersion>" / "[GoogleAnalytics] screen <name>" /
// "[GoogleAnalytics] event <category>/<action>/<label>/<value>".
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public string bundleVersion;

	public void StartSession() { Debug.Log("[GoogleAnalytics] session " + bundleVersion); }
	public void DispatchHits() { }
	public void LogScreen(AppViewHitBuilder builder) { Debug.Log("[GoogleAnalytics] screen " + builder.mScreenName); }
	public void LogEvent(EventHitBuilder builder) { Debug.Log("[GoogleAnalytics] event " + builder.mCategory + "/" + builder.mAction + "/" + builder.mLabel + "/" + builder.mValue); }
}

public class AppViewHitBuilder
{
	internal string mScreenName;
	public AppViewHitBuilder SetScreenName(string screenName) { mScreenName = screenName; return this; }
}

public class EventHitBuilder
{
	internal string mCategory, mAction, mLabel;
	internal long mValue;
	public EventHitBuilder SetEventCategory(string eventCategory) { mCategory = eventCategory; return this; }
	public EventHitBuilder SetEventAction(string eventAction) { mAction = eventAction; return this; }
	public EventHitBuilder SetEventLabel(string eventLabel) { mLabel = eventLabel; return this; }
	public EventHitBuilder SetEventValue(long eventValue) { mValue = eventValue; return this; }
}
