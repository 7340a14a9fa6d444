/*
 * Fills the advisor's general alert list with one entry for each thought type that currently has
 * patient alert thoughts, and binds each scroller cell to that type. Refresh rebuilds Data first
 * and only then reloads the scroller, so the scroller builds its cells from the new list.
 */
using UnityEngine;

public class AdvisorListControllerGeneralAlerts : EnhancedListController
{
    public void Refresh()
    {
        ReloadData();
        ScrollView.ReloadData();
    }

    public void ReloadData()
    {
        Data.Clear();
        var allThoughts = PatientThoughtManager.Instance.AllThoughts;

        foreach (var thoughtType in allThoughts.Keys)
        {
            // A type whose alert count is zero is skipped, so each type appears at most once and
            // only while it has pending alerts.
            var count = PatientThoughtManager.Instance.GetPatientAlertThoughtsCount(thoughtType);
            if (count > 0)
            {
                Data.Add(new PatientThoughtListData(thoughtType));
            }
        }
    }

    public override void RefreshCellViewData(
        EnhancedUI.EnhancedScroller.EnhancedScrollerCellView cellView,
        int dataIndex,
        int cellIndex
    )
    {
        var listItem = cellView as PatientThoughtListItem;
        var data = Data[dataIndex] as PatientThoughtListData;
        if (listItem != null)
        {
            listItem.Init(data.ThoughtType);
        }
    }
}
