/*
 * Shows a reward-video button inside a warehouse production slot. Its label is the time that one
 * watched video will cut from the item in that slot, and it applies that cut when the video
 * finishes. Start finds the slot UI among the parent objects, and each fixed step rebuilds the
 * label after the base visibility and counter updates.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using AlleTro.Analytics;

public class CraftingSlotVideoActionButton : RewardVideoActionButton
{
    private WarehouseProductionSlotUIItem productionSlotUI;

    /// <summary>
    /// Returns 0 when there is no slot UI or the slot is empty. Otherwise the value comes from the
    /// item's full production time, not from the time that is left.
    /// </summary>
    public int GetSpeedUpSeconds()
    {
        if (this.productionSlotUI == null)
        {
            return 0;
        }
        var itemInProduction = this.productionSlotUI.ItemInProduction;
        if (itemInProduction == WarehouseItemType.NONE)
        {
            return 0;
        }
        float requiredTime = WarehouseItemDefinition.GetItemProductionTime(itemInProduction);
        int seconds = WarehouseProductionSlot.GetInstantDiamondTimeValue(requiredTime, 2);
        return seconds;
    }

    public override void FixedUpdate()
    {
        if (!GameLoopController.ShouldRunUpdate())
        {
            return;
        }

        base.FixedUpdate();
        this.RefreshButtonLabel();
    }

    protected override void Start()
    {
        // base.Start refreshes the label before productionSlotUI is assigned, so the first label
        // shows a zero time until the next FixedUpdate.
        base.Start();
        this.productionSlotUI = base.transform.GetComponentInParent<WarehouseProductionSlotUIItem>();
        if (this.productionSlotUI == null)
        {
            Debug.LogError("Could not find production slot ui item for reward video button!");
        }
    }

    protected override string GetButtonLabelText()
    {
        var rvButtonLabel = StringUtil.GetTimeString(this.GetSpeedUpSeconds(), false);

        rvButtonLabel = "-" + rvButtonLabel;
        return rvButtonLabel;
    }

    protected override void OnVideoComplete()
    {
        if (this.productionSlotUI == null)
        {
            return;
        }
        // The value is recomputed at completion, so it matches whatever item is in the slot when
        // the video ends.
        var seconds = this.GetSpeedUpSeconds();
        this.productionSlotUI.SpeedUpProduction(seconds);

        AnalyticsManager.SendAlleTroRVEvent("Crafting", "ProductionSlotSpeedup", "Time", seconds.ToString());
    }
}
