// Stand-in for the AppsFlyer SDK (install attribution and events): each call is logged, nothing is sent.
using System.Collections.Generic;

public static class AppsFlyer
{
	public static void setAppsFlyerKey(string key) { ServiceLog.Call("AppsFlyer", "setAppsFlyerKey", key); }
	public static void setAppID(string appID) { ServiceLog.Call("AppsFlyer", "setAppID", appID); }
	public static void init(string devKey, string callbackObject) { ServiceLog.Call("AppsFlyer", "init", devKey, callbackObject); }
	public static void setIsDebug(bool shouldEnable) { ServiceLog.Call("AppsFlyer", "setIsDebug", shouldEnable); }
	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		ServiceLog.Call("AppsFlyer", "trackRichEvent", eventName, eventValues);
	}
}
