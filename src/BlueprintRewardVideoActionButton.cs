/*
 * Grants a fixed blueprint reward after a rewarded video and shows it on the button. The base
 * button asks for the label through GetButtonLabelText and calls OnVideoComplete when the video
 * ends. OnVideoComplete adds the item, tells the player, refreshes the daily store and logs the
 * event. Refresh shows or hides the button from a setting and fills two optional texts.
 */
using TMPro;
using UnityEngine;

public class BlueprintRewardVideoActionButton : RewardVideoActionButton
{
    [SerializeField]
    private TextMeshProUGUI StoredBlueprintsText;

    [SerializeField]
    private TextMeshProUGUI BlueprintsNameText;

    /// <summary>
    /// The label, the grant, the analytics amount and the name suffix all read this value, so they
    /// stay in step.
    /// </summary>
    public int GetBlueprintRewardAmount()
    {
        return 1;
    }

    protected override string GetButtonLabelText()
    {
        // The item name is joined after the {0} placeholder, so with an amount of 1 the label
        // reads "+1 " followed by the item name.
        string initialText = "+{0} " + WarehouseItemDefinition.GetItemName(WarehouseItemType.Misc_Blueprint);
        string text = string.Format(initialText, GetBlueprintRewardAmount());
        return text;
    }

    protected override void OnVideoComplete()
    {                       
        Warehouse.PlayerWarehouse.AddItem(WarehouseItemType.Misc_Blueprint, GetBlueprintRewardAmount());

        string blueprintMessage = LocalizationManager.GetText("RV_BLUEPRINT_RECEIVED_TEXT");
        UIController.Instance.ShowInfoMessage(blueprintMessage);

        UIController.Instance.WarehouseShopController.RefreshDailyStore();

        AnalyticsManager.SendAlleTroRVEvent(
            "DailyOffer",
            "BlueprintReward",
            WarehouseItemType.Misc_Blueprint.ToString(),
            GetBlueprintRewardAmount().ToString());
    }

    public void Refresh()
    {
        // Hiding the button does not stop the texts below from being filled.
        gameObject.SetActive(HossimSettings.BlueprintRVEnabled);

        if (StoredBlueprintsText != null)
        {
            int blueprintsCount = Warehouse.PlayerWarehouse.GetItemStocks(WarehouseItemType.Misc_Blueprint);
            string storedBlueprintsBase = LocalizationManager.GetText("ITEMS_YOUOWN_TEXT");
            // The localized text is a format string whose {0} gets the current stock count.
            string storedBlueprints = string.Format(storedBlueprintsBase, blueprintsCount.ToString());

            StoredBlueprintsText.text = storedBlueprints;

        }

        if (BlueprintsNameText != null)
        {
            string itemName = WarehouseItemDefinition.GetItemName(WarehouseItemType.Misc_Blueprint);
            // With an amount of 1 the name text becomes the item name followed by " x1".
            string suffix = " x" + GetBlueprintRewardAmount();
            itemName += suffix;
            BlueprintsNameText.text = itemName;
        }
    }
}
