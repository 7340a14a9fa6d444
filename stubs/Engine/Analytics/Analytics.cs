// Stand-in for Unity Analytics (UnityEngine.Analytics): each custom event is logged, nothing is sent.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static void CustomEvent(string customEventName) { ServiceLog.Call("UnityAnalytics", "CustomEvent", customEventName); }
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			ServiceLog.Call("UnityAnalytics", "CustomEvent", customEventName, eventData);
		}
	}
}
