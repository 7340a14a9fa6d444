/*
 * Lists the warehouse items that can go into one equipment slot and reports which item the player
 * picks. Refresh or RefreshData rebuilds Data from the slot, sorts it, and reloads the scroller at
 * its current scroll position. While the component is enabled, a warehouse change event triggers
 * the same rebuild. The slot, the click callback and the selected row index are shared state that
 * every rebuild and cell refresh reads, so Refresh must set the slot before rows are drawn.
 */
using System;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;


public class EquipmentListController : EnhancedListController
{
    /// <summary>
    /// Slot whose equippable items are listed; while it is null the list is empty and sorting is
    /// skipped.
    /// </summary>
    protected IEquipmentSlot slot;
    private Action<WarehouseItemType> onListItemClick;
    /// <summary>
    /// Data index of the highlighted row, set by a click or by SelectListItem and compared against
    /// each cell as it is drawn.
    /// </summary>
    private int selectedDataIndex;

    public EquipmentListController()
    {

    }

    private void OnEnable()
    {
        // Removing before adding keeps a single subscription even if OnEnable runs more than once
        // without OnDisable in between.
        Warehouse.PlayerWarehouse.onWarehouseChange -= RefreshData;
        Warehouse.PlayerWarehouse.onWarehouseChange += RefreshData;
    }

    private void OnDisable()
    {
        Warehouse.PlayerWarehouse.onWarehouseChange -= RefreshData;
    }

    public void Refresh(IEquipmentSlot slot, Action<WarehouseItemType> onClick = null, Person target = null)
    {
        this.slot = slot;
        this.onListItemClick = onClick;

        ReloadData();

        // Passing the current normalized position keeps the view where it was instead of jumping
        // back to the top.
        this.ScrollView.ReloadData(this.ScrollView.NormalizedScrollPosition);
    }

    public void RefreshData()
    {
        ReloadData();

        this.ScrollView.ReloadData(this.ScrollView.NormalizedScrollPosition);
    }

    /// <summary>
    /// Clears Data and refills it with one WarehouseUIItemData per shown item, then sorts. A null
    /// item set from a missing slot leaves the list empty.
    /// </summary>
    protected virtual void ReloadData()
    {
        HashSet<WarehouseItemType> items = GetShownItems();
        Data.Clear();
        if (items != null)
        {
            foreach (var item in items)
            {
                Data.Add(new WarehouseUIItemData(item));
            }
        }
        SortData();
    }

    #region Sorting data
    /// <summary>
    /// Global booster slots sort by the item type's numeric enum value. All other slots sort by
    /// production level, lowest first. List.Sort is not stable, so items with equal production
    /// levels may come out in any order.
    /// </summary>
    private void SortData()
    {
        if (slot == null || Data == null)
        {
            return;
        }

        if (slot.GetSlotType() != EquipmentSlotType.GlobalBooster)
        {
            Data.Sort((i1, i2) =>
                {
                    WarehouseUIItemData data1 = (WarehouseUIItemData)i1;
                    WarehouseUIItemData data2 = (WarehouseUIItemData)i2;
                    return WarehouseItemDefinition.GetItemProductionLevel(data1.ItemType).CompareTo(WarehouseItemDefinition.GetItemProductionLevel(data2.ItemType));
                });
        }
        else
        {
            Data.Sort((i1, i2) =>
                {
                    WarehouseUIItemData data1 = (WarehouseUIItemData)i1;
                    WarehouseUIItemData data2 = (WarehouseUIItemData)i2;
                    WarehouseItemType minItem1 = data1.ItemType;
                    WarehouseItemType minItem2 = data2.ItemType;
                    int item1 = (int) (minItem1);
                    int item2 = (int) minItem2;
                    return (item1).CompareTo(item2);
                });
        }
    }
    #endregion

    /// <summary>
    /// Booster slots build their choice from every item type the slot accepts. Other slots are
    /// limited to what the warehouse reports as equippable for that slot.
    /// </summary>
    private HashSet<WarehouseItemType> GetShownItems()
    {
        if (slot == null)
        {
            return null;
        }

        //Check special cases first
        if (slot.GetSlotType() == EquipmentSlotType.GlobalBooster ||
            slot.GetSlotType() == EquipmentSlotType.StaffBooster ||
            slot.GetSlotType() == EquipmentSlotType.PatientBooster)
        {
            return GetAllItemsSelection();
        }

        return GetWarehouseLimitedSelection();
    }

    private HashSet<WarehouseItemType> GetWarehouseLimitedSelection()
    {
        return Warehouse.PlayerWarehouse.GetSlotEquippableItems(this.slot);
    }

    private HashSet<WarehouseItemType> GetAllItemsSelection()
    {
        // Walks every WarehouseItemType value and keeps those the slot's CanEquip accepts; a
        // HashSet drops any repeated enum values.
        var allItems = EnumUtil.GetValues<WarehouseItemType>();
        var allItemsShown = new HashSet<WarehouseItemType>();

        foreach (var item in allItems)
        {
            if (slot.CanEquip(item))
            {
                allItemsShown.Add(item);
            }
        }
        return allItemsShown;
    }

    /// <summary>
    /// Returns the patient or staff member behind a patient or staff booster slot, so rows can
    /// preview effects on that person. Any other slot type, or a slot of a different class, gives
    /// null.
    /// </summary>
    private Person GetSlotTargetPerson()
    {
        switch (slot.GetSlotType())
        {
            case EquipmentSlotType.PatientBooster:
            {
                var patientSlot = slot as PatientBoosterSlot;
                if (patientSlot != null)
                {
                    return patientSlot.GetPatient();
                }
            }
                break;
            case EquipmentSlotType.StaffBooster:
            {
                var staffSlot = slot as StaffBoosterSlot;
                if (staffSlot != null)
                {
                    return staffSlot.GetStaff();
                }
            }
                break;
        }


        return null;
    }

    private void OnListItemClick(WarehouseUIItem listItem)
    {
        if (listItem == null)
        {
            return;
        }

        // Records the clicked row's data index so the highlight follows it when cells are redrawn.
        selectedDataIndex = listItem.dataIndex;

        if (onListItemClick != null)
        {
            onListItemClick(listItem.ItemType);
        }
    }

    /// <summary>
    /// Rebuilds the data, then clamps an out-of-range index to 0. For example, index 5 with three
    /// items selects row 0. The callback fires only when a callback is set and the list has items.
    /// </summary>
    public void SelectListItem(int index)
    {
        ReloadData();

        if (index < 0 || index >= Data.Count)
        {
            index = 0;
        }

        selectedDataIndex = index;

        if (onListItemClick != null && Data.Count > 0)
        {
            WarehouseUIItemData selectedData = Data[selectedDataIndex] as WarehouseUIItemData;
            onListItemClick(selectedData.ItemType);
        }
    }

    public override void RefreshCellViewData(EnhancedScrollerCellView cellView, int dataIndex, int cellIndex)
    {
        var itemView = cellView as EquipmentUIItem;
        var itemData = Data[dataIndex] as WarehouseUIItemData;

        itemView.Init(itemData.ItemType);

        // Cells are recycled, so a cell that isn't the selected row must have its highlight turned
        // off explicitly, or it could keep the look of a previous row.
        bool selected = dataIndex == selectedDataIndex;

        if (selected)
        {
            // The selected row is published through a static on EquipmentUIItem rather than by a
            // flag on the cell.
            EquipmentUIItem.SelectedItem = itemView;
        }
        else
        {
            itemView.RefreshSelected(false);
        }

        itemView.AddOnClickAction((clickedItem) => { OnListItemClick(itemView); });

        itemView.RefreshPersonEffects(GetSlotTargetPerson());
    }
}
