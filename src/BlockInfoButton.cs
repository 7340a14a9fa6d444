/*
 * World button for a block region. It is shown while the region is not purchased and the base
 * visibility rules pass, and it carries the expand label only when the region is enabled. A click
 * refreshes the purchase panel with its region.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlockInfoButton : WorldUI.WorldUIButton {

    public int RegionId;

    protected override float VisibilityUpdateInterval
    {
        get { return 0.25f; }
    }


    protected override void Init() {
        base.Init();

        // The name is built from RegionId, so region 3 becomes "Block region3".
        gameObject.name = "Block region" + RegionId;
        Button button = GetComponentInChildren<Button>();
        if (button != null) {
            button.onClick.AddListener(OnClick);
        }
    }

    protected override string GetButtonLabel() {
        // Set the block info as Button Label
        string labelText;
        bool isRegionEnabled = BlockManager.Instance.IsRegionEnabled(RegionId);

        // if region is enabled the expand label is shown
        if (isRegionEnabled)
        {
            labelText =  LocalizationManager.GetText("BLOCK_PURCHASE_UI_EXPAND_BUTTON");
        }
        else
        {
            labelText = string.Empty;
        }
        return labelText;
    }

    public override bool GetButtonVisibility() {

        // Base rules are checked first, so BlockManager is not queried during visits, in non-idle
        // states or in non-neutral UI modes.
        if (!base.GetButtonVisibility())
        {
            return false;
        }

        bool isRegionPurchased = BlockManager.Instance.IsRegionPurchased(RegionId);
        return !isRegionPurchased;
    }

    /// <summary>
    /// Passes the region to the purchase panel's Refresh and does nothing else here.
    /// </summary>
    private void OnClick() {
        //first we are setting block id to populate panel
        UISingleton<PurchaseBlockPanel>.Instance.Refresh(RegionId);
    }


}
