// Stand-in for the AppsFlyer tracking SDK: nothing is sent; a tracked event is printed on the log
// ("[AppsFlyer] trackRichEvent <name> <key=value,...>").
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AppsFlyer
{
	public static void setIsDebug(bool shouldEnable) { }
	public static void init(string devKey) { }
	public static void setAppID(string appID) { }
	public static void loadConversionData(string callbackObject) { }
	public static void createValidateInAppListener(string callbackObject, string successMethod, string failMethod) { }
	public static void setGCMProjectNumber(string projectNumber) { }
	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		Debug.Log("[AppsFlyer] trackRichEvent " + eventName + " " + string.Join(",", eventValues.Select(v => v.Key + "=" + v.Value)));
	}
}
