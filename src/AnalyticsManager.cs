/*
 * Collects the game's analytics calls behind static methods. Event-name constants and small
 * dictionary builders feed sends to Unity Analytics, AppsFlyer and the Facebook SDK, and every
 * AlleTro send is gated by ShouldSendAlleTroEvent. Shared static state ties the calls together:
 * LifetimeStats, set by Init or InitLifetimeStats, holds per-hospital counters that the purchase,
 * reset, daily-login and tutorial methods read or bump. TimeAtGameStart and two once-only flags
 * drive the playtime milestones, and LastFpsTime is fed by UpdateStep and read when tutorial
 * events are sent. InitLoginState re-arms the milestones on each login, and HospitalLoadingStarted
 * must precede HospitalLoadingFinished because the second reads the time and label the first
 * stored.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System;
using System.Collections.Generic;
using AlleTro.Analytics;

public class AnalyticsManager
{
    #region EVENT_NAMES
    public const string SentForSpecialPatientEvent = "SendForSpecialPatient";

    public const string SentForVipPatientEvent = "SendForVipPatient";

    /// <summary>
    /// Event triggered when a patient is cured/given treatment.
    /// Triggered once per patient.
    /// This does not apply primary cures.
    /// </summary>
    public const string PatientGivenCuresEvent = "PatientGivenCures";

    /// <summary>
    /// Triggered when the player finished research/buys a recipe.
    /// </summary>
    public const string RecipeResearchFinishedEvent = "RecipeResearchFinished";

    /// <summary>
    /// Event triggered when a player purchases a Global Booster.
    /// Triggered for both Timed and Instant boosters.
    /// </summary>
    public const string GlobalBoosterTimedStartedEvent = "GlobalBoosterTimedStarted";

    public const string GlobalBoosterInstantUsedEvent = "GlobalBoosterInstantUsed";


    /// <summary>
    /// Triggered when a premium user get a global instant booster via Premium Perks claim.
    /// </summary>
    public const string VipGivenInstantBoosterEvent = "VipGivenInstantBooster";

    #endregion

    #region DIAMOND_EVENT_NAMES

    /// <summary>
    /// The D_ names are the diamond-spending events; their payloads come from the dcost builders
    /// below, and SendOnlineAnalytics drops any whose dcost is below 1.
    /// </summary>
    public const string InstantRoomConstructionEvent = "D_InstantRoomConstruction";
    public const string InstantRoomUpgradeEvent = "D_InstantRoomUpgrade";
    public const string InstantPatientTreatmentEvent = "D_InstantPatientTreatment";
    public const string InstantSpecialPatientTreatmentEvent = "D_InstantSpecialPatientTreatment";
    public const string MissingResourcesFinishEvent = "D_MissingResourcesFinish";
    public const string AmbulanceSlotUnlockedEvent = "D_AmbulanceSlotUnlocked";
    public const string InstantWarehouseItemEvent = "D_InstantWarehouseItemFinish";
    public const string InstantCraftingInstantItemEvent = "D_InstantCraftingInstantItemFinish";
    public const string InstantCraftingTimedItemEvent = "D_InstantCraftingTimedItemFinish";
    public const string InstantResearchStepEvent = "D_InstantResearchStepFinish";
    public const string InstantResearchBarRefillEvent = "D_InstantResearchBarRefill";
    public const string WarehouseStorageSlotUnlockedEvent = "D_WarehouseStorageSlotUnlocked";
    public const string WarehouseProductionSlotUnlockedEvent = "D_WarehouseProductionSlotUnlocked";
    public const string CraftingTimedProductionSlotUnlockedEvent = "D_CraftingTimedProductionSlotUnlocked";
    public const string CraftingInstantProductionSlotUnlockedEvent = "D_CraftingInstantProductionSlotUnlocked";
    public const string BoosterGlobalUseSlotUnlockedEvent = "D_BoosterGlobalUseSlotUnlocked";
    public const string CoinsPurchasedEvent = "D_CoinsPurchased";
    public const string InstantStaffRestEvent = "D_InstantStaffRest";
    public const string InstantAmbulanceFetchEvent = "D_InstantAmbulanceFetch";
    public const string InstantHelicopterFetchEvent = "D_InstantHelicopterFetch";
    public const string ManualCureAdviceEvent = "D_ManualCureAdvice";
    public const string PersonalSalePurchasedEvent = "personal_sale_purchase";


    #endregion

    #region AF_EVENTS
    /// <summary>
    /// AppsFlyer event names; CheckPlayTimeEvents sends the two gameplay ones to both AppsFlyer and
    /// Facebook under the same name.
    /// </summary>
    public const string AppsFlyerOpenEvent = "af_open";
    public const string AppsFlyerTutorialStartEvent = "af_tutorial_start";
    public const string AppsFlyerTutorialCompletedEvent = "af_tutorial_complete";
    public const string AppsFlyerTutorialHalfEvent = "af_tutorial_half";
    public const string AppsFlyerPostTutorialEvent = "af_post_tutorial";
    public const string AppsFlyerPurchaseEvent = "af_purchase";
    public const string AppsFlyerGameplay30Event = "af_gameplay_30";
    public const string AppsFlyerGameplay60Event = "af_gameplay_60";
    public const string AppsFlyerUninstallEvent = "af_uninstall";
    public const string AppsFlyerRvEvent = "af_rewarded";
    #endregion

    #region EVENT_NAMES

    /// <summary>
    /// Per-hospital counters, null until Init or InitLifetimeStats runs. Every reader below checks
    /// for null: the purchase event is dropped when it is missing, while the other events still go
    /// out with a zero or default count.
    /// </summary>
    public static HospitalAnalyticsContainer LifetimeStats;

    public const string GameLoadInitial = "StartGame";
    public const string GameLoadVisit = "OtherHospitalVisit";
    public const string GameLoadReturn = "ReturnToOwnHospital";

    public const string RewardedVideoWatched = "RewardedVideoWatched";

    public const string PlayerGroup = "PlayerGroup";

    //Subscription event name
    public const string IAPurchase = "IAPurchase";
    #endregion

    #region EVENT_DATA_CREATION
    public static Dictionary<string, object> CreateRecipeResearchDictionary(int tries)
    {
        return new Dictionary<string, object>()
        {
            {"recipe_research_success_number_of_tries", tries }
        };
    }

    public static Dictionary<string, object> CreateGlobalBoosterUsedDictionary(string boosterName)
    {
        return new Dictionary<string, object>()
        {
            {"global_booster_name", boosterName }
        };
    }
    #endregion

    /// <summary>
    /// Once-per-login guards for the 30 and 60 minute milestones; only InitLoginState clears them.
    /// </summary>
    private static bool Gameplay30MinEventSent = false;
    private static bool Gameplay60MinEventSent = false;


    /// <summary>
    /// The shared category prefix is joined with the id, so tutorial id 3 gives Tutorial3_Started
    /// here and Tutorial3_Finished below.
    /// </summary>
    public static string GetTutorialStartedEvent(int tutorialId)
    {
        return AlleTroTutorialCategoryName + tutorialId + "_Started";
    }
    public static string GetTutorialFinishedEvent(int tutorialId)
    {
        return AlleTroTutorialCategoryName + tutorialId + "_Finished";
    }

    /// <summary>
    /// Uses the enum's integer value, so a gift type whose value is 2 yields Gift_2_Purchased.
    /// </summary>
    public static string GetGiftBoxPurchasedEvent(GiftBoxType giftType)
    {
        return string.Format("Gift_{0}_Purchased", (int)giftType);
    }

    public static string GetLevelupRatingEvent()
    {
        return "CureRateAtLevel";
    }

    /// <summary>
    /// The level is folded into the key, so level 5 with rate 0.8 gives cure_rate_at_lvl5 mapped to
    /// 0.8, and each level reports under its own key.
    /// </summary>
    public static Dictionary<string, object> CreateCureRateReportDictionary(int level, float cureRate)
    {
        return new Dictionary<string, object>()
        {
            {"cure_rate_at_lvl" + level, cureRate }
        };
    }

    #region DIAMOND_EVENT_DATA_CREATION

    /// <summary>
    /// Every diamond payload carries dcost as a boxed int, which is the form SendOnlineAnalytics
    /// expects when it filters.
    /// </summary>
    public static Dictionary<string, object> DiamondCostDictionary(int cost)
    {
        return new Dictionary<string, object>()
        {
            { "dcost", cost }
        };
    }

    public static Dictionary<string, object> DiamondCostAndBlueprintCountDictionary(int cost, int items, int upgradeType)
    {
        return new Dictionary<string, object>()
        {
            { "dcost", cost },
            { "blueprints_bought", items },
            { "upgrade_type", upgradeType }
        };
    }

    public static Dictionary<string, object> DiamondCostAndItemNameDictionary(int cost, string item)
    {
        return new Dictionary<string, object>()
        {
            { "dcost", cost },
            { "item_instant_finished", item }
        };
    }

    public static Dictionary<string, object> DiamondCostAndSlotIndexDictionary(int cost, int slotIndex)
    {
        return new Dictionary<string, object>()
        {
            { "dcost", cost },
            { "unlocked_slot_index", slotIndex}
        };
    }

    #endregion

    public static void Clear()
    {
    }

    /// <summary>
    /// A default DateTime here means the clock was never started; CheckPlayTimeEvents starts it
    /// lazily on its first call if InitStartTime has not run.
    /// </summary>
    public static DateTime TimeAtGameStart = new DateTime();
    /// <summary>
    /// Written by HospitalLoadingStarted and read by HospitalLoadingFinished to time one load
    /// screen and label its end event.
    /// </summary>
    private static DateTime TimeAtGameLoad;
    private static string CurrentLoadType;

    /// <summary>
    /// Re-arms both milestone events but leaves TimeAtGameStart as it is, so InitStartTime must
    /// also run for the elapsed time to restart.
    /// </summary>
    public static void InitLoginState()
    {
        Gameplay30MinEventSent = false;
        Gameplay60MinEventSent = false;
    }

    /// <summary>
    /// Creates an empty container only when none exists, so a container already installed by
    /// InitLifetimeStats is kept.
    /// </summary>
    public static void Init()
    {
        if (LifetimeStats == null)
        {
            LifetimeStats = new HospitalAnalyticsContainer();
        }
    }

    public static void InitStartTime()
    {
        TimeAtGameStart = TimeManager.Now;
    }

    /// <summary>
    /// A null argument is ignored and the current container stays; otherwise the saved container
    /// replaces it, so this and Init can run in either order and still end with the loaded stats.
    /// </summary>
    public static void InitLifetimeStats(HospitalAnalyticsContainer lifetimeStats)
    {
        if (lifetimeStats != null)
        {
            LifetimeStats = lifetimeStats;
        }
    }

    #region FPS

    /// <summary>
    /// Smoothed frame duration, in the units of the deltas passed to UpdateStep, not a rate; starts
    /// at 0.
    /// </summary>
    public static float LastFpsTime = 0;

    public static void UpdateStep(float timeDelta)
    {
        UpdateFps(timeDelta);
    }

    /// <summary>
    /// Exponential moving average with weight 0.1: each frame moves the average a tenth of the way
    /// toward the new delta. From 0.020 with a delta of 0.030 it becomes 0.020 + 0.010 * 0.1 =
    /// 0.021. Starting from 0 at a steady rate it needs about 22 frames to reach 90% of the real
    /// frame time.
    /// </summary>
    private static void UpdateFps(float timeDelta)
    {
        float divider = 0.1f;
        LastFpsTime = LastFpsTime + (timeDelta - LastFpsTime) * divider;
    }

    /// <summary>
    /// Takes the reciprocal of the smoothed frame time, so 0.021 gives about 47.6 frames per
    /// second. Before any UpdateStep the average is 0, and float division then returns positive
    /// infinity.
    /// </summary>
    public static float GetLastFps()
    {
        float fpsTime = LastFpsTime * 1000;
        float retVal = 1 / LastFpsTime;
        return retVal;
    }
    #endregion

    /// <summary>
    /// Each call measures wall time from TimeManager.Now against TimeAtGameStart. Both thresholds
    /// are checked on every call, so the first call after 61 minutes sends the 30 and the 60 minute
    /// events together, while a call at 45 minutes sends only the 30 minute one.
    /// </summary>
    public static void CheckPlayTimeEvents()
    {
        DateTime timeAtStart = TimeAtGameStart;
        DateTime datetimeDefaultValue;
        datetimeDefaultValue = new DateTime();
        // An unset start time makes the clock start now, so the elapsed time on this call is zero
        // and neither milestone fires.
        if (timeAtStart == datetimeDefaultValue)
        {
            InitStartTime();
        }

        DateTime now = TimeManager.Now;
        TimeSpan timeSinceStart = now.Subtract(TimeAtGameStart);

        if (timeSinceStart.TotalMinutes > 30)
        {
            if (!Gameplay30MinEventSent)
            {
                SendAppsFlyerAnalytics(AnalyticsManager.AppsFlyerGameplay30Event);
                AnalyticsManager.SendFacebookAnalytics(AnalyticsManager.AppsFlyerGameplay30Event);
                Gameplay30MinEventSent = true;
            }
        }
        if (timeSinceStart.TotalMinutes > 60)
        {
            if (!Gameplay60MinEventSent)
            {
                SendAppsFlyerAnalytics(AnalyticsManager.AppsFlyerGameplay60Event);
                AnalyticsManager.SendFacebookAnalytics(AnalyticsManager.AppsFlyerGameplay60Event);
                // The one-hour milestone also adds a gameplay_1h tag through the Soomla traceback
                // call.
                Soomla.Traceback.SoomlaTraceback.AddTags(new List<string>() { "gameplay_1h" });
                Gameplay60MinEventSent = true;
            }
        }
    }

    /// <summary>
    /// Records the start time and the load label, then sends the start event with duration 0;
    /// HospitalLoadingFinished reuses the same label for the end event.
    /// </summary>
    public static void HospitalLoadingStarted(string loadingType)
    {
        TimeAtGameLoad = TimeManager.Now;
        CurrentLoadType = loadingType;
        SendGameLoadingEvent(true, CurrentLoadType, 0);
    }


    public static void HospitalLoadingFinished()
    {
        DateTime now = TimeManager.Now;
        TimeSpan timeSinceLoadStart = now.Subtract(TimeAtGameLoad);
        SendGameLoadingEvent(false, CurrentLoadType, (int)timeSinceLoadStart.TotalSeconds);
    }

    /// <summary>
    /// A null payload is replaced by an empty dictionary, so trackRichEvent always receives a
    /// non-null map.
    /// </summary>
    public static void SendAppsFlyerAnalytics(string eventName, Dictionary<string, string> richEventData = null)
    {
        if (richEventData == null)
        {
            richEventData = new Dictionary<string, string>();
        }
        AppsFlyer.trackRichEvent(eventName, richEventData);
    }

    /// <summary>
    /// Passes the payload through unchanged, null included, with no value-to-sum argument.
    /// </summary>
    public static void SendFacebookAnalytics(string eventName, Dictionary<string, object> eventData = null)
    {
        string eventTag = eventName;
        Dictionary<string, object> args = eventData;
        Facebook.Unity.FB.LogAppEvent(eventTag, null, args);
    }

    /// <summary>
    /// Sends basic analytics to Unity Cloud.
    /// Important: this cloud is not meant to receive many events - only a few.
    /// Using this beyond the unusually useful ones can cause rendering of the analytics dashboard less responsive.
    /// </summary>
    public static void SendOnlineAnalytics(string eventName, Dictionary<string, object> eventData)
    {
        // Payloads with a dcost entry are dropped unless it is a boxed int of at least 1. A
        // zero-cost instant finish, or a dcost boxed as another numeric type that fails the cast
        // and leaves amount at -1, sends nothing. eventData must not be null, because ContainsKey
        // is called on it first.
        if (eventData.ContainsKey("dcost"))
        {
            int amount = -1;
            try
            {
                amount = (int)eventData["dcost"];
            }
            catch (System.InvalidCastException)
            {
            }
            if (amount < 1)
            {
                return;
            }
        }

        // Editor sends go out only when IsTesting is on, and IsDebug blocks every send; this is
        // the opposite of ShouldSendAlleTroEvent, which blocks testing runs.
        if (Application.isEditor && !HossimSettings.IsTesting)
        {
            return;
        }
        if (HossimSettings.IsDebug)
        {
            return;
        }

        Analytics.CustomEvent(eventName, eventData);
    }

    /// <summary>
    /// Unlike SendOnlineAnalytics, this applies no dcost, editor or debug filtering.
    /// </summary>
    public static void SendUnityAnalytics(string eventName, Dictionary<string, object> eventData = null)
    {
        Analytics.CustomEvent(eventName, eventData);
    }

    /// <summary>
    /// The label is the load type passed to HospitalLoadingStarted, and the duration travels as a
    /// string.
    /// </summary>
    private static void SendGameLoadingEvent(bool start, string loadLabel, int duration)
    {
        if (!ShouldSendAlleTroEvent())
            return;

        string startAction = start ? "start" : "end";

        var args = new Dictionary<string, string> { { "duration", duration.ToString() } };
        SendAlleTroAnalytics("LoadScreen", startAction, loadLabel, args);
    }

    public const string AlleTroTutorialCategoryName = "Tutorial";

    /// <summary>
    /// One dictionary is reused for every tutorial event and cleared at the start of each call, so
    /// whatever receives it must not keep a reference past the call.
    /// </summary>
    static Dictionary<string, string> tutorialEventArgs = new Dictionary<string, string>();
    /// <summary>
    /// Sends only while ShouldLogTutorialEvent holds, which means outside the editor and testing
    /// and before the first hospital reset. The event carries the tutorial id and the current
    /// smoothed FPS.
    /// </summary>
    public static void SendAlleTroTutorialEvent(string action, string label, string tutorialId)
    {
        if (!ShouldLogTutorialEvent())
            return;

        var frameRate = GetLastFps();
        tutorialEventArgs.Clear();
        tutorialEventArgs["tutorial"] = tutorialId;
        tutorialEventArgs["frame_rate"] = frameRate.ToString();

        SendAlleTroAnalytics(AlleTroTutorialCategoryName, action, label, tutorialEventArgs);
    }


    /// <summary>
    /// Each inner dictionary becomes its own Balance/Spent event labelled by its subcategory entry,
    /// so every inner dictionary must contain a subcategory key or the indexer throws
    /// KeyNotFoundException. A null map sends nothing.
    /// </summary>
    public static void SendAlleTroBalanceChangeEvent(Dictionary<string, Dictionary<string, string>> eventArgs)
    {
        if (!ShouldSendAlleTroEvent())
            return;

        //send an analytics event for every kind of source of soft currency
        if (eventArgs == null)
            return;
        foreach (var eventArgPair in eventArgs)
        {
            var source = eventArgPair.Key;
            var args = eventArgPair.Value;
            SendAlleTroAnalytics("Balance", "Spent",
                args["subcategory"], args);
        }
    }


    /// <summary>
    /// The lifetime counter is bumped before the counts are read, so the counters include this
    /// purchase: the first validated purchase on a fresh container sends counter1 1, counter2 0 and
    /// counter3 0. Without LifetimeStats the error is logged and neither the counter nor the event
    /// is updated.
    /// </summary>
    public static void SendAlleTroPurchaseEvent(string packageName, string bundleId, string priceValue,
        string validationResponseCode, bool isPackageOnSale)
    {
        if (!ShouldSendAlleTroEvent())
            return;

        var validationResult = EventDefinitions.GetValidationResult(validationResponseCode);

        if (LifetimeStats == null)
        {
            CrashManager.LogException("LifetimeStats", "Lifetime stats not present in Analytics manager!");
            return;
        }
        // Sale packages are reported under placement ShopOffer and full-price ones under Shop.
        var stat = isPackageOnSale ? "ShopOffer" : "Shop";
        LifetimeStats.IncrementPurchaseCount(validationResult);
        int[] trCounts = LifetimeStats.GetPurchaseValidationCounts();
        var args = new Dictionary<string, string>
        {
            { "item", bundleId },
            { "price", priceValue },
            { "status", validationResult.ToString() },
           { "placement" , stat },
        };
        // counterN holds the count at index N-1, so the keys follow the Validated, NotValidated,
        // ServerError order of GetPurchaseValidationCounts.
        for (int i = 0; i < trCounts.Length; i++)
        {
            string pKey = "counter" + (i + 1);
            string val = trCounts[i].ToString();
            args[pKey] = val;
        }
        SendAlleTroAnalytics("Purchase", string.Empty, packageName, args);
    }

    /// <summary>
    /// The new level is sent as counter1.
    /// </summary>
    public static void SendAlleTroPlayerLevelUpEvent(int playerLevel)
    {
        if (!ShouldSendAlleTroEvent())
            return;

        var args = new Dictionary<string, string>
        {
            { "counter1", playerLevel.ToString() },
        };
        SendAlleTroAnalytics("Level", string.Empty, string.Empty, args);
    }

    public static void SendAlleTroRVEvent(string adPlacement, string adSubType, string rewardLabel, string rewardQuantity)
    {
        if (!ShouldSendAlleTroEvent())
            return;

        var args = new Dictionary<string, string>
        {
            { "placement", adPlacement },
            { "type", adSubType },
            { "quantity", rewardQuantity },
           { "item", "Reward video" },
        };
        SendAlleTroAnalytics("Ads", string.Empty, rewardLabel, args);
    }

    /// <summary>
    /// Shared gate for all AlleTro events: true only in a device build with IsTesting off.
    /// </summary>
    public static bool ShouldSendAlleTroEvent()
    {
        if (HossimSettings.IsTesting)
            return false;

        if (Application.isEditor)
            return false;

        return true;
    }

    public static void SendAlleTroAnalytics(string placement, string item, string label, Dictionary<string, string> eventArgs)
    {
    }

    /// <summary>
    /// Tutorial events are limited to a hospital's first playthrough: they are allowed when there
    /// is no container, and they stop once HospitalResetCount is above zero.
    /// </summary>
    public static bool ShouldLogTutorialEvent()
    {
        if (!ShouldSendAlleTroEvent())
            return false;

        if (LifetimeStats == null)
            return true;

        return LifetimeStats.HospitalResetCount == 0;
    }

    /// <summary>
    /// In the editor or testing runs the method returns before touching the count. Otherwise the
    /// reset count is bumped before the event is built, which also suppresses tutorial events from
    /// then on. Level, Money and PremiumMoney are read from PlayerProfile.CurrentPlayer, which must
    /// be set.
    /// </summary>
    public static void HospitalReset()
    {
        if (!ShouldSendAlleTroEvent())
            return;

        if (LifetimeStats != null)
            LifetimeStats.HospitalResetCount++;

        var args = new Dictionary<string, string>
        {
            { "counter1", PlayerProfile.CurrentPlayer.Level.ToString() },
            { "counter2", PlayerProfile.CurrentPlayer.Money.ToString() },
            { "counter3", PlayerProfile.CurrentPlayer.PremiumMoney.ToString() },
        };

        SendAlleTroAnalytics("ResetHospital", string.Empty, string.Empty, args);
    }

    /// <summary>
    /// Streaks 1 to 6 are reported on every claim and longer ones only on multiples of 7, so a
    /// streak of 9 returns here and 14 is sent. The quantity is how many times this exact streak
    /// length has now been reached, this claim included, and it stays 0 without a container.
    /// </summary>
    public static void DailyRewardClaimed(int streakLength)
    {
        if (!ShouldSendAlleTroEvent())
            return;

        if (streakLength >= 7 && streakLength % 7 != 0)
            return;

        int currentLoginStreaks = 0;

        if (LifetimeStats != null)
        {
            LifetimeStats.IncrementDailyLoginStreak(streakLength);
            currentLoginStreaks = LifetimeStats.DailyLoginStreaks[streakLength];
        }

        var args = new Dictionary<string, string>
        {
            { "quantity", currentLoginStreaks.ToString() },
        };

        SendAlleTroAnalytics("DailyLogin", string.Empty, streakLength.ToString(), args);
    }

    /// <summary>
    /// Returns before counting in the editor, in testing runs and on a null quest; otherwise it
    /// forwards to IncrementQuestCompleted.
    /// </summary>
    public static void QuestCompleted(Quest quest, bool isCompleted)
    {
        if (!ShouldSendAlleTroEvent())
            return;

        if (quest == null)
            return;

        if (LifetimeStats != null)
            LifetimeStats.IncrementQuestCompleted();
    }
}
