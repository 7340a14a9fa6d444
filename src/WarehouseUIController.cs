/*
 * Drives the warehouse window. It keeps one UI item per storage slot and a growable list of UI
 * items for overflow slots, mirrors Warehouse.PlayerWarehouse into them, and tracks the selected
 * slot for the info card and delete button. Showing the window sorts storage and picks Warehouse
 * or Overflow mode from the warehouse's overflow check. In Overflow mode, clicking a stored item
 * moves its slot into overflow and clicking an overflow item moves it back. Init builds the item
 * lists, so it has to run before any refresh.
 */
using System;
using System.Collections.Generic;
using DoozyUI;
using TMPro;
using UnityEngine;

/// <summary>
/// Controller that handles the UI for the Warehouse Window
/// </summary>
public class WarehouseUIController : UISingleton<WarehouseUIController>
{
    #region Class Private vars

    /// <summary>
    /// Overflow mode is set only in OnShow. Every other path that changes the mode sets it back to
    /// Warehouse.
    /// </summary>
    private DisplayMode currentDisplayMode = DisplayMode.Warehouse;

    #endregion

    #region Engine Structures

    public GameObject ItemsListParent;

    /// <summary>
    /// Index i shows Warehouse.PlayerWarehouse.StorageSlots[i]. UI items past the slot count are
    /// kept but hidden.
    /// </summary>
    private List<WarehouseUIItemStoredItem> storageSlotItems;

    public GameObject UnlockSlotButton;
    public TextMeshProUGUI UnlockSlotPriceText;
    public GrayoutPanel UnlockButtonGrayout;

    private WarehouseStorageSlot selectedSlot;
    public WarehouseUIItemInfoCard SelectedItemCard;
    public GameObject DeleteItemButton;

    // Overflow list and its parent stuff
    public UIElement OverflowPanel;
    public GameObject OverflowPanelSpacer;
    public GameObject OverflowListParent;
    public GameObject EmptyWarehouseText;
    
    /// <summary>
    /// Grows in RefreshOverflowList and never shrinks; surplus items are hidden. It is left unbuilt
    /// when OverflowListParent is unassigned.
    /// </summary>
    private List<WarehouseUIItemStoredItem> overflowListItems;

    /// <summary>
    /// Names of the window's UI elements, which ToggleVisibility shows and hides together.
    /// </summary>
    private static string[] warehouseDoozyElements = new[] {"warehouse_ui", "warehouse_ui_black_mask" };
    private enum DisplayMode
    {
        Warehouse,
        Overflow
    }
    #endregion

    #region Initialization

    protected override void Init()
    {
        InitStorageElements();
        InitOverflowElements();
    }

    private void InitStorageElements()
    {
        storageSlotItems = new List<WarehouseUIItemStoredItem>();
        // Items already placed under ItemsListParent come first, then one new item per
        // HossimSettings.MaxWarehouseStorageSlots. For example, 2 existing items and a maximum of
        // 20 give 22 items.
        storageSlotItems.AddRange(ItemsListParent.GetComponentsInChildren<WarehouseUIItemStoredItem>());

        Action<WarehouseUIItem> OnClickAction = WarehouseItemClicked;
        // create slots
        for (int i = HossimSettings.MaxWarehouseStorageSlots; i > 0; i--)
        {
            GameObject element = Instantiate(ResourcesManager.Instance.StoredWhItemPrefab);
            element.transform.SetParent(ItemsListParent.transform, false);

            var script = element.GetComponent<WarehouseUIItemStoredItem>();
            storageSlotItems.Add(script);
        }

        // add actions 
        for (int i = 0; i < storageSlotItems.Count; i++)
        {
            storageSlotItems[i].AddOnClickAction(OnClickAction);
        }

        if (UnlockSlotButton != null)
        {
            // Moving the unlock button to the last sibling index keeps it after the slot items
            // created above.
            UnlockSlotButton.transform.SetSiblingIndex(UnlockSlotButton.transform.parent.childCount);
        }
    }

    private void InitOverflowElements()
    {
        if (OverflowListParent == null)
        {
            return;
        }
        overflowListItems = new List<WarehouseUIItemStoredItem>();
        var existingItems = OverflowListParent.GetComponentsInChildren<WarehouseUIItemStoredItem>();
        overflowListItems.AddRange(existingItems);
        
        Action<WarehouseUIItem> OnClickAction = OverflowItemClicked;
        for (int i = 0; i < overflowListItems.Count; ++i)
        {
            overflowListItems[i].AddOnClickAction(OnClickAction);
        }
    }

    private void Refresh()
    {
        // SelectDefaultItem reads the first UI item, so the list is refreshed from the current
        // slots before it runs.
        RefreshItemsList();
        RefreshUnlockSlotButton();
        SelectDefaultItem();
        RefreshCurrentItemCard();
        
        // The delete button shows only while the card is active and the window is in Warehouse
        // mode.
        if (SelectedItemCard.isActiveAndEnabled)
        {
            DeleteItemButton.gameObject.SetActive(currentDisplayMode == DisplayMode.Warehouse);
        }
        else
        {
            DeleteItemButton.gameObject.SetActive(false);
        }

        if (EmptyWarehouseText != null)
        {
            // The empty label shows when the warehouse reports zero stored items.
            EmptyWarehouseText.SetActive(Warehouse.PlayerWarehouse.GetStoredItemsCount() <= 0);
        }
    }

    public void WarehouseTabButtonClicked()
    {
        currentDisplayMode = DisplayMode.Warehouse;
        Refresh();
    }
    
    #endregion
    
    #region Refreshers

    private void SelectStorageItem(WarehouseUIItemStoredItem uiItem)
    {
        if (uiItem == null)
        {
            return;
        }

        // The slot is kept by reference, so the card and the delete button act on the warehouse
        // slot itself rather than on the UI item.
        selectedSlot = uiItem.StorageSlot;

        if (selectedSlot == null || selectedSlot.IsEmpty)
        {
            UIUtil.ShowHideUiElement(SelectedItemCard.GetComponent<UIElement>(), false);
            DeleteItemButton.SetActive(false);
        }
        else
        {
            UIUtil.ShowHideUiElement(SelectedItemCard.GetComponent<UIElement>(), true);
            DeleteItemButton.SetActive(true);
            RefreshCurrentItemCard();
        }
    }

    private void RefreshItemsList()
    {
        List<WarehouseStorageSlot> currentSlots = Warehouse.PlayerWarehouse.StorageSlots;
        int i = 0;
        // Pairs slots with UI items up to the shorter list. For example, 5 slots and 22 items fill
        // items 0 to 4, and the second loop clears and hides items 5 to 21.
        for (; i < currentSlots.Count && i < storageSlotItems.Count; i++)
        {
            var slot = currentSlots[i];
            var item = storageSlotItems[i];

            item.RefreshFromSlot(slot);
            item.gameObject.SetActive(true);
        }

        for (; i < storageSlotItems.Count; i++)
        {
            var item = storageSlotItems[i];
            item.RefreshFromSlot(null);
            item.gameObject.SetActive(false);
        }
    }

    private void RefreshCurrentItemCard()
    {
        if (SelectedItemCard != null)
        {
            // The card is also hidden here, so a slot emptied by a deletion no longer shows a
            // card.
            if (selectedSlot == null || selectedSlot.IsEmpty)
            {
                UIUtil.ShowHideUiElement(SelectedItemCard.GetComponent<UIElement>(), false);
                DeleteItemButton.SetActive(false);
            }
            else
            {
                SelectedItemCard.Init(selectedSlot.ItemType);                
            }
        }
    }

    private void RefreshUnlockSlotButton()
    {
        if (UnlockSlotButton == null)
        {
            return;
        }
        
        // When no further slot can be unlocked, the button is hidden and no price is computed.
        if (!Warehouse.PlayerWarehouse.CanUnlockNewStorageSlot())
        {
            UnlockSlotButton.gameObject.SetActive(false);
            return;
        }
        
        if (UnlockSlotPriceText != null)
        {
            var slotPrice = Warehouse.PlayerWarehouse.GetStorageSlotUnlockPrice();
            UnlockSlotPriceText.text = slotPrice.ToString();
        }
        
        if (UnlockButtonGrayout != null)
        {
            var slotPrice = Warehouse.PlayerWarehouse.GetStorageSlotUnlockPrice();
            // The button is grayed rather than hidden when the player cannot pay the
            // premium-currency price.
            UnlockButtonGrayout.ToggleGray(!PlayerProfile.CurrentPlayer.CanPay(slotPrice, Currency.Premium));
        }
        
        UnlockSlotButton.gameObject.SetActive(true);
    }
    
    #endregion

    #region Click Listeners

    public void WarehouseItemClicked(WarehouseUIItem uiItem)
    {
        // If it's not full slot don't care
        var warehouseItem = uiItem as WarehouseUIItemStoredItem;
        // Only stored-item entries can be selected; any other WarehouseUIItem is ignored.
        if (warehouseItem == null)
        {
            return;
        }

        // Otherwise show it 
        SelectStorageItem(warehouseItem);

        // If we're in overflow mode and an item is moved from the storage list, we need to move it into the overflow list
        if (currentDisplayMode == DisplayMode.Overflow)
        {
            var storageSlot = warehouseItem.StorageSlot;
            if (storageSlot != null)
            {
                AddStorageSlotToOverflow(storageSlot);
            }
        }
    }

    /// <summary>
    /// Selects first available storage item as default
    /// </summary>
    private void SelectDefaultItem()
    {
        // Only the first UI item is checked, and only when it holds an item. Otherwise the earlier
        // selection is kept.
        if (storageSlotItems.Count > 0 && storageSlotItems[0] != null && storageSlotItems[0].ItemType != WarehouseItemType.None)
        {
            var item = storageSlotItems[0];
            SelectStorageItem(item);
            // SelectedItem is static on WarehouseUIItemStoredItem and shared by all items. OnHide
            // and deleting the last unit reset it.
            WarehouseUIItemStoredItem.SelectedItem = item;
        }
    }

    /// <summary>
    /// Delete current item
    /// </summary>
    public void DeleteItemButtonClicked()
    {
        if (selectedSlot == null || selectedSlot.IsEmpty)
        {
            return;
        }
        
        // The selection is dropped only once the slot reports IsEmpty after RemoveItem(1). Until
        // then the card stays on the same slot.
        selectedSlot.RemoveItem(1);

        if (selectedSlot.IsEmpty)
        {
            selectedSlot = null;
            WarehouseUIItemStoredItem.SelectedItem = null;
        }
        
        RefreshCurrentItemCard();
        RefreshItemsList();
        AudioManager.Instance.PlaySoundFX(AudioManager.SoundFXType.InvalidPlacement);
    }

    public void SortWarehouseButtonClicked()
    {
        // Sorting reorders the warehouse's slots, so the UI list is refreshed to match the new
        // order.
        Warehouse.PlayerWarehouse.SortStorage();
        RefreshItemsList();
    }

    public void UnlockStorageSlotButtonClicked()
    {
        var unlockSuccess = Warehouse.PlayerWarehouse.TryUnlockNewStorageSlot();
        // A failed unlock changes nothing. In Overflow mode, TryToStoreOverflow runs with the new
        // slot in place, and the overflow list is refreshed before the storage list.
        if (unlockSuccess)
        {
            if (currentDisplayMode == DisplayMode.Overflow)
            {
                Warehouse.PlayerWarehouse.TryToStoreOverflow();
                RefreshOverflowList();
            }
            RefreshItemsList();
            RefreshUnlockSlotButton();
            AudioManager.Instance.PlaySoundFX(AudioManager.SoundFXType.SimpleBlip);
        }
    }

    #endregion

    #region Overflow 

    public void RefreshOverflowList()
    {
        // Does information from Warehouse requires an overflow
        if (!Warehouse.PlayerWarehouse.ShouldShowOverflowDialog())
        {
            // When no overflow remains, the window returns to Warehouse mode and hides the panel,
            // so storage clicks stop moving slots.
            currentDisplayMode = DisplayMode.Warehouse;
            ToggleOverflowPanel(false);
            return;
        }
        
        // Update overflow list structures
        var warehouseOverflowList = Warehouse.PlayerWarehouse.OverflowSlots;

        // Create any new UIItems that are required
        if (warehouseOverflowList.Count > overflowListItems.Count)
        {
            Action<WarehouseUIItem> onClick = OverflowItemClicked;
            
            // Creates just enough items to cover the overflow slots, each wired to
            // OverflowItemClicked. For example, 3 overflow slots and 1 item create 2 new items.
            while (warehouseOverflowList.Count > overflowListItems.Count)
            {
                var element = Instantiate(ResourcesManager.Instance.OverflowWhItemPrefab);
                
                element.transform.SetParent(OverflowListParent.transform, false);
                var uiItem = element.GetComponent<WarehouseUIItemStoredItem>();
                uiItem.AddOnClickAction(onClick);
                overflowListItems.Add(uiItem);
            }
        }

        int index = 0;
        for (; index < warehouseOverflowList.Count && index < overflowListItems.Count; index++)
        {
            var warehouseSlot = warehouseOverflowList[index];
            var uiItem = overflowListItems[index];

            uiItem.RefreshFromSlot(warehouseSlot);
            uiItem.gameObject.SetActive(true);
        }

        // Surplus items are hidden but, unlike in RefreshItemsList, they are not refreshed with a
        // null slot.
        for (; index < overflowListItems.Count; index++)
        {
            var uiItem = overflowListItems[index];
            uiItem.gameObject.SetActive(false);
        }
    }

    private void OverflowItemClicked(WarehouseUIItem uiItem)
    {
        var warehouseItem = uiItem as WarehouseUIItemStoredItem;
        if (warehouseItem == null)
        {
            return;
        }

        SelectStorageItem(warehouseItem);
        // Since this is overflow item (and it was clicked) it will always break the requirement and thus must be moved
        if (warehouseItem != null && warehouseItem.StorageSlot != null)
        {
            // Removing slot from overflow will cause it to be inserted at the end 
            RemoveStorageSlotFromOverflow(warehouseItem.StorageSlot);
        }
    }

    #region Local interface

    public void AddStorageSlotToOverflow(WarehouseStorageSlot slot)
    {
        if (slot == null)
        {
            return;
        }
        // The warehouse decides whether the slot may move; the lists change only when it accepts.
        if (Warehouse.PlayerWarehouse.AddSlotToOverflow(slot))
        {
            // We will refresh after each successful addition, otherwise it's too many anyway 
            RefreshOverflowList();
            RefreshItemsList();
        }
    }

    public void RemoveStorageSlotFromOverflow(WarehouseStorageSlot slot)
    {
        if (slot == null)
        {
            return;
        }
        
        // Mirrors AddStorageSlotToOverflow: the UI changes only when the warehouse accepts the
        // removal.
        if (Warehouse.PlayerWarehouse.RemoveSlotFromOverflow(slot))
        {
            // We will refresh after each successful addition, otherwise it's too many anyway 
            RefreshOverflowList();
            RefreshItemsList();
        }
    }

    public void ClearOverflowButtonClicked()
    {
        Warehouse.PlayerWarehouse.ClearOverflow();

        // We don't have to completely refresh the overflow list, just clear it
        for (int i = 0; i < overflowListItems.Count; i++)
        {
            // After ClearOverflow these items no longer stand for any slot, so hiding them is
            // enough.
            var element = overflowListItems[i];
            element.gameObject.SetActive(false);
        }
        
        // Overflow will never be showed again until emptied for another reason
        ToggleOverflowPanel(false);

        // The mode is reset before the delete button check below, which follows the same rule as
        // Refresh.
        currentDisplayMode = DisplayMode.Warehouse;

        if (SelectedItemCard.isActiveAndEnabled)
        {
            DeleteItemButton.gameObject.SetActive(currentDisplayMode == DisplayMode.Warehouse);
        }
        else
        {
            DeleteItemButton.gameObject.SetActive(false);
        }
    }
    #endregion
    #endregion

    #region Show/Hide

    public void ToggleVisibility(bool show)
    {
        // Each named element is shown or hidden. OnShow runs only when showing; hiding does not
        // call OnHide here.
        for (int i = 0; i < warehouseDoozyElements.Length; i++)
        {
            UIUtil.ShowHideUiElement(warehouseDoozyElements[i], show);
        }
        
        if (show)
        {
            OnShow();
        }
    }

    public void OnHide()
    {
        WarehouseUIItemStoredItem.SelectedItem = null;
        selectedSlot = null;
    }

    private void OnShow()
    {
        // Storage is sorted before anything is displayed, so SelectDefaultItem picks the first
        // slot in sorted order.
        Warehouse.PlayerWarehouse.SortStorage();
        // Determine whether there's an overflow. If so show window in overflow mode
        if (Warehouse.PlayerWarehouse.ShouldShowOverflowDialog())
        {
            ToggleOverflowPanel(true);
            RefreshOverflowList();
            currentDisplayMode = DisplayMode.Overflow;
        }
        else
        {
            currentDisplayMode = DisplayMode.Warehouse;
            ToggleOverflowPanel(false);
        }
        // Refresh runs in both modes after the mode is chosen, so the delete button state follows
        // the chosen mode.
        Refresh();
    }

    private void ToggleOverflowPanel(bool show)
    {
        UIUtil.ShowHideUiElement(OverflowPanel, show);
        // The spacer is optional and, when present, follows the panel's visibility.
        if (OverflowPanelSpacer != null)
        {
            OverflowPanelSpacer.SetActive(show);
        }
    }
    #endregion
}
