/*
 * Copies the hospital alert manager's alerts into Data in their existing order and hands each
 * alert to its HospitalAlertListItem cell. Refresh rebuilds Data before reloading the scroller.
 */
using UnityEngine;

public class AdvisorListControllerInfoAlerts : EnhancedListController
{
    public void Refresh()
    {
        ReloadData();
        ScrollView.ReloadData();
    }

    public void ReloadData()
    {
        Data.Clear();

        for (int i = 0; i < HospitalAlertManager.Instance.Alerts.Count; i++)
        {
            Data.Add(HospitalAlertManager.Instance.Alerts[i]);
        }
    }

    public override void RefreshCellViewData(
        EnhancedUI.EnhancedScroller.EnhancedScrollerCellView cellView,
        int dataIndex,
        int cellIndex
    )
    {
        var listItem = cellView as HospitalAlertListItem;
        var data = Data[dataIndex] as HospitalAlert;
        // A cell of any other type is left untouched.
        if (listItem != null)
        {
            listItem.Init(data);
        }
    }
}
