/*
 * The medical store window of the warehouse. Production tab: the warehouse's production slots and
 * the items it makes; a click on an item orders it in a free slot, and a new slot can be unlocked
 * for diamonds. Daily store tab: today's offers of WarehouseDailyStore with how many are left, the
 * time until the next offers, and a buy button for the offer picked. The pharma factory opens the
 * crafting window on the instant boosters production.
 */
using System.Collections.Generic;
using DoozyUI;
using UnityEngine;
using TMPro;

/// <summary>
/// Tiles for slots and offers are reused and grown on demand, and the surplus is hidden. The list
/// of producible tiles is built once and only refreshed afterwards.
/// </summary>
public class WarehouseShopUIController : MonoBehaviour
{
    public UIElement ContentsPanel;
    public UIElement ProductionPanel;
    public UIElement DailyStorePanel;

    public CraftingUIController CraftingUIController;
    public GameObject WarehouseShopWorldButton;

    // production
    public GameObject ProductionSlotsList;
    public WarehouseProductionSlotUIItem ProductionSlotPrefab;
    public GameObject ProducableItemsList;
    public WarehouseUIItemProducableItem ProducableItemPrefab;
    public GameObject UnlockSlotButton;
    public TextMeshProUGUI UnlockSlotPriceText;

    // daily store
    public GameObject DailyStoreItemsList;
    public WarehouseUIItemWithCount DailyStoreItemPrefab;
    public WarehouseUIItemInfoCard DailyStoreSelectedItemCard;
    public TextMeshProUGUI DailyStorePriceText;
    public LoaderBar DailyStoreTimerBar;
    public BlueprintRewardVideoActionButton BlueprintRVButton;

    private List<WarehouseProductionSlotUIItem> productionSlotItems;
    private List<WarehouseUIItemProducableItem> producableItems;
    private List<WarehouseUIItemWithCount> dailyStoreItems;
    /// <summary>
    /// NONE means no offer is selected. RefreshDailyStore resets the selection when the offer
    /// disappears and then picks the first offer shown.
    /// </summary>
    private WarehouseItemType selectedOffer = WarehouseItemType.NONE;

    /// <summary>
    /// Read from the player's warehouse on each access, so it follows whatever that warehouse
    /// currently holds.
    /// </summary>
    private WarehouseProductionComponent Production
    {
        get { return Warehouse.PlayerWarehouse.Production; }
    }

    void OnEnable()
    {
        // Subscribed only while enabled, so a store refresh that happens while the window is
        // disabled is not applied until something calls RefreshDailyStore again.
        WarehouseDailyStore.Instance.OnDailyStoreRefresh += RefreshDailyStore;
    }

    void OnDisable()
    {
        // Removes the same method group added in OnEnable; delegates with the same target and
        // method compare equal.
        WarehouseDailyStore.Instance.OnDailyStoreRefresh -= RefreshDailyStore;
    }

    void FixedUpdate()
    {
        // Runs every physics step while the component is enabled, whichever tab is showing.
        RefreshDailyStoreTimer();
    }

    #region Show/Hide

    public void ToggleVisibility(bool show)
    {
        // Showing opens only the container; the caller then picks a tab with ShowProduction,
        // ShowDailyStore or ShowPharmaFactory.
        UIUtil.ShowHideUiElement(ContentsPanel, show, false);
        if (!show)
        {
            UIUtil.ShowHideUiElement(ProductionPanel, false, false);
            UIUtil.ShowHideUiElement(DailyStorePanel, false, false);
            CraftingUIController.ToggleVisibility(false);
        }
    }

    public void ShowProduction()
    {
        CraftingUIController.ToggleVisibility(false);
        UIUtil.ShowHideUiElement(DailyStorePanel, false, false);
        UIUtil.ShowHideUiElement(ProductionPanel, true, false);
        RefreshProduction();
    }

    public void ShowDailyStore()
    {
        CraftingUIController.ToggleVisibility(false);
        UIUtil.ShowHideUiElement(ProductionPanel, false, false);
        UIUtil.ShowHideUiElement(DailyStorePanel, true, false);
        RefreshDailyStore();
    }

    public void ShowPharmaFactory()
    {
        UIUtil.ShowHideUiElement(ProductionPanel, false, false);
        UIUtil.ShowHideUiElement(DailyStorePanel, false, false);
        CraftingUIController.OpenCraftingInstantBoostersClicked();
    }

    #endregion

    public void Refresh()
    {
        RefreshProduction();
        RefreshDailyStore();
    }

    #region Production

    private void RefreshProduction()
    {
        if (productionSlotItems == null)
        {
            // The first call builds the tile lists. Items added to ProducableItems later would get
            // no tile, because this block never runs again.
            productionSlotItems = new List<WarehouseProductionSlotUIItem>(ProductionSlotsList.GetComponentsInChildren<WarehouseProductionSlotUIItem>(true));
            producableItems = new List<WarehouseUIItemProducableItem>();
            foreach (WarehouseItemType itemType in WarehouseItemDefinition.ProducableItems)
            {
                WarehouseUIItemProducableItem item = Instantiate(ProducableItemPrefab, ProducableItemsList.transform, false);
                item.AddOnClickAction(ProducableItemClicked);
                producableItems.Add(item);
                item.Init(itemType);
            }
        }

        List<WarehouseProductionSlot> slots = Production.ProductionSlots;
        int i = 0;
        for (; i < slots.Count; i++)
        {
            if (i >= productionSlotItems.Count)
            {
                // A new slot tile is appended as the last child of the list, after the existing
                // tiles.
                productionSlotItems.Add(Instantiate(ProductionSlotPrefab, ProductionSlotsList.transform, false));
            }
            productionSlotItems[i].Init(slots[i]);
            productionSlotItems[i].RefreshSlotUI();
            productionSlotItems[i].gameObject.SetActive(true);
        }
        // Slot tiles beyond the warehouse's slot count are hidden, not destroyed, so they can be
        // reused.
        for (; i < productionSlotItems.Count; i++)
        {
            productionSlotItems[i].gameObject.SetActive(false);
        }

        for (i = 0; i < producableItems.Count; i++)
        {
            producableItems[i].Refresh();
        }
        RefreshUnlockSlotButton();
    }

    private void RefreshUnlockSlotButton()
    {
        if (UnlockSlotButton == null)
        {
            return;
        }
        bool canUnlock = Production.CanUnlockNewProductionSlot();
        UnlockSlotButton.SetActive(canUnlock);
        if (canUnlock && UnlockSlotPriceText != null)
        {
            UnlockSlotPriceText.text = UIUtil.GetMoneyBasedColoredText(Production.GetProductionSlotUnlockPrice(), Currency.Premium);
            // Moves the unlock button after every slot tile, including slot tiles just
            // instantiated, so it stays at the end of the list.
            UnlockSlotButton.transform.SetAsLastSibling();
        }
    }

    private void ProducableItemClicked(WarehouseUIItem item)
    {
        // On failure, the reasons are checked in order: no free slot, then not enough regular
        // money. If neither applies, nothing is shown.
        if (Production.TryToProduce(item.ItemType))
        {
            AudioManager.Instance.PlaySoundFX(AudioManager.SoundFXType.SimpleBlip);
            RefreshProduction();
        }
        else if (!Production.IsFreeProductionSlotAvailable())
        {
            UIController.Instance.ShowInfoMessage(LocalizationManager.GetText("INFOMESSAGES_PRODUCTION_SLOTS_FULL_TEXT"));
        }
        else if (!PlayerProfile.CurrentPlayer.CanPay((long)WarehouseItemDefinition.GetItemPrice(item.ItemType), Currency.Regular))
        {
            GenericAdvisorDialog.Instance.ShowMissingCurrencyDialog(Currency.Regular);
        }
    }

    public void UnlockProductionSlotClicked()
    {
        if (Production.TryUnlockNewProductionSlot())
        {
            AudioManager.Instance.PlaySoundFX(AudioManager.SoundFXType.SimpleBlip);
            RefreshProduction();
        }
    }

    #endregion

    #region Daily store

    public void RefreshDailyStore()
    {
        if (dailyStoreItems == null)
        {
            // Taken once from the children that already exist, including inactive ones; more are
            // instantiated below when the offers outnumber them.
            dailyStoreItems = new List<WarehouseUIItemWithCount>(DailyStoreItemsList.GetComponentsInChildren<WarehouseUIItemWithCount>(true));
        }

        WarehouseDailyStore store = WarehouseDailyStore.Instance;
        if (!store.StoreItems.ContainsKey(selectedOffer))
        {
            selectedOffer = WarehouseItemType.NONE;
        }

        int i = 0;
        foreach (KeyValuePair<WarehouseItemType, int> offer in store.StoreItems)
        {
            if (i >= dailyStoreItems.Count)
            {
                dailyStoreItems.Add(Instantiate(DailyStoreItemPrefab, DailyStoreItemsList.transform, false));
            }
            WarehouseUIItemWithCount item = dailyStoreItems[i];
            // Called on every refresh, but a tile holds only one action, so this replaces it
            // rather than adding a new one.
            item.AddOnClickAction(DailyStoreItemClicked);
            item.Init(offer.Key);
            item.RefreshItemCount(offer.Value);
            item.gameObject.SetActive(true);
            // When nothing is selected, the first offer in the store's enumeration order becomes
            // the selection.
            if (selectedOffer == WarehouseItemType.NONE)
            {
                selectedOffer = offer.Key;
            }
            i++;
        }
        for (; i < dailyStoreItems.Count; i++)
        {
            dailyStoreItems[i].gameObject.SetActive(false);
        }

        RefreshSelectedOffer();
        RefreshDailyStoreTimer();
        if (BlueprintRVButton != null)
        {
            BlueprintRVButton.Refresh();
        }
    }

    private void RefreshSelectedOffer()
    {
        bool hasOffer = selectedOffer != WarehouseItemType.NONE;
        if (DailyStoreSelectedItemCard != null)
        {
            DailyStoreSelectedItemCard.gameObject.SetActive(hasOffer);
            if (hasOffer)
            {
                DailyStoreSelectedItemCard.Init(selectedOffer);
            }
        }
        if (DailyStorePriceText != null)
        {
            // With no offer selected, the price text is cleared instead of showing a price.
            DailyStorePriceText.text = hasOffer ? UIUtil.GetMoneyBasedColoredText(WarehouseDailyStore.Instance.GetItemPrice(selectedOffer), Currency.Regular) : string.Empty;
        }
    }

    private void RefreshDailyStoreTimer()
    {
        TimeObject timer = WarehouseDailyStore.Instance.RefreshTimer;
        if (timer == null || DailyStoreTimerBar == null)
        {
            return;
        }
        DailyStoreTimerBar.ChangeText(StringUtil.GetTimeString(timer.TimeRemaining, true));
        // The fill is the share of time remaining: 6 hours left of 24 gives 0.25. A zero duration
        // gives 0, so the division is never by zero.
        DailyStoreTimerBar.ChangeBarFill(timer.Duration > 0f ? timer.TimeRemaining / timer.Duration : 0f);
    }

    private void DailyStoreItemClicked(WarehouseUIItem item)
    {
        selectedOffer = item.ItemType;
        RefreshSelectedOffer();
    }

    public void DailyStoreBuyButtonClicked()
    {
        WarehouseDailyStore store = WarehouseDailyStore.Instance;
        if (selectedOffer == WarehouseItemType.NONE)
        {
            return;
        }

        // The price is read before the purchase, and on success it is passed negated to
        // PlayerReceivedMoney.
        int price = store.GetItemPrice(selectedOffer);
        if (store.TryToPurchase(selectedOffer))
        {
            UIController.Instance.PlayerReceivedMoney(-price);
            AudioManager.Instance.PlayRandomWhItemAddSound();
            RefreshDailyStore();
        }
        else if (store.GetItemCount(selectedOffer) <= 0)
        {
            UIController.Instance.ShowInfoMessage(LocalizationManager.GetText("INFOMESSAGES_STORE_SOLD_OUT_TEXT"));
        }
        else if (!store.CanPurchase(selectedOffer))
        {
            UIController.Instance.ShowInfoMessage(LocalizationManager.GetText("ITEMS_PURCHASE_WAREHOUSEFULL_TEXT"));
        }
        else if (!store.CanPay(selectedOffer))
        {
            GenericAdvisorDialog.Instance.ShowMissingCurrencyDialog(Currency.Regular);
        }
    }

    #endregion
}
