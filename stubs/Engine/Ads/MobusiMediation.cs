// Stand-in for the Mobusi mediation ads SDK. After initialising, the SDK reports on the next frame that
// a rewarded video is loaded: every rewarded video asked for is shown and watched to the end on the next
// frame (OnShow, OnReward, OnClose), and the next video is loaded after it. The test-suite mode only logs.

public interface MobusiMediationDelegate
{
	void OnClose(MobusiMediation.AdTypes adType, string provider, string zoneId);
	void OnMediationLoaded(MobusiMediation.AdTypes adType);
	void OnReward(MobusiMediation.AdTypes adType, string provider, string zoneId);
	void OnShow(MobusiMediation.AdTypes adType, string provider, string zoneId);
}

public static class MobusiMediation
{
	public enum AdTypes { BANNER, INTERSTITIAL, REWARD_VIDEO }

	const string Provider = "stand-in";
	static MobusiMediationDelegate listener;

	static void NextFrame(System.Action action) { UnityEngine.PlayerLoop.Schedule(UnityEngine.Time.time, action); }

	public static void InitWithAppId(string appHash, MobusiMediationDelegate mediationDelegate)
	{
		ServiceLog.Call("Mobusi", "InitWithAppId", appHash);
		listener = mediationDelegate;
		NextFrame(() => listener.OnMediationLoaded(AdTypes.REWARD_VIDEO));
	}

	public static void SetLogging(bool enabled) { ServiceLog.Call("Mobusi", "SetLogging", enabled); }

	public static void InitTest(string appHash) { ServiceLog.Call("Mobusi", "InitTest", appHash); }

	public static void ShowVideoRewardedWithZone(string zoneId)
	{
		ServiceLog.Call("Mobusi", "ShowVideoRewardedWithZone", zoneId);
		var shownTo = listener;
		NextFrame(() =>
		{
			shownTo.OnShow(AdTypes.REWARD_VIDEO, Provider, zoneId);
			shownTo.OnReward(AdTypes.REWARD_VIDEO, Provider, zoneId);
			shownTo.OnClose(AdTypes.REWARD_VIDEO, Provider, zoneId);
			shownTo.OnMediationLoaded(AdTypes.REWARD_VIDEO);
		});
	}
}
