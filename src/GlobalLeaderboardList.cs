/*
 * Fills a global leaderboard list from a leaderboard response, ordered by rank, and flags the row
 * that matches the player's own rank. Online, ShowLeaderboard requests the data through
 * NeighbourRequestManager. In local play it calls LeaderboardDataArrived directly with null, which
 * makes RefreshList build twenty test rows. Both paths end with the list shown.
 */
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using DoozyUI;

public class GlobalLeaderboardList : EnhancedListController
{
    public void ShowLeaderboard()
    {
        if (!GameStateManager.LocalPlay)
        {
            NeighbourRequestManager.Instance.RequestLeaderboard();
        }
        else
        {
            LeaderboardDataArrived(null);
        }
    }

    /// <summary>
    /// Shows the list even when the response is null, so an empty or previous list can still appear
    /// online.
    /// </summary>
    public void LeaderboardDataArrived(GetLeaderboardResponseData responseData)
    {
        RefreshList(responseData);
        ToggleVisibility(true);
    }

    private void RefreshList(GetLeaderboardResponseData leaderboardData)
    {
        if (leaderboardData == null || leaderboardData.LeaderboardPlayers == null)
        {
            if (GameStateManager.LocalPlay)
            {
                ShowDummyData();
            }
            return;
        }

        // Sorts the response's own list in place by ascending rank before copying it.
        leaderboardData.LeaderboardPlayers.Sort((l1, l2) =>
        {
            return l1.Rank.CompareTo(l2.Rank);
        });

        // Creates a fresh Data list on every refresh rather than clearing the old one.
        Data = new List<object>();
        for (int i = 0; i < leaderboardData.LeaderboardPlayers.Count; ++i)
        {
            var item = leaderboardData.LeaderboardPlayers[i];
            // The own-player flag compares rank, not player id, so the row whose rank equals
            // PlayerRank is marked.
            item.IsOwnPlayer = item.Rank == (uint) leaderboardData.PlayerRank;
            Data.Add(item);
        }

        ScrollView.ReloadData();
    }

    public void ToggleVisibility(bool show)
    {
        UIElement uiElement = GetComponent<UIElement>();
        UIUtil.ShowHideUiElement(uiElement, show, false);
    }

    public void OnShow()
    {

    }

    public void OnHide()
    {

    }

    /// <summary>
    /// Twenty local rows, where row i has rank i, score i*10 and beauty i*5. For example, row 3 has
    /// score 30 and beauty 15, and every row is at level 15.
    /// </summary>
    private void ShowDummyData()
    {
        Data.Clear();
        var count = 20;
        for (int i = 0; i < count; i++)
        {
            var dummyPlayer = new LeaderboardPlayerContainer();
            dummyPlayer.Level = 15;
            dummyPlayer.Name = "Test " + i;
            dummyPlayer.Rank = i;
            dummyPlayer.Score = (uint)(i * 10);
            dummyPlayer.Beauty = i * 5;
            Data.Add(dummyPlayer);
        }
        ScrollView.ReloadData();
    }


    #region EnhancedScroller Handling
    public override void RefreshCellViewData(EnhancedScrollerCellView cellView, int dataIndex, int cellIndex)
    {
        PlayerLeaderboardListItem itemView = cellView as PlayerLeaderboardListItem;
        LeaderboardPlayerContainer data = Data[dataIndex] as LeaderboardPlayerContainer;

        itemView.RefreshListItem(data.Rank, data.PlayerId, data.Name, data.Score, data.Level, data.Beauty, data.IsOwnPlayer);
    }
    #endregion
}
