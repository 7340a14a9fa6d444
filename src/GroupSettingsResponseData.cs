using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// Wrapper for group settings
/// </summary>
public class GroupSettingsResponseData: DataContainer
{
    /// <summary>
    /// AB group's id
    /// </summary>
    [JsonProperty("group_id")]
    public string GroupId;
    /// <summary>
    /// Reward video settings for configuration
    /// </summary>
    [JsonProperty("reward_video_settings")]
    public RewardVideoSettingsResponseData RewardVideoSettings;

    [JsonConstructor]
    public GroupSettingsResponseData()
    {
    }
}

/// <summary>
/// Settings for rewards videos
/// </summary>
public class RewardVideoSettingsResponseData: DataContainer
{
    /// <summary>
    /// Diamond Reward for RV Diamonds
    /// </summary>
    [JsonProperty("rv_diamond_reward", NullValueHandling = NullValueHandling.Ignore)]
    public int? RVDiamondReward;
    /// <summary>
    /// Collection with max video-per-time values of each type
    /// </summary>
    [JsonProperty("reward_videos_number"), JsonConverter(typeof(DefaultUnknownEnumConverter), RewardVideoType.DiamondReward)] 
    public Dictionary<RewardVideoType, int> MaxVideosPerType;
    
    /// <summary>
    /// Is this AB group supposed to possess RV Blueprint functionality
    /// </summary>
    [JsonProperty("blueprints_rv_enabled")] 
    public bool BlueprintsRVEnabled;

    [JsonConstructor]
    public RewardVideoSettingsResponseData()
    {
    }
}
