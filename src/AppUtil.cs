using UnityEngine;

/// <summary>
/// Facts about the installed app: its platform (client type), bundle code, version, identifier,
/// advertising id and the store's public key, as sent to the server and shown in the settings.
/// </summary>
public static class AppUtil
{
    // The bundle (build) code of this version; saves carry it as their SaveVersion, so it is
    // never below the newest save format (130).
    private const int AppBundleCode = 130;

    private const string GooglePlayPublicKey = "GOOGLE_PLAY_PUBLIC_KEY";

    public static RuntimePlatform GetClientType()
    {
#if UNITY_IOS
        return RuntimePlatform.IPhonePlayer;
#else
        return RuntimePlatform.Android;
#endif
    }

    public static int GetAppBundleCode()
    {
        return AppBundleCode;
    }

    public static string GetGameVersionCode()
    {
        return string.Format("{0} ({1})", Application.version, AppBundleCode);
    }

    public static string GetAppIdentifier()
    {
        return Application.identifier;
    }

    public static string GetAppAdvertisingId()
    {
#if UNITY_IOS
        return UnityEngine.iOS.Device.advertisingIdentifier;
#else
        return null;
#endif
    }

    public static string GetPublicKey()
    {
        return GooglePlayPublicKey;
    }
}
