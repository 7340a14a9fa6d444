/*
 * Drives one warehouse production slot's panel from the WarehouseProductionSlot handed to Init.
 * Each fixed step, UpdateStep classifies the slot as available, ready to claim or in production.
 * It then shows the matching panel, the item sprite, a progress bar and the diamond price to
 * finish now. OnInstantButtonClick pays that price and claims, OnClaimButtonClick only claims, and
 * reward-video buttons call SpeedUpProduction and read ItemInProduction. Nothing updates before
 * Init, and the click handlers use the slot without a null check, so they also need Init first.
 */
using DG.Tweening;

using TMPro;
using UnityEngine;
using UnityEngine.UI;

using AlleTro.Analytics;

public class WarehouseProductionSlotUIItem : MonoBehaviour
{
    protected WarehouseProductionSlot productionSlot;
    public Image CurrentItemImage;
    public GameObject ClaimTextPanel;
    public DOTweenAnimation ClaimItemAnim;
    public LoaderBar ProductionBar;
    public TextMeshProUGUI InstantCostText;
    public GameObject ClaimPanel;
    public GameObject InProductionPanel;
    public GameObject AvailablePanel;

    /// <summary>
    /// Returns NONE before Init, which reward-video buttons treat as nothing to speed up.
    /// </summary>
    public WarehouseItemType ItemInProduction
    {
        get
        {
            if (this.productionSlot == null)
            {
                return WarehouseItemType.NONE;
            }
            return this.productionSlot.ItemType;
        }
    }

    public void Init(WarehouseProductionSlot slot)
    {
        this.productionSlot = slot;
    }

    public void FixedUpdate()
    {
        if (!GameLoopController.ShouldRunUpdate())
        {
            return;
        }

        this.UpdateStep();
    }

    public void RefreshSlotUI()
    {
        this.UpdateStep();
    }

    protected virtual void UpdateStep()
    {
        if (this.productionSlot == null)
        {
            return;
        }
        bool isAvailable = this.productionSlot.IsAvailable;
        bool canClaimItem = this.productionSlot.CanClaimItem();
        // The three states are exclusive: in production means neither available nor claimable, and
        // each panel is active only for its own state.
        bool inProduction = !isAvailable && !canClaimItem;
        this.UpdateSlotDisplay();
        if (this.AvailablePanel != null)
        {
            this.AvailablePanel.SetActive(isAvailable);
        }
        if (canClaimItem)
        {
            this.UpdateClaimAnim();
        }
        if (this.ClaimPanel != null)
        {
            this.ClaimPanel.SetActive(canClaimItem);
        }
        if (inProduction)
        {
            this.UpdateProductionBar();
            this.UpdateInstantCostText();
        }
        if (this.InProductionPanel != null)
        {
            this.InProductionPanel.SetActive(inProduction);
        }
    }

    private void UpdateSlotDisplay()
    {
        if (this.CurrentItemImage == null)
        {
            return;
        }
        if (this.productionSlot.IsAvailable)
        {
            this.CurrentItemImage.gameObject.SetActive(false);
        }
        else
        {
            var sprite = this.GetItemSprite();
            this.CurrentItemImage.sprite = sprite;
            this.CurrentItemImage.gameObject.SetActive(true);
        }
    }

    public Sprite GetItemSprite()
    {
        if (this.productionSlot == null || this.productionSlot.ItemType == WarehouseItemType.NONE)
        {
            return null;
        }
        var sprite = WarehouseItemDefinition.GetItemSprite(this.productionSlot.ItemType);
        return sprite;
    }

    private void UpdateClaimAnim()
    {
    }

    private void UpdateProductionBar()
    {
        if (this.ProductionBar == null)
        {
            return;
        }
        float productionTime = this.productionSlot.GetDuration();
        // A zero duration is replaced with 1 to avoid dividing by zero.
        if (productionTime == 0f)
        {
            productionTime = 1f;
        }
        float remainingTime = this.productionSlot.GetRemainingTime();
        // For example, a duration of 120 with 30 seconds remaining gives a fill of 0.25, so the
        // bar shrinks as production nears its end.
        float fill = remainingTime / productionTime;
        this.ProductionBar.ChangeBarFill(fill);
        string text = StringUtil.GetTimeString(remainingTime, false);
        this.ProductionBar.ChangeText(text);
    }

    private void UpdateInstantCostText()
    {
        // Repeats UpdateStep's in-production test so the price is written only while the item is
        // still being produced.
        if (this.productionSlot.IsAvailable || this.productionSlot.CanClaimItem())
        {
            return;
        }
        int instantCost = this.productionSlot.GetInstantPrice();
        string premiumText = StringUtil.GetPremiumCostString(instantCost, true, false);
        if (this.InstantCostText != null)
        {
            this.InstantCostText.text = premiumText;
        }
    }

    // ui
    public void OnInstantButtonClick()
    {
        if (this.productionSlot.IsAvailable)
        {
            return;
        }
        int instantCost = this.productionSlot.GetInstantPrice();
        // Pay decides whether the diamonds are taken; if it refuses, nothing else happens.
        if (PlayerProfile.CurrentPlayer.Pay((long)instantCost, Currency.Premium))
        {
            // The timer is set from TimeManager.Now before the claim. The item type is read before
            // TryToClaim so the analytics call logs the item that was paid for.
            productionSlot.InitTimer(TimeManager.Now);
            UIController.Instance.PlayerReceivedPremiumMoney(-instantCost);
            WarehouseItemType itemType = this.productionSlot.ItemType;
            if (this.TryToClaim())
            {
                this.LogAnalytics(instantCost, itemType);
            }
            else
            {
                // If the claim fails, only a sound plays here; TryToClaim has already shown a
                // warehouse-full message when that applies.
                AudioManager.Instance.PlaySoundFX(AudioManager.SoundFXType.SimpleBlip);
            }
        }
    }

    private void LogAnalytics(int price, WarehouseItemType itemType)
    {
        // A zero or negative price skips both analytics events.
        if (price <= 0)
        {
            return;
        }

        var eventId = "";
        // The event id is chosen in this order: instant booster, then timed booster, then plain
        // warehouse item.
        if (GlobalBoosterDefinition.IsItemInstantBooster(itemType))
        {
            eventId = "D_InstantCraftingInstantItemFinish";
        }
        else if (GlobalBoosterDefinition.IsItemTimedBooster(itemType))
        {
            eventId = "D_InstantCraftingTimedItemFinish";
        }
        else
        {
            eventId = "D_InstantWarehouseItemFinish";
        }
        AnalyticsManager.SendOnlineAnalytics(eventId, AnalyticsManager.DiamondCostAndItemNameDictionary(price, itemType.ToString()));

        // alletro
        var analyticsData = EventDefinitions.CreatePurchaseParams("Crafting", 
            "MedicalSuppliesInstantClaimed", 
            itemType.ToString(),
            EventDefinitions.GetDiamondParams(price));
        AnalyticsManager.SendAlleTroBalanceChangeEvent(analyticsData);
    }

    protected virtual void RefreshUIOnClaim()
    {
        UIController.Instance.WarehouseShopController.Refresh();
        UIController.Instance.WarehouseShopController.CraftingUIController.Refresh();
    }

    public void OnClaimButtonClick()
    {
        this.TryToClaim();
    }

    public bool TryToClaim()
    {
        // On success a sound plays and the warehouse shop and crafting panels are refreshed.
        if (this.productionSlot.ClaimItem(false))
        {
            AudioManager.Instance.PlaySoundFX(AudioManager.SoundFXType.SimpleBlip);
            this.RefreshUIOnClaim();
            return true;
        }
        // After a failed claim, the full-warehouse message shows only when the warehouse cannot
        // take one more of this item. Any other failure just returns false.
        if (!Warehouse.PlayerWarehouse.CanAddItem(this.productionSlot.ItemType, 1))
        {
            UIController.Instance.ShowInfoMessage(LocalizationManager.GetText("ITEMS_PURCHASE_WAREHOUSEFULL_TEXT"));
        }

        return false;
    }

    public void SpeedUpProduction(int seconds)
    {
        // Calls made before Init are ignored.
        if (this.productionSlot == null)
        {
            return;
        }
        this.productionSlot.SpeedUpProduction(seconds);
    }
}
