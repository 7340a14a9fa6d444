/*
 * Builds card data for every purchasable prop and filters it per shop tab for an EnhancedScroller
 * list. Start fills the inherited Data list once, with one entry per prop type and model
 * variation. ReloadData must then be called with a tab to pick the visible subset, order it and
 * reload the scroller. The scroller calls GetNumberOfCells and RefreshCellViewData, which read
 * only the filtered visibleProps list, so data indexes refer to that list and not to Data.
 */
using System.Collections.Generic;
using UnityEngine;
using EnhancedUI.EnhancedScroller;

// This class creates and populates the prop categories list using EnhancedList (https://assetstore.unity.com/packages/tools/gui/enhanced-scrollervelocity-based-scrollrect-for-unity-ui-110073)
// The main job is to find and create all the data that we need in the scrollview (i.e. each prop that should be added)

public class PropListController : EnhancedListController
{
    /// <summary>
    /// Filtered and sorted subset of Data for the current tab, rebuilt on each ReloadData and
    /// indexed by the scroller's data index.
    /// </summary>
    List<ShopCardPropData> visibleProps;

    protected override void Start()
    {
        base.Start();
        
        CreatePropListData();

        visibleProps = new List<ShopCardPropData>();
    }

    void CreatePropListData()
    {
        // Add all props from the PropDefinition.PurchasableProps - this is a list of all props than can be bought and were not deprecated
        foreach (PropType type in PropDefinition.PurchasableProps)
        {
            // One card per variation, so a prop type with three variations yields entries for
            // variations 0, 1 and 2.
            for (int variation = 0; variation < PropDefinition.GetPropVariationsCount(type); variation++)
            {
                ShopCardPropData data = new ShopCardPropData(type, variation);
                Data.Add(data);
            }
        }
    }

    public void ReloadData(ShopModeProps shopMode)
    {
        // Setup list with ids that should be visible depending on shopmode
        visibleProps.Clear();
        for (int i = 0; i < Data.Count; i++)
        {
            ShopCardPropData data = (Data[i] as ShopCardPropData);
            bool propVisible = ShouldPropCardBeShown(shopMode, data.PropType, data.ModelVariation);
            if (propVisible)
            {
                visibleProps.Add(data);
            }
        }

        // Sort the list by unlock level (Needs to be inverted so it sorts correctly)
        // Extra content always comes first (independent of unlock level)
        visibleProps.Sort(delegate(ShopCardPropData p1, ShopCardPropData p2)
        {
            // The comparer puts non-extra cards before extra ones, because false compares below
            // true, and orders each group by descending unlock level. The reverse that follows
            // gives extra content first and each group by ascending level. Example: non-extra
            // props at levels 3 and 5 plus an extra prop at 10 sort to 5, 3, 10 and reverse to 10,
            // 3, 5. List.Sort is not stable, so cards with the same flag and level keep no
            // guaranteed order.
            bool p1IsExtra = PropDefinition.GetIsPropExtraContent(p1.PropType, p1.ModelVariation);
            bool p2IsExtra = PropDefinition.GetIsPropExtraContent(p2.PropType, p2.ModelVariation);

            if (p1IsExtra != p2IsExtra)
            {
                // p1 and p2 are not the same for "isExtra"
                return p1IsExtra.CompareTo(p2IsExtra);
            }

            // p1 and p2 are the same for "isExtra" so we compare the unlock level (also note that we're comparing inverted (-) p1.level and p2.level)
            int p1Level = PropDefinition.GetPropUnlockLevel(p1.PropType, p1.ModelVariation);
            int p2Level = PropDefinition.GetPropUnlockLevel(p2.PropType, p2.ModelVariation);
            return -p1Level.CompareTo(p2Level);
        });

        // Reverse the list to make it ascending
        visibleProps.Reverse();

        // Reload scrollview to update data
        ScrollView.ReloadData();
    }

    /// <summary>
    /// Availability of extra content is checked before the tab, so an expired limited-time prop is
    /// hidden on every tab. Otherwise each tab shows exactly one prop type, and a mode without a
    /// case shows nothing.
    /// </summary>
    bool ShouldPropCardBeShown(ShopModeProps shopMode, PropType propType, int propVariation)
    {
        // Check if it's extra content props
        bool isExtraContent = PropDefinition.GetIsPropExtraContent(propType, propVariation);
        if (isExtraContent)
        {
            // If it's extra content, check whether it's available
            bool isAvailable = TimedContentManager.Instance.IsPropAvailable(propType, propVariation);
            if (!isAvailable)
            {
                return false;
            }
        }

        // We show/hide cards depending on the current shop mode (i.e. props tab) and the current prop level
        switch (shopMode)
        {
            case ShopModeProps.Statues:
                return (propType == PropType.Statue);

            case ShopModeProps.Chairs:
                return (propType == PropType.WaitingBench);

            case ShopModeProps.Plants:
                return (propType == PropType.Plant);

            case ShopModeProps.VendingMachines:
                return (propType == PropType.VendingMachine);

            case ShopModeProps.Bins:
                return (propType == PropType.Bin);

            default:
                return false;
        }
    }

    public override void RefreshCellViewData(EnhancedScrollerCellView cellView, int dataIndex, int cellIndex)
    {
        // This function is the 'main' function of the scrollview. Here we basically populate each
        // individual card with its data. The data index and cell index will change when the scrollview reloads or clamps

        ShopCardProp cell = cellView as ShopCardProp;

        // dataIndex indexes visibleProps, so it matches the cell count the scroller got from the
        // latest ReloadData.
        ShopCardPropData data = visibleProps[dataIndex];

        cell.Init(data.PropType, data.ModelVariation);
    }

    public override int GetNumberOfCells(EnhancedScroller scroller)
    {
        // Gives 0 when the scroller asks for a count before Start has created the list.
        if (visibleProps == null)
        {
            return 0;
        }
        return visibleProps.Count;
    }
}
