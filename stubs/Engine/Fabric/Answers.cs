// Stand-in for Fabric Answers (event analytics): each event is logged, nothing is sent.
using System.Collections.Generic;

namespace Fabric.Answers
{
	public static class Answers
	{
		public static void LogPurchase(decimal? price = null, string currency = null, bool? success = null, string itemName = null,
			string itemType = null, string itemId = null, Dictionary<string, object> customAttributes = null)
		{
			ServiceLog.Call("Answers", "LogPurchase", price, currency, success, itemName, itemType, itemId, customAttributes);
		}
		public static void LogSignUp(string method = null, bool? success = null, Dictionary<string, object> customAttributes = null)
		{
			ServiceLog.Call("Answers", "LogSignUp", method, success, customAttributes);
		}
		public static void LogLogin(string method = null, bool? success = null, Dictionary<string, object> customAttributes = null)
		{
			ServiceLog.Call("Answers", "LogLogin", method, success, customAttributes);
		}
		public static void LogCustom(string eventName, Dictionary<string, object> customAttributes = null)
		{
			ServiceLog.Call("Answers", "LogCustom", eventName, customAttributes);
		}
	}
}
