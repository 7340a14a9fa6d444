using System.Diagnostics;
using Fabric.Crashlytics;

/// <summary>
/// The game's crash-report log (Crashlytics): breadcrumb messages, non-fatal errors by category,
/// session keys, and who the user is (the device until a player is loaded, then the player).
/// </summary>
public static class CrashManager
{
    public static void LogCrashlytics(string message)
    {
        Crashlytics.Log(message);
    }

    /// <summary>
    /// Records a non-fatal error under its category, with the caller's stack trace.
    /// </summary>
    public static void LogException(string category, string message)
    {
        Crashlytics.RecordCustomException(category, message, new StackTrace(1, true).ToString());
    }

    public static void SetCrashlyticsKey(string key, string value)
    {
        Crashlytics.SetKeyValue(key, value);
    }

    public static void SetDefaultDeviceId(string deviceId)
    {
        Crashlytics.SetKeyValue("device_id", deviceId);
        Crashlytics.SetUserIdentifier(deviceId);
    }

    public static void SetPlayerId(string playerId)
    {
        Crashlytics.SetUserIdentifier(playerId);
    }
}
