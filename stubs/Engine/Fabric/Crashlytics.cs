// Stand-in for Fabric Crashlytics (crash reporting): each call is logged, nothing is sent.
namespace Fabric.Crashlytics
{
	public static class Crashlytics
	{
		public static void Log(string message) { ServiceLog.Call("Crashlytics", "Log", message); }
		public static void SetKeyValue(string key, string value) { ServiceLog.Call("Crashlytics", "SetKeyValue", key, value); }
		public static void SetUserIdentifier(string identifier) { ServiceLog.Call("Crashlytics", "SetUserIdentifier", identifier); }
		public static void RecordCustomException(string name, string reason, string stackTraceString)
		{
			ServiceLog.Call("Crashlytics", "RecordCustomException", name, reason, stackTraceString);
		}
	}
}
