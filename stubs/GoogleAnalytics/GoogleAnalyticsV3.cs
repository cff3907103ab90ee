// Stand-in for the Google Analytics V3 Unity plug-in (a scene component): nothing is sent; screens and events are
// recorded in aHits as "screen <name>" / "event <category>/<action>/<label>/<value>".
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public string bundleVersion;
	public readonly List<string> aHits = new List<string>();

	public void StartSession() { }
	public void DispatchHits() { }
	public void LogScreen(AppViewHitBuilder builder) { aHits.Add("screen " + builder.mScreenName); }
	public void LogEvent(EventHitBuilder builder) { aHits.Add("event " + builder.mCategory + "/" + builder.mAction + "/" + builder.mLabel + "/" + builder.mValue); }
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
