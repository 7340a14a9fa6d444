// Stand-in for the game maker's analytics library (AlleTro.Analytics): the sender of the game's
// analytics events. No analytics service here: each event is logged.
using System.Collections.Generic;

namespace AlleTro.Analytics
{
	public static class EventSender
	{
		public static void Send(string placement, string item, string label, Dictionary<string, string> eventArgs)
		{
			ServiceLog.Call("AlleTro", "Send", placement, item, label, eventArgs);
		}
	}
}
