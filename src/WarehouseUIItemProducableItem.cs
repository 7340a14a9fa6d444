/*
 * Shows a producible warehouse item tile that switches between a locked and an unlocked panel,
 * depending on whether the current player's level has reached the item's production level. Refresh
 * runs the base refresh first, then the lock display. It fills in price, stock and production time
 * only when the item is unlocked, so a locked tile keeps whatever text it had before. CanClick
 * repeats the same level comparison, so locked tiles ignore clicks.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class WarehouseUIItemProducableItem : WarehouseUIItem
{
	public TextMeshProUGUI ProductionTimeText;
	public TextMeshProUGUI PriceText;
    public TextMeshProUGUI StoredText;

    public GameObject StoredTextPanel;

    // Info for when an item isn't unlocked
    public GameObject LockedPanel;
    public TextMeshProUGUI LockedText;
    // Info for when an item is unlocked
    public GameObject UnlockedPanel;

    public override void Refresh() {
		base.Refresh();
        int itemUnlockLevel = WarehouseItemDefinition.GetItemProductionLevel(ItemType);
        // Locked while the player's level is strictly below the unlock level: level 4 against an
        // unlock level of 5 is locked, and level 5 is unlocked.
        bool isItemLocked = PlayerProfile.CurrentPlayer.Level < itemUnlockLevel;
        UpdateLockedDisplay(isItemLocked, itemUnlockLevel);

        if (!isItemLocked) {
            RefreshItemPrice();
            RefreshStoredText();
            RefreshProductionTime();
        }
    }

    private void RefreshItemPrice() {
        // The cast to int drops any fractional part of the price before UIUtil formats it for
        // regular currency.
        int price = (int)WarehouseItemDefinition.GetItemPrice(ItemType);
        string priceString = UIUtil.GetMoneyBasedColoredText(price, Currency.Regular);
		if (PriceText != null) {
			PriceText.text = priceString;
		}
    }


    private void RefreshStoredText() {
        // Stock is written only when both the label and the player's warehouse exist; otherwise
        // the label is left untouched and is not activated here.
        if (StoredText != null && Warehouse.PlayerWarehouse != null) {
            var amountStored = Warehouse.PlayerWarehouse.GetItemStocks(ItemType);
            StoredText.text = amountStored.ToString();
            StoredText.gameObject.SetActive(true);
        }
    }

    private void RefreshProductionTime() {
        float productionTime = WarehouseItemDefinition.GetItemProductionTime(ItemType);
        string productionTimeString = StringUtil.GetTimeString(productionTime, false);
        if (ProductionTimeText != null) {
            ProductionTimeText.text = productionTimeString;
        }
    }

    /// <summary>
    /// Updates the display to indicate the unlock state for this item to the player
    /// </summary>
    private void UpdateLockedDisplay(bool isLocked, int unlockLevel) {
        // Locked Panel
        if (LockedPanel != null) {
            LockedPanel.gameObject.SetActive(isLocked);
        }

        // Locked Text indicates for the player what needs to be done to unlock that item
        if (isLocked && LockedText != null) {
            // The localized template receives the display form of the unlock level from
            // PlayerProfile, not the raw level number.
            var text = string.Format(LocalizationManager.GetText("GENERIC_ALERT_LOCKED_REACHLEVEL"), PlayerProfile.GetUserDisplayLevel(unlockLevel));
            LockedText.text = text;
        }

        if (UnlockedPanel != null) {
            UnlockedPanel.gameObject.SetActive(!isLocked);
        }
}

    // Locked items cannot be clicked
    protected override bool CanClick() {
        // The level is read again at click time, so a player who has levelled up since the last
        // Refresh can already click.
        int itemUnlockLevel = WarehouseItemDefinition.GetItemProductionLevel(ItemType);
        bool isItemLocked = PlayerProfile.CurrentPlayer.Level < itemUnlockLevel;

        return !isItemLocked;
    }

}
