/*
 * Shows what a reward gives: one list item each for coins, experience, diamonds, reputation, gift
 * boxes and a warehouse item. Items for parts the reward does not give are hidden.
 */
using UnityEngine;

public class RewardsPanel : MonoBehaviour
{
    public RewardsListItem MoneyReward;
    public RewardsListItem ExpReward;
    public RewardsListItem PremiumMoneyReward;
    public RewardsListItem ReputationReward;
    public RewardsListItem GiftBoxReward;
    public RewardsListItem ItemReward;

    /// <summary>
    /// A null reward is treated as an empty one, so every list item is still refreshed with zero
    /// counts rather than keeping values from an earlier reward.
    /// </summary>
    public void RefreshRewardDisplay(RewardItem rewards)
    {
        if (rewards == null)
        {
            rewards = new RewardItem();
        }

        RefreshItem(MoneyReward, rewards.MoneyReward, ResourcesManager.Instance.CoinSprite, LocalizationManager.GetText("REWARD_COINS_NAME"));
        RefreshItem(ExpReward, rewards.ExpReward, ResourcesManager.Instance.ExpStarSprite, LocalizationManager.GetText("REWARD_XP_NAME"));
        RefreshItem(PremiumMoneyReward, rewards.PremiumMoneyReward, ResourcesManager.Instance.DiamondSprite, LocalizationManager.GetText("REWARD_DIAMONDS_NAME"));
        RefreshItem(ReputationReward, rewards.ReputationReward, ResourcesManager.Instance.HeartSprite, LocalizationManager.GetText("REWARD_REP_NAME"));

        // The gift box's sprite and name are fetched only when a box type is set. With NONE the
        // item gets count 0, no sprite and an empty name, and GiftManager is never asked about
        // NONE.
        bool hasGiftBox = rewards.GiftBoxRewardType != GiftBoxType.NONE;
        RefreshItem(GiftBoxReward, hasGiftBox ? rewards.GiftBoxRewardCount : 0,
            hasGiftBox ? GiftManager.GetGiftBoxSprite(rewards.GiftBoxRewardType) : null,
            hasGiftBox ? GiftManager.GetGiftBoxName(rewards.GiftBoxRewardType) : string.Empty);

        // The warehouse item follows the same rule as the gift box, so WarehouseItemDefinition is
        // never asked about NONE.
        bool hasItem = rewards.ItemRewardType != WarehouseItemType.NONE;
        RefreshItem(ItemReward, hasItem ? rewards.ItemCount : 0,
            hasItem ? WarehouseItemDefinition.GetItemSprite(rewards.ItemRewardType) : null,
            hasItem ? WarehouseItemDefinition.GetItemName(rewards.ItemRewardType) : string.Empty);
    }

    /// <summary>
    /// List items left unset in the scene are skipped.
    /// </summary>
    private static void RefreshItem(RewardsListItem item, int count, Sprite sprite, string name)
    {
        if (item != null)
        {
            item.Refresh(count, sprite, name);
        }
    }
}
