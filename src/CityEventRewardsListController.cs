/*
 * Fills the scroller's data list with reward tiers built from the city event's rank-keyed rewards,
 * sorts them by starting rank, and hands each tier to its cell view when that cell is displayed.
 */
using UnityEngine;
using EnhancedUI.EnhancedScroller;
using System.Collections.Generic;

public class CityEventRewardsListController : EnhancedListController {
    public void Refresh() {

        // Tiers are built only on the first refresh; later calls reuse them and just reload the
        // scroller.
        if(Data.IsEmpty()) {
            InitData();
        }
        ScrollView.ReloadData();
    }

    private void InitData() {

        foreach(KeyValuePair<int, SupportGiftContainer> kvp in CityEventManager.Rewards) {

            CityEventRankingRewardData rewardData = new CityEventRankingRewardData();
            rewardData.StartRank = kvp.Key;
            rewardData.Rewards = kvp.Value;
            Data.Add(rewardData);
        }


        Data.Sort((object d1, object d2) => {
            CityEventRankingRewardData data1 = (CityEventRankingRewardData)d1;
            CityEventRankingRewardData data2 = (CityEventRankingRewardData)d2;
            return data1.StartRank.CompareTo(data2.StartRank);
        });


        // Walks from the highest tier down, so each tier's EndRank takes the next tier's StartRank
        // and the last tier ends at its own start; keys 1, 4 and 11 give EndRanks 4, 11 and 11.
        int lastStartUtil = -1;
        for (int i = Data.Count - 1; i >= 0; --i) {
            CityEventRankingRewardData data = (CityEventRankingRewardData)Data[i];

            if (lastStartUtil == -1) {
                lastStartUtil = data.StartRank;
            }

            data.EndRank = lastStartUtil;
            lastStartUtil = data.StartRank;

        }

    }

    public override void RefreshCellViewData(EnhancedScrollerCellView cellView, int dataIndex, int cellIndex) {
        CityEventRankingRewardListItem scheduleItem = cellView as CityEventRankingRewardListItem;

        CityEventRankingRewardData data = Data[dataIndex] as CityEventRankingRewardData;

        scheduleItem.Refresh(data);
    }
}
