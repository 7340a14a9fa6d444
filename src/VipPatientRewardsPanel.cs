using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the progressive rewards of a VIP patient, each marked as received once the patient's
/// total score reaches the reward's score.
/// </summary>
public class VipPatientRewardsPanel : MonoBehaviour
{
    public GameObject RewardItemsParent;

    private List<VipRewardDisplayItem> rewardItems;

    public void Refresh(PatientVipData vipData)
    {
        if (vipData == null)
        {
            return;
        }

        if (rewardItems == null)
        {
            rewardItems = new List<VipRewardDisplayItem>();
            rewardItems.AddRange(RewardItemsParent.GetComponentsInChildren<VipRewardDisplayItem>(true));
        }

        List<PatientVipRewardItem> rewards = vipData.ProgressiveRewards.Rewards;
        float score = vipData.GetTotalScore();

        int i = 0;
        for (; i < rewards.Count && i < rewardItems.Count; i++)
        {
            rewardItems[i].Init(rewards[i].Reward);
            rewardItems[i].RefreshReceived(rewards[i].Score <= score);
            rewardItems[i].gameObject.SetActive(true);
        }

        for (; i < rewardItems.Count; i++)
        {
            rewardItems[i].gameObject.SetActive(false);
        }
    }
}
