/*
 * Manages a growable list of production slots for one production type: regular, timed boosters or
 * instant boosters. TryToProduce checks price (regular only), player level and a tutorial gate,
 * then charges and starts production in the first free slot. More slots are bought with premium
 * currency, priced from a cost table indexed from the first slot past the initial ones, up to a
 * maximum. The type also selects the unlock level, name, description and analytics event names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using AlleTro.Analytics;
using System.Linq;

public class WarehouseProductionComponent
{
    public List<WarehouseProductionSlot> ProductionSlots;

    int initialSlots;
    int maxSlots;
    int[] slotUnlockCosts;
    public WarehouseProductionType ProductionType;

    /// <summary>
    /// Creates initialSlots empty slots. The cost array is kept by reference, not copied.
    /// </summary>
    public WarehouseProductionComponent(WarehouseProductionType productionType, int initialSlots, int maxSlots, int[] slotUnlockCosts)
    {
        this.ProductionType = productionType;
        this.initialSlots = initialSlots;
        this.maxSlots = maxSlots;
        this.slotUnlockCosts = slotUnlockCosts;

        ProductionSlots = new List<WarehouseProductionSlot>(initialSlots);
        for (int i = 0; i < initialSlots; ++i)
        {
            ProductionSlots.Add(new WarehouseProductionSlot());
        }
    }

    /// <summary>
    /// Resets each slot's item and timer but keeps every slot, so bought slots survive a clear.
    /// </summary>
    public void Clear()
    {
        for (int i = 0; i < ProductionSlots.Count; i++)
        {
            WarehouseProductionSlot slot = ProductionSlots[i];
            if(slot != null)
            {
                slot.Clear();
            }
        }
    }

    /// <summary>
    /// The slot is added only when Pay reports success. The UI and analytics are updated
    /// afterwards, so the logged slot index is the new count.
    /// </summary>
    public bool TryUnlockNewProductionSlot()
    {
        if(!CanUnlockNewProductionSlot())
        {
            return false;
        }
        int price = GetProductionSlotUnlockPrice();

        //payment now goes through premium Currency, this currency has to be greater than 0!
        if(PlayerProfile.CurrentPlayer.Pay(price, Currency.Premium))
        {
            WarehouseProductionSlot slot = new WarehouseProductionSlot();
            ProductionSlots.Add(slot);

            //was using this already for signaling that premium currency has been spent
            UIController.Instance.PlayerReceivedPremiumMoney(-price);
            LogAnalytics(price);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Picks the event name by production type; unknown types fall back to the warehouse event. The
    /// slot index sent is the count after adding, e.g. 2 for the second slot.
    /// </summary>
    void LogAnalytics(int price)
    {
        string eventType;
        if(ProductionType == WarehouseProductionType.InstantBoosters)
        {
            eventType = "D_CraftingInstantProductionSlotUnlocked";
        }
        else if(ProductionType == WarehouseProductionType.TimedBoosters)
        {
            eventType = "D_CraftingTimedProductionSlotUnlocked";
        }
        else
        {
            eventType = "D_WarehouseProductionSlotUnlocked";
        }
        AnalyticsManager.SendOnlineAnalytics(eventType, AnalyticsManager.DiamondCostAndSlotIndexDictionary(price, ProductionSlots.Count));

        Dictionary<string, Dictionary<string, string>> durable = EventDefinitions.CreatePurchaseParams("Crafting", "ProductionSlotPurchase", ProductionType.ToString(), EventDefinitions.GetDiamondParams(price));
        AnalyticsManager.SendAlleTroBalanceChangeEvent(durable);
    }

    /// <summary>
    /// E.g. with a maximum of 4, a component holding 4 slots cannot grow.
    /// </summary>
    public bool CanUnlockNewProductionSlot()
    {
        int count = ProductionSlots.Count;
        return count < maxSlots;
    }

    /// <summary>
    /// Example with one initial slot: at count 1 the index is 0, so costs[0] prices the second
    /// slot; at count 3 costs[2] prices the fourth. A null or too short table logs an error and
    /// returns -1. Slots are never removed here, so the index is not negative.
    /// </summary>
    public int GetProductionSlotUnlockPrice()
    {
        int count = ProductionSlots.Count;

        //the way it is stored, the costs array is zero based from the initial slots (initial slot is free, second slot is the first in array)
        int index = count - initialSlots;
        if (slotUnlockCosts != null && index < slotUnlockCosts.Length)
        {
            return slotUnlockCosts[index];
        }

        Debug.LogError("There are more production slots than defined slot costs! " + count + " " + initialSlots);
        return -1;
    }

    public int GetMaxSlots()
    {
        return maxSlots;
    }

    /// <summary>
    /// Out-of-range indexes give null instead of throwing.
    /// </summary>
    public WarehouseProductionSlot GetSlot(int index)
    {
        if(index < 0 || index >= ProductionSlots.Count)
        {
            return null;
        }
        return ProductionSlots[index];
    }

    /// <summary>
    /// Checks affordability, player level and the tutorial gate before looking for a slot. Money is
    /// taken only once a free slot is found, so the player is not charged when every slot is busy.
    /// Booster types skip the price entirely.
    /// </summary>
    public bool TryToProduce(WarehouseItemType itemType)
    {
        int price = (int)WarehouseItemDefinition.GetItemPrice(itemType);
        bool shouldCheckPrice = ShouldCheckItemPrice(itemType);

        if (shouldCheckPrice) 
        {
            if (!PlayerProfile.CurrentPlayer.CanPay(price, Currency.Regular))
            {
                return false;
            }
        }
        
        int itemLevel = WarehouseItemDefinition.GetItemProductionLevel(itemType);
        if (PlayerProfile.CurrentPlayer.Level < itemLevel)
        {
            return false;
        }

        if (!TutorialActionManager.CanProduceItem(itemType))
        {
            return false;
        }

        for (int i = 0; i < ProductionSlots.Count; i++)
        {
            if(ProductionSlots[i] != null)
            {
                if (ProductionSlots[i].IsAvailable)
                {
                    if (shouldCheckPrice)
                    {
                        PlayerProfile.CurrentPlayer.Pay(price, Currency.Regular);
                        UIController.Instance.PlayerReceivedMoney(-price);
                        Dictionary<string, Dictionary<string, string>> durable = EventDefinitions.CreatePurchaseParams("Crafting", "MedicalSuppliesOrdered", itemType.ToString(), EventDefinitions.GetMoneyParams(price));
                        AnalyticsManager.SendAlleTroBalanceChangeEvent(durable);
                    }

                    ProductionSlots[i].BeginProduction(itemType);

                    return true;
                }
            }
        }

        return false;
    }

    public bool IsFreeProductionSlotAvailable()
    {
        for (int i = 0; i < ProductionSlots.Count; i++)
        {
            if (ProductionSlots[i] != null && ProductionSlots[i].IsAvailable)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Only regular production costs money; booster production starts free.
    /// </summary>
    bool ShouldCheckItemPrice(WarehouseItemType itemType)
    {
        return ProductionType == WarehouseProductionType.Regular;
    }

    /// <summary>
    /// Each production type accepts only its own category: instant boosters, timed boosters, or the
    /// regular producible item list.
    /// </summary>
    public bool CanProduceItem(WarehouseItemType itemType)
    {
        if (GlobalBoosterDefinition.IsItemInstantBooster(itemType) && ProductionType == WarehouseProductionType.InstantBoosters)
        {
            return true;
        }

        if (GlobalBoosterDefinition.IsItemTimedBooster(itemType) && ProductionType == WarehouseProductionType.TimedBoosters)
        {
            return true;
        }

        if (ProductionType == WarehouseProductionType.Regular && WarehouseItemDefinition.ProducableItems.Contains(itemType))
        {
            return true;
        }

        return false;
    }

    public bool IsAnySlotReadyToClaim()
    {
        for (int i = 0; i < ProductionSlots.Count; i++)
        {
            if (ProductionSlots[i].CanClaimItem())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Fixed player levels per type; regular production needs none.
    /// </summary>
    public int GetUnlockLevel()
    {
        if (ProductionType == WarehouseProductionType.InstantBoosters)
        {
            return 12;
        }
        if (ProductionType == WarehouseProductionType.TimedBoosters)
        {
            return 15;
        }
        return 0;
    }

    /// <summary>
    /// Regular production has no localized name and returns an empty string; GetDescription follows
    /// the same rule.
    /// </summary>
    public string GetName()
    {
        if(ProductionType == WarehouseProductionType.TimedBoosters)
        {
            return LocalizationManager.GetText("UI_CRAFTING_BOOSTER_LAB_TITLE_TEXT");
        }
        if (ProductionType == WarehouseProductionType.InstantBoosters)
        {
            return LocalizationManager.GetText("UI_CRAFTING_PHARMA_FACTORY_TITLE_TEXT");
        }
        return string.Empty;
    }

    public string GetDescription()
    {
        if (ProductionType == WarehouseProductionType.TimedBoosters)
        {
            return LocalizationManager.GetText("UI_CRAFTING_BOOSTER_LAB_INFO_TEXT");
        }
        if (ProductionType == WarehouseProductionType.InstantBoosters)
        {
            return LocalizationManager.GetText("UI_CRAFTING_PHARMA_FACTORY_INFO_TEXT");
        }
        return string.Empty;
    }

}
