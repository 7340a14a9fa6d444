/*
 * Keeps a scrolling list of leagues in step with a list of LeagueContainer values. RefreshList
 * copies the leagues into the shared Data list in the order given and reloads the scroller. The
 * scroller then calls RefreshCellViewData for each visible row, and that row's position is passed
 * on as the league's list index.
 */
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;

public class AllLeaguesListController : EnhancedListController
{
    public AllLeaguesListController()
    {

    }

    /// <summary>
    /// Reuses the existing Data list when there is one, so callers don't need to create it; the
    /// leagues are added in order with no filtering or sorting.
    /// </summary>
    public void RefreshList(List<LeagueContainer> Leagues)
    {
        if (Data == null)
        {
            Data = new List<object>();
        }
        else
        {
            Data.Clear();
        }

        for (int i = 0; i < Leagues.Count; ++i)
        {
            Data.Add(Leagues[i]);
        }

        ScrollView.ReloadData();
    }

    #region EnhancedScroller Handling
    public override void RefreshCellViewData(EnhancedScrollerCellView cellView, int dataIndex, int cellIndex)
    {
        LeagueListItem itemView = cellView as LeagueListItem;
        LeagueContainer data = Data[dataIndex] as LeagueContainer;

        // The row position doubles as the league index, which LeagueListItem uses to pick the
        // medal and to mark the player's current league.
        itemView.Refresh(data, dataIndex);
    }
    #endregion
}
