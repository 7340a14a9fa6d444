using Newtonsoft.Json;

/// <summary>
/// This class contains the data of a daily quest for uploading/downloading.
/// </summary>
public class GeneratedDailyQuestDataContainer
{
    /// <summary>
    /// The index of the daily quest type.
    /// </summary>
    [JsonProperty("quest_type_index")]
    public int TypeIndex;
    
    /// <summary>
    /// Can the daily count for rewards granted?
    /// </summary>
    [JsonProperty("has_crafted_reward")]
    public bool HasCraftedReward;

    /// <summary>
    /// Constructors.
    /// </summary>
    #region Constructors
    [JsonConstructor]
    public GeneratedDailyQuestDataContainer()
    { }

    public GeneratedDailyQuestDataContainer(GeneratedDailyQuestData data)
    {
        TypeIndex = data.DailyQuestTypeIndex;
        HasCraftedReward = data.HasCraftedReward;
    }

    public void InitDailyData(GeneratedDailyQuestData data)
    {
        data.DailyQuestTypeIndex = TypeIndex;
        data.HasCraftedReward = HasCraftedReward;
    }
    #endregion //Constructors
}
