/*
 * Shows the players in one league group ranked by score, with two marker rows marking the
 * promotion and relegation zones. RefreshData sorts the group, adds it to Data, and inserts a null
 * entry at each marker position. It records those positions so GetCellView can pick the marker
 * prefabs there. GetCellView builds and fills every cell itself, which is why RefreshCellViewData
 * does nothing.
 */
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using UnityEngine;

public class LeagueGroupListController : EnhancedListController
{
    [SerializeField]
    EnhancedScrollerCellView PromotionCellPrefab;
    [SerializeField]
    EnhancedScrollerCellView RelegationCellPrefab;

    /// <summary>
    /// Data index of the promotion marker, or -1 when the league promotes no one; relegationIndex
    /// works the same way.
    /// </summary>
    private int promotionIndex;
    private int relegationIndex;

    public LeagueGroupListController()
    {

    }

    /// <summary>
    /// A null or empty group leaves the list unchanged.
    /// </summary>
    public void RefreshData(List<LeaderboardPlayerContainer> leagueGroup)
    {
        if (leagueGroup == null || leagueGroup.IsEmpty())
        {
            return;
        }

        leagueGroup.Sort((l1, l2) =>
        {
            // The minus sign flips the comparison, sorting by score from highest to lowest.
            return -l1.Score.CompareTo(l2.Score);
        });

        Data = new List<object>();
        for (int i = 0; i < leagueGroup.Count; ++i)
        {
            leagueGroup[i].IsOwnPlayer = string.Compare(leagueGroup[i].PlayerId, PlayerProfile.CurrentPlayer.Id) == 0;
            // Rank is the zero-based position after sorting and is passed straight to the row.
            leagueGroup[i].Rank = i;
            Data.Add(leagueGroup[i]);
        }

        if (LeagueManager.Instance.CurrentLeague.PromotedPlayers == 0)
        {
            promotionIndex = -1;
        }
        else
        {
            promotionIndex = (int)LeagueManager.Instance.CurrentLeague.PromotedPlayers;
            promotionIndex = Mathf.Clamp(promotionIndex, 0, Data.Count);
            // The marker goes after the promoted players. For example, with 10 players and 3
            // promoted, it is inserted at index 3 and Data grows to 11.
            Data.Insert(promotionIndex, null);
        }

        if (LeagueManager.Instance.CurrentLeague.RelegatedPlayers == 0)
        {
            relegationIndex = -1;
        }
        else
        {
            // The count here already includes the promotion marker. Continuing the example, with 2
            // relegated players the marker goes at 11 - 2 = 9, ahead of the last two players, and
            // Data grows to 12.
            relegationIndex = Data.Count - (int)LeagueManager.Instance.CurrentLeague.RelegatedPlayers;
            relegationIndex = Mathf.Clamp(relegationIndex, 0, Data.Count);
            Data.Insert(relegationIndex, null);
        }


        ScrollView.ReloadData();
    }

    #region EnhancedScroller Handling
    public override EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        EnhancedScrollerCellView itemView = null;

        // Marker rows hold null in Data, so they must be caught here before the player branch
        // casts Data[dataIndex].
        if (dataIndex == promotionIndex)
        {
            itemView = ScrollView.GetCellView(PromotionCellPrefab);
            var relegationPromotionItem = itemView as RelegationPromotionListItem;
            relegationPromotionItem.Refresh(true);
        }
        else if (dataIndex == relegationIndex)
        {
            itemView = ScrollView.GetCellView(RelegationCellPrefab);
            var relegationPromotionItem = itemView as RelegationPromotionListItem;
            relegationPromotionItem.Refresh(false);
        }
        else
        {
            itemView = ScrollView.GetCellView(CellPrefab);
            var leaguePlayerItem = itemView as LeaguePlayerListItem;
            var data = Data[dataIndex] as LeaderboardPlayerContainer;
            leaguePlayerItem.Refresh(data, (int) data.Rank);
        }

        if (itemView != null)
        {
            // Cells from the scroller's pool are activated in case they were left inactive.
            itemView.gameObject.SetActive(true);
        }

        return itemView;
    }

    public override void RefreshCellViewData(EnhancedScrollerCellView cellView, int dataIndex, int cellIndex)
    {
    }
    #endregion
}
