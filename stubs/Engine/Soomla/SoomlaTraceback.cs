// Stand-in for the Soomla Traceback SDK (ad and user tracking): each call is logged, nothing is sent.
using System.Collections.Generic;

namespace Soomla.Traceback
{
	public static class SoomlaTraceback
	{
		public static void Initialize(string appKey, string userId) { ServiceLog.Call("Soomla", "Initialize", appKey, userId); }
		public static void SetUserConsent(bool consent) { ServiceLog.Call("Soomla", "SetUserConsent", consent); }
		public static void AddTags(List<string> tags) { ServiceLog.Call("Soomla", "AddTags", tags); }
	}
}
