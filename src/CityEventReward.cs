/*
 * Holds an event reward as a list of reward items, each paired with a quality. A
 * RewardItemWithQuality replaces a null item with an all-zero RewardItem at construction.
 * OpenPackage grants the item and spawns its particles. ClearRewards zeroes the item's amounts and
 * resets the quality to Regular.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CityEventReward
{
    #region Fields
    /// <summary>
    /// List of possible rewards. Index represents quality type.
    /// </summary>
    public List<RewardItemWithQuality> Rewards;
    #endregion

    public CityEventReward() {}
}

public class RewardItemWithQuality
{
    public RewardItem Rewards;
    public RewardItemQuality Quality;

    public RewardItemWithQuality(RewardItem rewards)
    {
        Rewards = rewards;
        if(Rewards == null)
        {
            Rewards = new RewardItem(0, 0, 0, 0, GiftBoxType.NONE, 0, WarehouseItemType.NONE, 0);
        }
    }

    public void OpenPackage()
    {
        if(Rewards != null)
        {
            Rewards.GrantRewards();
            Rewards.CreateRewardParticles(null);
        }
    }

    public void ClearRewards()
    {
        if (Rewards != null)
        {
            Rewards.ExpReward = 0;
            Rewards.MoneyReward = 0;
            Rewards.PremiumMoneyReward = 0;
            Rewards.ReputationReward = 0;
            Rewards.ItemRewardType = WarehouseItemType.NONE;
            Rewards.ItemCount = 0;
        }
        Quality = RewardItemQuality.Regular;
    }
}
