/*
 * Rebuilds the quest list for one category on each Refresh. It clears the data and adds the active
 * quests whose chain belongs to the category; for the daily category it also adds completed
 * quests. It then sorts the list and reloads the scroller, which fills each QuestListItem through
 * RefreshCellViewData.
 */
using EnhancedUI.EnhancedScroller;
using System;
using UnityEngine;

public class QuestListController : EnhancedListController {
    // The quest tabs, in their order in the tab group.
    public static class QuestCategoryTabs {
        public const int Tutorial = 0;
        public const int Daily = 1;
        public const int Event = 2;
    }

    public void Refresh(QuestChainCategoryType category) {
        Data.Clear();
        AddQuestsToList(category);
        SortDataList();
        ScrollView.ReloadData();
    }

    void AddQuestsToList(QuestChainCategoryType category) {
        var questChainsInCategory = QuestChainCategory.GetQuestChains(category);

        for (int i = 0; i < QuestManager.ActiveQuests.Count; i++) {
            if (questChainsInCategory.Contains(QuestManager.ActiveQuests[i].ChainType)) {
                Data.Add(QuestManager.ActiveQuests[i]);
            }
        }
        
        // Completed quests are appended chain by chain, in the category's chain order, after all
        // the active ones; the sort then puts them in their final place.
        if (ShouldShowCompletedQuests(category)) {
            var questChainTypesInCategory = QuestChainCategory.GetQuestChains(category);
            foreach (var chainType in questChainTypesInCategory) {
                var completedQuests = QuestManager.GetCompletedQuests(chainType);
                if (completedQuests != null) {
                    for (int i = 0; i < completedQuests.Count; i++) {
                        Data.Add(completedQuests[i]);
                    }
                }
            }
        }
    }

    void SortDataList() {
        if (Data == null || Data.IsEmpty()) {
            return;
        }

        // Order: unfinished quests before completed ones, then by chain type, then by position in
        // the chain. An unfinished quest therefore sorts before a completed one of an earlier
        // chain type, and two unfinished quests of the same chain sort by ChainIndex 0, 1, 2.
        Data.Sort(delegate (object o1, object o2)
        {
            Quest q1 = o1 as Quest;
            Quest q2 = o2 as Quest;
			if (q1.IsCompleted == q2.IsCompleted) {
                if (q1.ChainType.Equals(q2.ChainType)) {
                    return q1.ChainIndex.CompareTo(q2.ChainIndex);
                }
                return q1.ChainType.CompareTo(q2.ChainType);
            }
            else {
                if (q1.IsCompleted) {
                    return 1;
                }

                return -1;
            }
        });
	}

	bool ShouldShowCompletedQuests(QuestChainCategoryType category) {

		//Only the daily category also lists its completed quests
		if (category == QuestChainCategoryType.Daily) {
			return true;
		}

		return false;
	}

	public override void RefreshCellViewData(EnhancedScrollerCellView cellView, int dataIndex, int cellIndex) {
		QuestListItem item = cellView as QuestListItem;
		object dataItem = Data[dataIndex];
		Quest data = dataItem as Quest;
		item.Refresh(data);
	}
}
