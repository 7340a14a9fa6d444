/*
 * Feeds a list of staff to a recycling scroller and keeps one selected index. ReloadData copies
 * the staff into Data and rebuilds the cells. The selection is kept across reloads, and each
 * cell's tap reports its data index to the staff panel.
 */
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scrolling list of the staff panel: one cell per staff member (portrait, name, status), the
/// selected one highlighted. Tapping a cell selects that staff member in the staff panel.
/// </summary>
public class StaffListController : EnhancedListController
{
    /// <summary>
    /// This index is not reset by ReloadData, so it can point past a shorter list; GetSelectedStaff
    /// then returns null.
    /// </summary>
    private int selectedIndex;

    public void ReloadData(List<Staff> staffList)
    {
        // Data is created on first use.
        if (Data == null)
        {
            Data = new List<object>();
        }

        Data.Clear();
        Data.AddRange(staffList.ConvertAll(staff => (object)staff));
        ScrollView.Delegate = this;
        ScrollView.ReloadData();
    }

    public void ReloadView()
    {
        // Redraws the cells while keeping the current scroll position.
        ScrollView.ReloadData(ScrollView.NormalizedScrollPosition);
    }

    public Staff GetSelectedStaff()
    {
        if (selectedIndex < 0 || selectedIndex >= GetDataCount())
        {
            return null;
        }

        return Data[selectedIndex] as Staff;
    }

    public int GetSelectedIndex()
    {
        return selectedIndex;
    }

    public void SetSelectedIndex(int index)
    {
        // The index is clamped to the list, e.g. 7 with three staff becomes 2; an empty list gives
        // 0, for which GetSelectedStaff returns null.
        selectedIndex = Mathf.Clamp(index, 0, Mathf.Max(GetDataCount() - 1, 0));
        ReloadView();
    }

    public override void RefreshCellViewData(EnhancedScrollerCellView cellView, int dataIndex, int cellIndex)
    {
        Staff staff = Data[dataIndex] as Staff;
        if (staff == null)
        {
            return;
        }

        Transform cell = cellView.transform;
        // Each part of the cell is found by child name, and any missing part is skipped.
        Transform child = cell.FindDeepChild("Name");
        if (child != null && child.GetComponent<TextMeshProUGUI>() != null)
        {
            child.GetComponent<TextMeshProUGUI>().text = staff.GetName();
        }

        child = cell.FindDeepChild("Status");
        if (child != null && child.GetComponent<TextMeshProUGUI>() != null)
        {
            child.GetComponent<TextMeshProUGUI>().text = staff.GetLongDescription();
        }

        child = cell.FindDeepChild("Portrait");
        if (child != null && child.GetComponent<Image>() != null)
        {
            child.GetComponent<Image>().sprite = staff.GetPortrait();
        }

        child = cell.FindDeepChild("Selected");
        if (child != null)
        {
            // Only the cell whose data index matches the selection shows its highlight.
            child.gameObject.SetActive(dataIndex == selectedIndex);
        }

        Button button = cellView.GetComponent<Button>();
        if (button != null)
        {
            // Cells are reused for other rows, so old listeners are dropped before the new one
            // captures this dataIndex.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() => UISingleton<StaffPanelController>.Instance.StaffListItemClicked(dataIndex));
        }
    }
}
