using System.Collections.Generic;

/// <summary>
/// Settings for RV around the game
/// </summary>
public class RewardVideoDefinition
{
    public const float RVIncrementInterval = 18000f;
    public const int RVUpgradeTimeValue = 2;
    public const int RVConstructionTimeValue = 2;
    public const float RVStaffMemberStatsBoost = 0.2f;
    public const int RVBlueprintRewardAmount = 1;
    public const int RVMedicalProductionTimeValue = 2;
    public const bool HideRvButtonsDuringTutorial = true;
    
    /// <summary>
    /// Diamond that player can get for watching a RV
    /// </summary>
    public static int RVDiamondRewardVideo = 2;
    
    /// <summary>
    /// Collection with max video-per-day values of each type
    /// </summary>
    private static readonly Dictionary<RewardVideoType, int> MaxVideosPerType = new Dictionary<RewardVideoType, int>
    {
        {RewardVideoType.BlueprintReward, 4},
        {RewardVideoType.DiamondReward, 4},
        {RewardVideoType.MedicalProductionTime, 4},
        {RewardVideoType.RoomConstructionTime, 4},
        {RewardVideoType.RoomUpgrade, 4},
        {RewardVideoType.StaffStatsBoost, -1},
        {RewardVideoType.Cheater, -1}
    };

    /// <summary>
    /// Get Max allowed amount of RV watches
    /// </summary>
    public static int GetMaxRVsOfType(RewardVideoType videoType)
    {
        if (MaxVideosPerType.ContainsKey(videoType))
        {
            return MaxVideosPerType[videoType];
        }

        return -1;
    }
    
    /// <summary>
    /// Initialize with settings received from the server
    /// We do this in a specific call of that structure for clarity and understanding
    /// </summary>
    public static void Init(RewardVideoSettingsResponseData rewardVideoSettings)
    {
        // assign RV for dmnd data value.
        if (rewardVideoSettings.RVDiamondReward != null)
        {
            RVDiamondRewardVideo = rewardVideoSettings.RVDiamondReward.Value;
        }

        // Assign the rv_type / max value from server's data
        if (rewardVideoSettings.MaxVideosPerType != null)
        {
            foreach (var keyValuePair in rewardVideoSettings.MaxVideosPerType)
            {
                if (MaxVideosPerType.ContainsKey(keyValuePair.Key))
                {
                    MaxVideosPerType[keyValuePair.Key] = keyValuePair.Value;
                }
            }
        }
    }
    
}
