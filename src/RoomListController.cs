/*
 * Lists rooms for the room tabs of the shop in an EnhancedScroller list. Start builds one card
 * entry per room type except None, already in shop order. ReloadData picks the entries that belong
 * to the chosen tab and reloads the scroller. The order is set once in Start and filtering keeps
 * it, so no sort runs per tab. The scroller reads the cell count and cell data from visibleRooms
 * only.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using EnhancedUI.EnhancedScroller;

// This class creates and populates the room categories list using EnhancedList (https://assetstore.unity.com/packages/tools/gui/enhanced-scrollervelocity-based-scrollrect-for-unity-ui-110073)
// The main job is to find and create all the data that we need in the scrollview (i.e. each room that should be added)

public class RoomListController : EnhancedListController
{
    List<ShopCardRoomData> visibleRooms;

    protected override void Start()
    {
        base.Start();
        CreateRoomListData();
        visibleRooms = new List<ShopCardRoomData>();
    }

    void CreateRoomListData()
    {
        RoomType[] allrooms = EnumUtil.GetValues<RoomType>();

        // Sort rooms by level!
        Array.Sort(allrooms, delegate(RoomType r1, RoomType r2)
        {
            // Rooms sort by ascending unlock level, and rooms that share a level fall back to enum
            // order, so the order is fully determined. For example, two level 2 rooms follow a
            // level 1 room in their enum order.
            int r1Level = RoomDefinition.GetRoomUnlockLevel(r1);
            int r2Level = RoomDefinition.GetRoomUnlockLevel(r2);
            int comparison = r1Level.CompareTo(r2Level);
            if (comparison == 0)
            {
                // Rooms have the same level, order by enum value
                return r1.CompareTo(r2);
            }
            return comparison;
        });

        for (int i = 0; i < allrooms.Length; i++)
        {
            RoomType roomType = allrooms[i];

            // Skip value ''none'
            if (roomType == RoomType.None)
            {
                continue;
            }

            // Create room data for each existing room
            ShopCardRoomData data = new ShopCardRoomData(roomType);
            Data.Add(data);
        }
    }

    public void ReloadData(ShopModeRooms shopMode)
    {
        // Setup list with ids that should be visible depending on shopmode
        visibleRooms.Clear();
        for (int i = 0; i < Data.Count; i++)
        {
            ShopCardRoomData data = (Data[i] as ShopCardRoomData);
            bool roomVisible = ShouldRoomCardBeShown(shopMode, data.RoomType);
            if (roomVisible)
            {
                visibleRooms.Add(data);
            }
        }

        // Reload scrollview to update data
        ScrollView.ReloadData();
    }

    bool ShouldRoomCardBeShown(ShopModeRooms shopMode, RoomType roomType)
    {
        // We show/hide cards depending on the current shop mode (i.e. rooms tab) and the current room level
        switch (shopMode)
        {
            case ShopModeRooms.Diagnostic:
                // Reception is listed under the diagnostic tab alongside the diagnosis rooms.
                return (RoomDefinition.IsRoomDiagnosisRoom(roomType)|| roomType == RoomType.Reception);

            case ShopModeRooms.Treatment:
                return (RoomDefinition.IsRoomTreatmentRoom(roomType));

            case ShopModeRooms.Utility:
                return (RoomDefinition.IsRoomUtilityRoom(roomType));
        }
        // Reached for any mode without a case, which gives an empty list.
        return false;
    }

    public override void RefreshCellViewData(EnhancedScrollerCellView cellView, int dataIndex, int cellIndex)
    {
        // This function is the 'main' function of the scrollview. Here we basically populate each
        // individual card with its data. The data index and cell index will change when the scrollview reloads or clamps

        ShopCardRoom cell = cellView as ShopCardRoom;

        ShopCardRoomData data = visibleRooms[dataIndex];

        cell.Init(data.RoomType);
    }

    public override int GetNumberOfCells(EnhancedScroller scroller)
    {
        // Counts the filtered rooms for the current tab, not all entries in Data.
        return visibleRooms.Count;
    }
}
