/*
 * Lists the paint cards for one shop mode in the scroller. On the first ReloadData it builds a
 * card data object for every paint type of each kind except None. Each reload then copies the
 * chosen mode's cards into visibleCards, drops the unavailable ones and asks the scroller to
 * reload. The scroller then calls back into GetNumberOfCells and RefreshCellViewData.
 */
using UnityEngine;
using EnhancedUI.EnhancedScroller;
using System.Collections.Generic;

public class PaintShopListController : EnhancedListController
{
    private List<PaintShopCardData> floorPaintShopCards;
    private List<PaintShopCardData> outerWallPaintShopCards;
    private List<PaintShopCardData> innerWallPaintShopCards;
    /// <summary>
    /// Filtered subset for the current mode, indexed by the scroller's dataIndex.
    /// </summary>
    private List<PaintShopCardData> visibleCards;
    private PaintShopMode currentPaintShopMode;
    /// <summary>
    /// Set once all three lists exist; until then the cell count is zero.
    /// </summary>
    private bool initialized;

    /// <summary>
    /// Despite the name, builds the floor, outer wall and inner wall lists in one pass.
    /// </summary>
    private void CreateFloorPaintListData()
    {
        // Floor paints

        FloorPaintType[] floorPaintTypes = EnumUtil.GetValues<FloorPaintType>();

        floorPaintShopCards = new List<PaintShopCardData>();

        for (int i = 0; i < floorPaintTypes.Length; ++i)
        {
            FloorPaintType tempPaint = floorPaintTypes[i];
            // None is skipped so that no card is created for it.
            if (tempPaint == FloorPaintType.None)
            {
                continue;
            }

            FloorPaintShopCardData tempCard = new FloorPaintShopCardData(tempPaint);
            floorPaintShopCards.Add(tempCard);
        }

        // Outer wall paints

        OuterWallPaintType[] outerWallPaintTypes = EnumUtil.GetValues<OuterWallPaintType>();

        outerWallPaintShopCards = new List<PaintShopCardData>();

        for (int i = 0; i < outerWallPaintTypes.Length; ++i)
        {
            OuterWallPaintType tempPaint = outerWallPaintTypes[i];
            if (tempPaint == OuterWallPaintType.None)
            {
                continue;
            }

            OuterWallPaintShopCardData tempCard = new OuterWallPaintShopCardData(tempPaint);
            outerWallPaintShopCards.Add(tempCard);
        }

        // Inner wall paints

        InnerWallPaintType[] innerWallPaintTypes = EnumUtil.GetValues<InnerWallPaintType>();

        innerWallPaintShopCards = new List<PaintShopCardData>();

        for (int i = 0; i < innerWallPaintTypes.Length; ++i)
        {
            InnerWallPaintType tempPaint = innerWallPaintTypes[i];
            if (tempPaint == InnerWallPaintType.None)
            {
                continue;
            }

            InnerWallPaintShopCardData tempCard = new InnerWallPaintShopCardData(tempPaint);
            innerWallPaintShopCards.Add(tempCard);
        }

        visibleCards = new List<PaintShopCardData>();
        initialized = true;
    }

    public void ReloadData(PaintShopMode paintShopMode)
    {
        // Try to initialize if it wasn't.

        if (!initialized)
        {
            CreateFloorPaintListData();
        }

        // Update current paint shop mode and its cards

        currentPaintShopMode = paintShopMode;
        // visibleCards must be filled before ScrollView.ReloadData, because the scroller asks for
        // counts and cells during the reload.
        UpdateVisibleCards();

        // Refresh the list

        ScrollView.ReloadData();
    }

    private void UpdateVisibleCards()
    {
        // Cleared first, so a mode outside the three cases leaves the list empty.
        visibleCards.Clear();

        // Within the selected mode add all the correct card to be shown

        switch (currentPaintShopMode)
        {
            case PaintShopMode.Floors:
                visibleCards.AddRange(floorPaintShopCards);
                break;

            case PaintShopMode.OuterWalls:
                visibleCards.AddRange(outerWallPaintShopCards);
                break;

            case PaintShopMode.InnerWalls:
                visibleCards.AddRange(innerWallPaintShopCards);
                break;
        }

        // If paint is unavailable, remove them from the list

        for (int i = visibleCards.Count - 1; i >= 0; --i)
        {
            // Walking from the end lets RemoveAt run without skipping the element that slides into
            // a removed slot; for example, removing index 2 of 4 leaves indices 1 and 0, still to
            // be visited, in place.
            if (!visibleCards[i].IsAvailable())
            {
                visibleCards.RemoveAt(i);
            }
        }
    }

    // Delegate overrides

    public override void RefreshCellViewData(EnhancedScrollerCellView cellView, int dataIndex, int cellIndex)
    {
        // Init reads everything from the data at once, so a recycled view fully switches to the
        // card at dataIndex.
        PaintShopCard paintShopCard = cellView as PaintShopCard;
        PaintShopCardData data = visibleCards[dataIndex];
        paintShopCard.Init(data);
    }

    public override int GetNumberOfCells(EnhancedScroller scroller)
    {
        // Guards calls made before the first ReloadData, while visibleCards is still null.
        if (!initialized)
        {
            return 0;
        }

        return visibleCards.Count;
    }
}
