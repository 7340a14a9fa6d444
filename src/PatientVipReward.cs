/*
 * Builds and evaluates a VIP reward ladder. CreateProgressiveRewards splits one RewardItem into
 * money, experience and reputation steps at rising score thresholds, then adds a gift box step.
 * GetTotalRewards sums every step whose threshold the reached score meets. PatientVipRewardItem
 * pairs one reward with its threshold.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/*
 * The reward given to the player when completing a patient VIP.
 */
public class PatientVipReward {

    public List<PatientVipRewardItem> Rewards;

    public PatientVipReward(List<PatientVipRewardItem> rewards) {
        this.Rewards = rewards;
    }

    /// <summary>
    /// Starts from an all-zero RewardItem and adds each item whose Score is at or below the given
    /// score, so the order of items does not matter. With the ladder from CreateProgressiveRewards,
    /// a score of 0.6 collects the first money part, the experience and the second money part.
    /// </summary>
    public RewardItem GetTotalRewards(float score) {
        RewardItem total = new RewardItem(0, 0, 0, 0, GiftBoxType.NONE, 0, WarehouseItemType.NONE, 0);
        for (int i = 0; i < Rewards.Count; ++i) {
            if (Rewards[i].Score <= score) {
                total.AddRewards(Rewards[i].Reward);
            }
        }
        return total;
    }

    public static PatientVipReward CreateProgressiveRewards(RewardItem rewards, bool forceSuperBox) {

        const float MIN_PRECENTAGE = 0.01f;

        // the rewards are exp, cash (x2), rep
        List<RewardItem> rewardList = new List<RewardItem>();
        // Money always comes back as two parts, and the indexing of rewardList below relies on
        // that.
        List<int> moneyRewardAmounts = SplitRewardItem(rewards.MoneyReward);

        for (int i = 0; i < moneyRewardAmounts.Count; i++) {
            rewardList.Add(new RewardItem(0, moneyRewardAmounts[i], 0, 0, GiftBoxType.NONE, 0, WarehouseItemType.NONE, 0));
        }

        List<RewardItem> expRewardList = new List<RewardItem>();
        expRewardList.Add(new RewardItem(rewards.ExpReward, 0, 0, 0, GiftBoxType.NONE, 0, WarehouseItemType.NONE, 0));
        List<RewardItem> repRewardList = new List<RewardItem>();
        repRewardList.Add(new RewardItem(0, 0, 0, rewards.ReputationReward, GiftBoxType.NONE, 0, WarehouseItemType.NONE, 0));

        // assemble all rewards in proper order
        List<RewardItem> sortedRewards = new List<RewardItem>();
        sortedRewards.Add(rewardList[0]);   // first money part
        sortedRewards.AddRange(expRewardList);
        sortedRewards.Add(rewardList[1]);
        sortedRewards.AddRange(repRewardList);

        // With four steps the spacing is (1 - 0.01) / 4 = 0.2475, which gives thresholds of 0.01,
        // 0.2575, 0.505 and 0.7525.
        float scoreStep = (1f - MIN_PRECENTAGE) / sortedRewards.Count;

        List<PatientVipRewardItem> vipRewardItems = new List<PatientVipRewardItem>();
        for (int i = 0; i < sortedRewards.Count; i++) {
            float currentScore = MIN_PRECENTAGE + scoreStep * i;
            vipRewardItems.Add(new PatientVipRewardItem(sortedRewards[i], currentScore));
        }

        // The gift box step sits at a fixed 0.95, above every spaced threshold.
        vipRewardItems.Add(new PatientVipRewardItem(CreateGiftBox(rewards, forceSuperBox), 0.95f));
        PatientVipReward result = new PatientVipReward(vipRewardItems);

        return result;
    }

    private static RewardItem CreateGiftBox(RewardItem rewards, bool forceSuperBox) {
        // forceSuperBox replaces only the box type; the count still comes from the input.
        GiftBoxType rewardType = forceSuperBox ? GiftBoxType.Super : rewards.GiftBoxRewardType;
        int rewardCount = rewards.GiftBoxRewardCount;

        return new RewardItem(0, 0, 0, 0, rewardType, rewardCount, WarehouseItemType.NONE, 0);
    }

    // splits the amount into two pieces: a third and the rest
    private static List<int> SplitRewardItem(int totalAmount) {
        List<int> result = new List<int>();
        // Integer division rounds toward zero, so 100 splits into 33 and 67, and the two parts
        // always add back to the total.
        int first = totalAmount / 3;
        int second = totalAmount - first;
        result.Add(first);
        result.Add(second);
        return result;
    }

    public override string ToString() {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < Rewards.Count; ++i) {
            sb.Append(string.Format("{0:#.##} {1} | ", Rewards[i].Score, Rewards[i].Reward.ToString()));
        }
        return sb.ToString();
    }
}

/**
 * A simple data structure to hold a patient VIP reward at a specific score.
 */
public class PatientVipRewardItem {

    public RewardItem Reward;
    public float Score;

    public PatientVipRewardItem(RewardItem reward, float score) {
        this.Reward = reward;
        this.Score = score;
    }

}
