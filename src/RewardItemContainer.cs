using Newtonsoft.Json;

/// <summary>
/// This class contains the data to download/upload for a reward item.
/// </summary>
public class RewardItemContainer
{
    /// <summary>
    /// The amount of exp the user will get once he completes a quest.
    /// </summary>
    [JsonProperty("exp")]
    public int ExpReward;

    /// <summary>
    /// The amount in golds the user will get once he completes a quest.
    /// </summary>
    [JsonProperty("money")]
    public int MoneyReward;

    /// <summary>
    /// The amount in diamonds the user will get once he completes a quest.
    /// </summary>
    [JsonProperty("premium_money")]
    public int PremiumMoneyReward;

    /// <summary>
    /// The amount of reputation the user will get once he completes a quest.
    /// </summary>
    [JsonProperty("reputation")]
    public int ReputationReward;

    /// <summary>
    /// The gift box reward the user will get once he completes a quest.
    /// </summary>
    [JsonProperty("box_type", NullValueHandling = NullValueHandling.Ignore)]
    public GiftBoxType? GiftBoxRewardType;

    /// <summary>
    /// The count of gift boxes he will get once he completes a quest.
    /// </summary>
    [JsonProperty("box_count")]
    public int GiftBoxRewardCount;

    /// <summary>
    /// The item he will get from warehouse once he completes the quest.
    /// </summary>
    [JsonProperty("ware_item", NullValueHandling = NullValueHandling.Ignore)]
    public WarehouseItemType? ItemRewardType;

    /// <summary>
    /// The count of item he will get from warehouse once he completes the quest.
    /// </summary>
    [JsonProperty("ware_count")]
    public int ItemCount;

    /// <summary>
    /// Constructors.
    /// </summary>
    #region Constructors
    [JsonConstructor]
    public RewardItemContainer()
    { }

    public RewardItemContainer(RewardItem reward)
    {
        if (reward == null)
            return;

        ExpReward = reward.ExpReward;
        MoneyReward = reward.MoneyReward;
        PremiumMoneyReward = reward.PremiumMoneyReward;
        ReputationReward = reward.ReputationReward;
        GiftBoxRewardType = reward.GiftBoxRewardType;
        GiftBoxRewardCount = reward.GiftBoxRewardCount;
        ItemRewardType = reward.ItemRewardType;
        ItemCount = reward.ItemCount;
    }
    #endregion //Constructors

    /// <summary>
    /// Collects all the rewards of one quest.
    /// </summary>
    public RewardItem GetRewardItem()
    {
        RewardItem reward = new RewardItem(ExpReward, MoneyReward, PremiumMoneyReward, ReputationReward,
            GiftBoxType.NONE, GiftBoxRewardCount, WarehouseItemType.NONE, ItemCount);

        if (GiftBoxRewardType != null)
            reward.GiftBoxRewardType = (GiftBoxType)GiftBoxRewardType;

        if (ItemRewardType != null)
            reward.ItemRewardType = (WarehouseItemType)ItemRewardType;

        return reward;
    }
}
