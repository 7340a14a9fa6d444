/*
 * Runs the daily blueprint offer panel from the BlueprintStore singleton. Refresh sets the advisor
 * line and the timer bar, and fills the price slots and the offered blueprint only when nothing
 * was bought today. The panel listens to the store's refresh event while enabled, and FixedUpdate
 * keeps the countdown moving. A finished store timer makes RefreshTimer run a full Refresh, and
 * the isRefreshing flag keeps that from recursing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DoozyUI;
using TMPro;

public class BlueprintStoreUIPanel : UISingleton<BlueprintStoreUIPanel> {

    public UIElement MainOfferPanel;
    public WarehouseUIItemWithCount OfferedItem;
    public List<WarehouseUIItemWithCount> RequiredItems;
    public LoaderBar RefreshTimerBar;
    public TextMeshProUGUI AdvisorText;

    public UIElement BlackMask;
    public UIElement ContentWindow;

    /// <summary>
    /// True only while Refresh is calling RefreshTimer, so a finished timer seen inside Refresh
    /// does not call Refresh again.
    /// </summary>
    private bool isRefreshing;

    void OnEnable() {
        BlueprintStore.Instance.OnBlueprintStoreRefresh += Refresh;
    }

    void OnDisable() {
        BlueprintStore.Instance.OnBlueprintStoreRefresh -= Refresh;
    }

    public void Refresh() {
        // After a purchase today the offer panel is hidden and the slots are left as they were;
        // only the advisor text and the timer update.
        bool showOffer = !BlueprintStore.Instance.HasPurchasedToday;
        UIUtil.ShowHideUiElement(MainOfferPanel, showOffer);

        RefreshAdvisorText();
        isRefreshing = true;
        RefreshTimer();
        isRefreshing = false;

        if (showOffer) {
            RefreshRequiredItems();
            RefreshOfferedItem();
        }
    }

    /// <summary>
    /// Runs every physics step, so a finished timer is noticed even without a store event.
    /// </summary>
    void FixedUpdate() {
        RefreshTimer();
    }

    private void RefreshOfferedItem() {
        if (OfferedItem != null) {
            OfferedItem.Init(WarehouseItemType.Misc_Blueprint);
            OfferedItem.RefreshItemCount(1);
        }
    }

    private void RefreshRequiredItems() {
        int requiredItemIndex = 0;
        // Prices fill the slots in the dictionary's enumeration order, and prices beyond the slot
        // count are dropped. With two prices and three slots, slots 0 and 1 show the item, its
        // stock and the amount needed, and the loop below hides slot 2.
        foreach (KeyValuePair<WarehouseItemType, int> kvp in BlueprintStore.Instance.ItemPrice) {
            if (requiredItemIndex >= RequiredItems.Count) {
                break;
            }

            RequiredItems[requiredItemIndex].Init(kvp.Key);

            int current = Warehouse.PlayerWarehouse.GetItemStocks(kvp.Key);
            RequiredItems[requiredItemIndex].RefreshItemCount(current, kvp.Value);

            RequiredItems[requiredItemIndex].gameObject.SetActive(true);

            requiredItemIndex++;
        }

        for (; requiredItemIndex < RequiredItems.Count; requiredItemIndex++ ) {
            RequiredItems[requiredItemIndex].gameObject.SetActive(false);
        }
    }

    private void RefreshTimer() {
        if (BlueprintStore.Instance.RefreshTimer == null) return;

        string refreshTxt = StringUtil.GetTimeString(BlueprintStore.Instance.RefreshTimer.TimeRemaining, true);
        // This is the fraction of the period still left: 30 remaining of 120 gives a fill of 0.25,
        // so the bar drains toward zero.
        float fill = (BlueprintStore.Instance.RefreshTimer.TimeRemaining / BlueprintStore.Instance.RefreshTimer.Duration);

        if (RefreshTimerBar != null) {
            RefreshTimerBar.ChangeText(refreshTxt);
            RefreshTimerBar.ChangeBarFill(fill);
        }

        // Outside Refresh this reruns the whole panel, and it repeats every FixedUpdate for as
        // long as the store reports the timer as finished.
        if (BlueprintStore.Instance.RefreshTimer.HasFinished == true && !isRefreshing) {
            Refresh();
        }

    }

    private void RefreshAdvisorText() {
        string textKey = string.Empty;
        if (BlueprintStore.Instance.HasPurchasedToday) {
            textKey = "TRADE_OFFER_UI_NO_OFFER_TEXT";
        }
        else {
            textKey = "TRADE_OFFER_UI_OFFER_TEXT";
        }

        if (AdvisorText != null) {
            AdvisorText.text = LocalizationManager.GetText(textKey);
        }
    }

    public void OnPurchaseButtonClick() {
        bool purchaseResult = BlueprintStore.Instance.TryToPurchase();
        if (purchaseResult) {
            Refresh();
            AudioManager.Instance.PlaySoundFX(AudioManager.SoundFXType.SimpleBlip, -1f, default(Vector3));
        }
        else {
            string info = string.Empty;
            // Reasons are checked in order: not enough items first, then not enough storage. If
            // neither applies, an empty message is shown.
            if (!BlueprintStore.Instance.CanPay()) {
                info = LocalizationManager.GetText("INFOMESSAGES_STORE_NOTENOUGHITEMS_TEXT");
            }
            else if (!BlueprintStore.Instance.CanPurchase()) {
                info = LocalizationManager.GetText("INFOMESSAGES_CRAFTING_INSUFFICIENT_STORAGE_TEXT");
            }

            UIController.Instance.ShowInfoMessage(info);
        }
    }

    public void OnShow() { }

    public void OnHide() { }
    
    public void ToggleVisibility(bool show) {
        var element = this.GetComponent<UIElement>();
        UIUtil.ShowHideUiElement(element, show);
        UIUtil.ShowHideUiElement(ContentWindow, show);
        UIUtil.ShowHideUiElement(BlackMask, show);
    }
}
