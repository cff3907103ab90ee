// Stand-in for the AppsFlyer tracking SDK: nothing is sent; tracked events are recorded in sEvents.
using System.Collections.Generic;

public static class AppsFlyer
{
	public static readonly List<string> sEvents = new List<string>();

	public static void setIsDebug(bool shouldEnable) { }
	public static void init(string devKey) { }
	public static void setAppID(string appID) { }
	public static void loadConversionData(string callbackObject) { }
	public static void createValidateInAppListener(string callbackObject, string successMethod, string failMethod) { }
	public static void setGCMProjectNumber(string projectNumber) { }
	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues) { sEvents.Add(eventName); }
}
