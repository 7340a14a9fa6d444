/*
 * Keeps a per-type budget of rewarded videos and connects the game to the MobusiMediation ad SDK.
 * Init fills the budget from the RewardVideoDefinition maxima and, outside the editor, starts the
 * SDK once per process. FixedUpdate drives UpdateStep, which adds one video of every type every
 * 18000 seconds. RequestRewardVideo stores the callback and the video type. The SDK callbacks then
 * pause or resume audio, spend one video in OnReward and clear that stored state. In the editor no
 * ad is shown and the callback runs at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MobusiImplementation : MonoBehaviour, MobusiMediationDelegate
{
    private const string androidAppHash = "YOUR_ANDROID_APP_HASH";
    private const string iosAppHash = "YOUR_IOS_APP_HASH";

    /// <summary>
    /// Static, so the SDK start in Init happens once per process even if this component is created
    /// again.
    /// </summary>
    private static bool mobusiInitialized = false;

    /// <summary>
    /// Set by RequestRewardVideo and run in OnReward. OnError and OnReward reset it to null, so a
    /// later reward cannot run an old callback.
    /// </summary>
    private Action rewardVideoCallback;
    /// <summary>
    /// The type that OnReward charges; it is None while no video request is pending.
    /// </summary>
    private RewardVideoType currentlyShownRvType = RewardVideoType.None;

    private static MobusiImplementation instance;

    private bool isBannerLoaded = false;
    private bool isInterLoaded = false;
    private bool isRVLoaded = false;

    /// <summary>
    /// Videos left per type. It stays null until Init or the setter fills it, which is why readers
    /// check for null first.
    /// </summary>
    private Dictionary<RewardVideoType, int> availableRvs;
    /// <summary>
    /// UpdateStep refills once TimeManager.Now passes this. Its default is DateTime.MinValue, so
    /// the first UpdateStep refills at once unless other code sets it first.
    /// </summary>
    public DateTime NextRvTime;
    
    public MobusiImplementation()
    {

    }

    public static MobusiImplementation Instance
    {
        get { return instance; }
    }

    public Dictionary<RewardVideoType,int> AvailableRvs
    {
        get
        {
            return this.availableRvs;
        }
        set
        {
            // Assigning null stores an empty dictionary, so later lookups find no key and
            // GetAvailableRv returns 0.
            if (value == null)
                this.availableRvs = new Dictionary<RewardVideoType, int>();
            else
                this.availableRvs = value;
        }

    }

    #region Unity lifecycle

    void Awake()
    {
        // Keeps one instance across scene loads. A duplicate created by a later scene destroys its
        // own GameObject.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Checks run in this order: the None type, an active guided tutorial, a count of zero, then
    /// the editor, where the video is always ready. Elsewhere a video is ready only after the SDK
    /// reported one loaded.
    /// </summary>
    public bool IsRewardVideoReady(RewardVideoType rvType)
    {
        if(rvType == RewardVideoType.None)
            return false;

        if (TutorialManager.Instance.IsGuidedTutorialActive)
            return false;

        int availableRvNumber = GetAvailableRv(rvType);
        if (availableRvNumber <= 0)
            return false;

        if (Application.isEditor)
            return true;

        return this.isRVLoaded;        
    }

    public int GetAvailableRv(RewardVideoType rvType)
    {
        if (this.AvailableRvs == null)
            return 0;
        if (!this.AvailableRvs.ContainsKey(rvType))
            return 0;
        return this.availableRvs[rvType];
    }

    /// <summary>
    /// Adds one video, capped at the type's maximum. For example, a count of 2 with a maximum of 3
    /// becomes 3, and 3 stays 3. A negative maximum pins the count to 1, and a missing key starts
    /// at 1.
    /// </summary>
    private void IncrementAvailableRv(RewardVideoType rvType)
    {
        if(this.AvailableRvs == null)
            return;

        if (this.AvailableRvs.ContainsKey(rvType))
        {
            int availableRvNumber = this.AvailableRvs[rvType] + 1;
            int maxRvNumber = RewardVideoDefinition.GetMaxRVsOfType(rvType);
            if (maxRvNumber < 0)
                availableRvNumber = 1;
            else
                availableRvNumber = Mathf.Clamp(availableRvNumber, 0, maxRvNumber);

            this.availableRvs[rvType] = availableRvNumber;
        }
        else
        {
            this.availableRvs[rvType] = 1;
        }        
    }

    /// <summary>
    /// Works like IncrementAvailableRv in reverse. A count of 1 becomes 0, and the clamp keeps 0 at
    /// 0. A negative maximum again yields 1, so such a type never runs out. Missing keys are left
    /// untouched.
    /// </summary>
    private void DecrementAvailableRv(RewardVideoType rvType)
    {
        if (this.AvailableRvs == null)
            return;

        if (this.AvailableRvs.ContainsKey(rvType))
        {
            int availableRvNumber = this.AvailableRvs[rvType] - 1;
            int maxRvNumber = RewardVideoDefinition.GetMaxRVsOfType(rvType);
            if (maxRvNumber < 0)
                availableRvNumber = 1;
            else
                availableRvNumber = Mathf.Clamp(availableRvNumber, 0, maxRvNumber);

            this.availableRvs[rvType] = availableRvNumber;
        }
    }

    #endregion
    #region API calls
    public void Init()
    {
        // Only the first Init fills the budget, giving each type its full maximum. A later Init
        // keeps the counts earned and spent.
        if (availableRvs == null)
        {
            availableRvs = new Dictionary<RewardVideoType, int>();

            foreach (RewardVideoType t in EnumUtil.GetValues<RewardVideoType>())
            {
                availableRvs[t] = RewardVideoDefinition.GetMaxRVsOfType(t);
            }
        }

        if (Application.isEditor)
            return;

        if (mobusiInitialized)
            return;

        mobusiInitialized = true;

        MobusiMediation.InitWithAppId(androidAppHash, this);
        MobusiMediation.SetLogging(true);
    }

    public void FixedUpdate() 
    {
        // No refills happen while the game loop says not to update.
        if(!GameLoopController.ShouldRunUpdate())
            return;
        
        this.UpdateStep();
    }

    public void UpdateStep()
    {
        // Refills once the deadline passes, then sets the next one 18000 seconds (5 hours) after
        // now rather than after the old deadline. A long time away therefore yields a single
        // refill.
        if (TimeManager.Now > this.NextRvTime)
        {
            foreach (RewardVideoType rvType in EnumUtil.GetValues<RewardVideoType>())
                IncrementAvailableRv(rvType);

            this.NextRvTime = TimeManager.Now.AddSeconds(18000);
        }
    }

    public void RequestRewardVideo(RewardVideoType rvType, Action callback)
    {
        if (Application.isEditor) 
        {
            // In the editor the video is spent here, because OnReward never fires there.
            this.DecrementAvailableRv(rvType);

            Debug.Log("Will not show reward video in editor, executing callback method...");
            if (callback != null)
                callback();
        }
        else 
        {
            // Stored before the SDK call, so OnReward knows which type to charge and what to run.
            this.rewardVideoCallback = callback;
            this.currentlyShownRvType = rvType;

            if (HossimSettings.IsDebug)
            {
                // In debug builds InitTest is called instead of showing a video.
                MobusiMediation.InitTest(androidAppHash);
            }
            else
            {
                // With no loaded video this returns with the callback and type already stored.
                if (!isRVLoaded)
                    return;

                MobusiMediation.ShowVideoRewardedWithZone("Game");
            }
        }
    }

    public void OnClick(MobusiMediation.AdTypes adType, string provider, string zoneId)
    {
        
    }

    public void OnClose(MobusiMediation.AdTypes adType, string provider, string zoneId)
    {
        // Audio is resumed through the main-thread dispatcher queue rather than set directly
        // inside this SDK callback.
        UnityMainThreadDispatcher.Instance().Enqueue(() => { AudioListener.pause = false; });
    }

    public void OnError(string description, MobusiMediation.AdTypes type, string zoneId)
    {
        Debug.Log(zoneId + " " + "OnError " + description + " " + type);

        UnityMainThreadDispatcher.Instance().Enqueue(() => { AudioListener.pause = false; });

        // Forgets the pending request, so a later reward event finds no callback to run.
        this.currentlyShownRvType = RewardVideoType.None;
        this.rewardVideoCallback = null;
    }

    public void OnMediationLoaded(MobusiMediation.AdTypes adType)
    {
        Debug.Log("OnMediationLoaded " + adType);

        switch (adType)
        {
            case MobusiMediation.AdTypes.BANNER:
                isBannerLoaded = true;
                break;
            case MobusiMediation.AdTypes.INTERSTITIAL:
                isInterLoaded = true;
                break;
            case MobusiMediation.AdTypes.REWARD_VIDEO:
                // Of the three flags, only this one is read, by IsRewardVideoReady. OnShow clears
                // it again.
                isRVLoaded = true;
                break;
            default:
                break;

        }
    }

    public void OnReward(MobusiMediation.AdTypes adType, string provider, string zoneId)
    {
        Debug.Log("Provider : " + provider + "zone: " + zoneId + " onReward");

        // Charges the type stored by RequestRewardVideo, and runs the stored callback before the
        // analytics events and the reset.
        this.DecrementAvailableRv(this.currentlyShownRvType);

        if (this.rewardVideoCallback != null)
            this.rewardVideoCallback();

        //Log an event "Video Watched"
        FabricAnswersManager.LogCustomEvent("Video watched", null);
        AnalyticsManager.SendAppsFlyerAnalytics("af_rewarded", null);
        AnalyticsManager.SendUnityAnalytics("RewardedVideoWatched", null);

        // Cleared after the callback, so a repeated reward event runs nothing.
        this.currentlyShownRvType = RewardVideoType.None;
        this.rewardVideoCallback = null;

        UnityMainThreadDispatcher.Instance().Enqueue(() => { AudioListener.pause = false; });
        
    }

    public void OnShow(MobusiMediation.AdTypes adType, string provider, string zoneId)
    {
        // A shown video no longer counts as loaded, so IsRewardVideoReady reports false until the
        // next OnMediationLoaded.
        if (adType == MobusiMediation.AdTypes.REWARD_VIDEO)
            isRVLoaded = false;

        // Audio stays paused while the ad shows. OnClose, OnError and OnReward resume it.
        UnityMainThreadDispatcher.Instance().Enqueue(() => { AudioListener.pause = true; });        
        Debug.Log(zoneId + " " + "OnShow");
    }
    #endregion

}
