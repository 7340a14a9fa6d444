using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using TMPro;
using UnityEngine;

/// <summary>
/// A row of the city event rewards list: a range of leaderboard ranks and the rewards they win.
/// Also shows the rewards of a won event gift in the rewards opening panel.
/// </summary>
public class CityEventRankingRewardListItem : EnhancedScrollerCellView
{
    public TextMeshProUGUI RankText;
    public GameObject RewardsParent;

    private RewardsListItem[] rewardItems;

    public void Refresh(CityEventRankingRewardData data)
    {
        if (data == null)
        {
            return;
        }

        if (RankText != null)
        {
            // Ranks are counted from 0; a range ends before the next range's start rank, and the
            // last range has no end.
            int first = data.StartRank + 1;
            string text;
            if (data.EndRank <= data.StartRank)
            {
                text = first + "+";
            }
            else if (data.EndRank == first)
            {
                text = first.ToString();
            }
            else
            {
                text = first + " - " + data.EndRank;
            }
            RankText.text = text;
        }

        RefreshRewardsDisplay(data.Rewards);
    }

    public void RefreshRewardsDisplay(SupportGiftContainer rewards)
    {
        if (rewardItems == null)
        {
            rewardItems = RewardsParent != null
                ? RewardsParent.GetComponentsInChildren<RewardsListItem>(true)
                : new RewardsListItem[0];
        }

        int index = 0;
        if (rewards != null)
        {
            List<Sprite> sprites = rewards.GetDisplaySprites();
            List<string> amounts = rewards.GetDisplayAmounts();
            for (int i = 0; i < sprites.Count && i < amounts.Count && index < rewardItems.Length; i++)
            {
                int amount;
                int.TryParse(amounts[i], out amount);
                if (rewardItems[index].Refresh(amount, sprites[i], string.Empty))
                {
                    index++;
                }
            }
        }

        for (; index < rewardItems.Length; index++)
        {
            rewardItems[index].gameObject.SetActive(false);
        }
    }
}
