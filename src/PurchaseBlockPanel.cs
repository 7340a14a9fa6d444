/*
 * Runs the dialog for buying a hospital block region. Refresh stores the region id, fills the coin
 * cost, the blueprint stock against cost, the unlock-level text, the buy buttons and the floor
 * image, then shows the dialog. Every later refresh and click reads currentRegionId, so Refresh
 * must run before the buttons are used. A locked region ignores purchases. An affordable one is
 * bought through BlockManager and its coin cost is reported to UIController as negative money.
 * Otherwise the advisor dialog opens for the missing coins and blueprints, and its callback buys
 * the region without that money report.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PurchaseBlockPanel : UISingleton<PurchaseBlockPanel>
{
    /// <summary>
    /// Element names passed to UIUtil.ShowHideUiElement by ToggleVisibility.
    /// </summary>
    private static readonly string[] PurchaseBlockUIElements = new string[]
    {
        "expand_hospital_black_mask",
        "expand_hospital_dialog"
    };

    #region Editor

    public TextMeshProUGUI CostText;
    public TextMeshProUGUI BlueprintsCostText;
    public TextMeshProUGUI UnlockLevelText;

    public GameObject RegularBuyButton;    
    public GameObject BuyWithDiamondsButton;

    public TextMeshProUGUI DiamondCostLabel;

    public Image BlockFloorImage;

    #endregion

    #region Field

    /// <summary>
    /// Set only by Refresh. All other methods here work on this region.
    /// </summary>
    private int currentRegionId;

    #endregion


    #region Public Methods

    /// <summary>
    /// Refreshes the popup.
    /// </summary>
    /// <param name="selectedRegionId">The selected region identifier.</param>
    public void Refresh(int selectedRegionId)
    {
        currentRegionId = selectedRegionId;

        RefreshCostText();
        RefreshBlueprintsCostText();
        RefreshLevelUnlockedText();
        RefreshPurchaseButtons();
        RefreshFloorImage();

        ToggleVisibility(true);
    }

    #endregion


    #region Private Methods

    private void RefreshCostText()
    {
        int cost = BlockManager.Instance.GetBlockRegionPrice(currentRegionId);
        string coinString = cost.ToString();
        CostText.text = coinString;
    }

    private void RefreshBlueprintsCostText()
    {
        int blueprintsCost = BlockManager.Instance.GetBlockBlueprintsPrice(currentRegionId);        
        int currentBlueprints = Warehouse.PlayerWarehouse.GetItemStocks(WarehouseItemType.Misc_Blueprint);
        // For example, 3 blueprints in stock against a cost of 10 shows "3 / 10".
        string blueprintString = string.Format(@"{0} / {1}", currentBlueprints, blueprintsCost);
        BlueprintsCostText.text = blueprintString;
    }
    
    private void RefreshLevelUnlockedText()
    {
        bool isUnlocked = BlockManager.Instance.IsBlockRegionLevelUnlocked(currentRegionId);
        if (!isUnlocked)
        {
            // Find out what level is required for unlock.
            int level = BlockManager.Instance.GetBlockRegionUnlockLevel(currentRegionId);
            // The internal unlock level is converted to the player-facing level before it goes
            // into the localized format string.
            int displayLevel = PlayerProfile.GetUserDisplayLevel(level);
            string formatter = LocalizationManager.GetText("GENERIC_ALERT_LOCKED_REACHLEVEL");
            string unlockString = string.Format(formatter, displayLevel);
            UnlockLevelText.text = unlockString;
            UnlockLevelText.gameObject.SetActive(true);
        }
        else
        {
            UnlockLevelText.gameObject.SetActive(false);
        }
    }

    public void RefreshFloorImage()
    {
        if (BlockFloorImage != null)
        {
            // The floor preview always uses the currently applied floor paint.
            Sprite floorSprite = PaintDefinition.GetFloorDefinition(PaintShop.Instance.CurrentFloorPaint).GetSprite();
            BlockFloorImage.sprite = floorSprite;
        }
    }

    private void RefreshPurchaseButtons()
    {
        bool isUnlocked = BlockManager.Instance.IsBlockRegionLevelUnlocked(currentRegionId);
        // A locked region shows neither buy button. The unlock-level text is shown instead.
        if (!isUnlocked)
        {
            if (RegularBuyButton != null)
            {
                RegularBuyButton.SetActive(false);
            }

            if (BuyWithDiamondsButton != null)
            {
                BuyWithDiamondsButton.SetActive(false);
            }

            return;
        }

        bool canAfford = BlockManager.Instance.CanAffordBlockRegion(currentRegionId);

        string regularBuySegmentLanguageKey = LocalizationManager.GetText("BLOCK_PURCHASE_UI_EXPAND_BUTTON");
        if (!canAfford)
        {
            // The full blueprint and coin costs go to the GenericAdvisorDialog helpers. Their
            // results are combined into the diamond price on the label.
            int blueprintsCost = BlockManager.Instance.GetBlockBlueprintsPrice(currentRegionId);
            Dictionary<WarehouseItemType, int> missingItems
                = new Dictionary<WarehouseItemType, int>
                  {
                        { WarehouseItemType.Misc_Blueprint, blueprintsCost}
                  };

            Dictionary<WarehouseItemType, int> missingResources = GenericAdvisorDialog.GetMissingItems(missingItems);


            int coinCost = BlockManager.Instance.GetBlockRegionPrice(currentRegionId);
            long missingCoins = GenericAdvisorDialog.GetMissingCoins(coinCost);
            int diamondCost = GenericAdvisorDialog.GetResourcesDiamondCost(missingCoins, missingResources);

            // Set instant construction price label
            if (DiamondCostLabel != null)
            {
                DiamondCostLabel.text = diamondCost.ToString();
            }
        }

        // The two buttons are mutually exclusive: diamonds when the region is not affordable,
        // regular when it is.
        if (BuyWithDiamondsButton != null)
        {
            BuyWithDiamondsButton.SetActive(!canAfford);
        }

        if (RegularBuyButton != null)
        {
            RegularBuyButton.SetActive(canAfford);
        }
    }

    #endregion


    #region Public Methods

    public void PurchaseButtonClicked()
    {
        // The lock is checked again at click time. A locked region ignores the click.
        bool isUnlocked = BlockManager.Instance.IsBlockRegionLevelUnlocked(currentRegionId);
        if (!isUnlocked)
        {
            return;
        }

        bool canAfford = BlockManager.Instance.CanAffordBlockRegion(currentRegionId);
        if (!canAfford)
        {
            int blueprintsCost = BlockManager.Instance.GetBlockBlueprintsPrice(currentRegionId);
            Dictionary<WarehouseItemType, int> requiredResources
                = new Dictionary<WarehouseItemType, int>
                  {
                      { WarehouseItemType.Misc_Blueprint, blueprintsCost}
                  };

            int coinCost = BlockManager.Instance.GetBlockRegionPrice(currentRegionId);
            // Purchase through advisor dialog
            System.Action advisorCallback
                = () =>
                  {
                      // The lambda reads the currentRegionId field when it runs, so it buys
                      // whatever region is current when the advisor invokes it. Passing false to
                      // DoBlockPurchase skips its coin report on this path.
                      BlockManager.Instance.PurchaseBlockRegion(currentRegionId, false);
                      DoBlockPurchase(currentRegionId, false);
                  };

            GenericAdvisorDialog.Instance
                .ShowMissingResourcesDialog(coinCost, requiredResources, advisorCallback, "Construction", "BlockPurchase", string.Empty);
        }
        else
        {
            bool success
                = BlockManager.Instance.PurchaseBlockRegion(currentRegionId, true);
            // The dialog closes and coins are reported only if BlockManager confirms the purchase.
            if (success)
            {
                DoBlockPurchase(currentRegionId, true);
            }
        }
    }

    public void InstantBlockPurchaseButtonClicked()
    {
        // Takes the same path as the regular button. Whether the advisor opens depends on
        // affordability at click time.
        PurchaseButtonClicked();
    }

    private void DoBlockPurchase(int regionId, bool deductCost)
    {        
        // Returns the game to Idle and deselects the current item before hiding the dialog.
        GameStateManager.Instance.CurrentGameState = GameState.Idle;
        GameController.Instance.DeselectCurrentItem();
        ToggleVisibility(false);

        if (deductCost)
        {
            int cost = BlockManager.Instance.GetBlockRegionPrice(currentRegionId);
            // The cost is passed as a negative amount. For example, a cost of 500 reports -500.
            UIController.Instance.PlayerReceivedMoney(-cost);
        }
    }

    public void OnHide()
    {
        GameController.Instance.RevertToIdle();
    }

    #endregion


    public void ToggleVisibility(bool show)
    {
        for (int i = 0; i < PurchaseBlockUIElements.Length; i++)
        {
            UIUtil.ShowHideUiElement(PurchaseBlockUIElements[i], show, false);
        }
        // The main left/right buttons are hidden while the dialog is shown and restored when it
        // hides.
        UIController.Instance.ToggleMainLeftRightButtons(!show);
    }
}
