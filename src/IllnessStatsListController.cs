/*
 * Shows statistics rows only for illnesses the player has discovered. Data holds one entry for
 * each illness type except None, built once. displayedData is rebuilt from it on every Refresh,
 * keeping just the discovered ones. The cell count and each row's contents come from
 * displayedData, so Data's own length never reaches the scroller.
 */
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;

public class IllnessStatsListController : EnhancedListController
{
    private List<IllnessListData> displayedData;

    public IllnessStatsListController()
    {

    }

    protected override void Start()
    {
        base.Start();

        // Builds the list only once; a Refresh that ran before Start will already have built it.
        if (displayedData == null)
        {
            InitList();
        }
    }

    /// <summary>
    /// Fills Data and then creates displayedData; the order matters, because the filter reads Data.
    /// </summary>
    private void InitList()
    {
        InitListData();

        this.displayedData = new List<IllnessListData>();
        RefreshDisplayedItems();
    }

    private void InitListData()
    {
        if (Data == null)
        {
            Data = new List<object>();
        }

        // Any existing entries in Data are kept and the illness types are appended after them.
        var illnessValues = EnumUtil.GetValues<IllnessType>();
        foreach (var illness in illnessValues)
        {
            if (illness == IllnessType.None)
            {
                continue;
            }
            var illness_data = new IllnessListData(illness);
            Data.Add(illness_data);
        }
    }

    /// <summary>
    /// Discovery is checked again on every call, so a call to Refresh is what makes newly
    /// discovered illnesses appear.
    /// </summary>
    private void RefreshDisplayedItems()
    {
        if (displayedData == null)
        {
            InitList();
        }

        displayedData.Clear();
        for (int i = 0; i < Data.Count; i++)
        {
            IllnessListData illnessData = Data[i] as IllnessListData;
            if (illnessData != null)
            {
                if (illnessData.IsVisible())
                {
                    displayedData.Add(illnessData);
                }
            }
        }
    }

    public void Refresh()
    {
        RefreshDisplayedItems();
        ScrollView.ReloadData();
    }

    #region EnhancedScroller Handling
    public override void RefreshCellViewData(EnhancedScrollerCellView cellView, int dataIndex, int cellIndex)
    {
        IllnessListData data = null;

        // An index beyond the visible list gives the row null data instead of throwing.
        if (displayedData != null && dataIndex < displayedData.Count)
        {
            data = displayedData[dataIndex];
        }

        var itemView = cellView as IllnessStatsListItem;
        itemView.Refresh(data);
    }

    public override int GetNumberOfCells(EnhancedScroller scroller)
    {
        if (displayedData == null)
        {
            return 0;
        }
        return displayedData.Count;
    }
    #endregion
}
