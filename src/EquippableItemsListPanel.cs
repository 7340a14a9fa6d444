/*
 * The list of items that fit an equipment slot (staff gear, boosters, global boosters), opened for
 * the slot the player clicked. Picking an item in the list shows it on the card; the equip button
 * puts it in the slot (gear leaves the warehouse), or hands it to the action set with SetEquipAction
 * (e.g. starting a global booster). An item the player does not own cannot be used.
 */
using System;
using DoozyUI;
using UnityEngine;

public class EquippableItemsListPanel : MonoBehaviour
{
    public EquipmentListController EquipmentList;
    public WarehouseUIItemInfoCard SelectedItemCard;

    private EquipmentSlotUIItem slotItem;
    private WarehouseItemType selectedItem = WarehouseItemType.NONE;
    private Action<WarehouseItemType> equipAction;

    public void SetEquipAction(Action<WarehouseItemType> action)
    {
        equipAction = action;
    }

    public void Refresh(EquipmentSlotUIItem slotUIItem)
    {
        slotItem = slotUIItem;
        selectedItem = WarehouseItemType.NONE;
        if (slotItem == null || slotItem.Slot == null)
        {
            ToggleVisibility(false);
            return;
        }
        ToggleVisibility(true);

        EquipmentList.Refresh(slotItem.Slot, ItemSelected);
        if (EquipmentList.GetDataCount() > 0)
        {
            EquipmentList.SelectListItem(0);
        }
    }

    private void ItemSelected(WarehouseItemType itemType)
    {
        selectedItem = itemType;
        if (SelectedItemCard != null)
        {
            SelectedItemCard.Init(itemType);
        }
    }

    public void EquipButtonClicked()
    {
        if (slotItem == null || selectedItem == WarehouseItemType.NONE)
        {
            return;
        }
        if (Warehouse.PlayerWarehouse.GetItemStocks(selectedItem) <= 0)
        {
            UIController.Instance.ShowInfoMessage(LocalizationManager.GetText("INFOMESSAGES_STORE_NOTENOUGHITEMS_TEXT"));
            return;
        }

        if (equipAction != null)
        {
            equipAction(selectedItem);
        }
        else
        {
            slotItem.EquipItem(selectedItem);
            // gear put in its slot leaves the warehouse (a booster's slot uses the booster up itself)
            if (slotItem.Slot is EquipmentSlot && slotItem.GetCurrentEquipment() == selectedItem)
            {
                Warehouse.PlayerWarehouse.RemoveItem(selectedItem, 1);
            }
        }
        EquipmentList.RefreshData();
        if (SelectedItemCard != null)
        {
            SelectedItemCard.Init(selectedItem);
        }
    }

    public void ToggleVisibility(bool show)
    {
        UIUtil.ShowHideUiElement(GetComponent<UIElement>(), show, false);
    }
}
