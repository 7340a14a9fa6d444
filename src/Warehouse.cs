/*
 * Stores the player's items in a list of stacking storage slots, with overflow slots catching
 * whatever does not fit. AddItem fills existing stacks of a type before claiming empty slots, and
 * any remainder goes through AddContentsToOverflow; TryToStoreOverflow later moves whole overflow
 * stacks back when they fit. RemoveItem drains the smallest matching stacks first. Completed adds
 * and removals invoke onWarehouseChange unless the hospital is loading or saving. Extra storage
 * slots are bought with premium money up to a configured cap, at a price that rises with each slot
 * already bought. The production component is built in the constructor; this class otherwise only
 * clears it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Warehouse
{
    private static Warehouse instance;

    public WarehouseProductionComponent Production;
    /// <summary>
    /// Starts with the configured initial count. This class only ever adds slots, and each slot
    /// holds one item type or is empty.
    /// </summary>
    public List<WarehouseStorageSlot> StorageSlots;
    
    /// <summary>
    /// Holds stacks that did not fit in storage. New slots are appended as needed with no cap.
    /// </summary>
    public List<WarehouseStorageSlot> OverflowSlots;

    /// <summary>
    /// Invoked after an add or removal completes, except while the hospital is loading or saving.
    /// It is not invoked when items end up in overflow.
    /// </summary>
    public Action onWarehouseChange;

    public Warehouse()
    {
        Production = new WarehouseProductionComponent(
            WarehouseProductionType.Regular, 
            HossimSettings.InitialWarehouseProductionSlots,
            HossimSettings.MaxWarehouseProductionSlots,
            HossimSettings.WarehouseProductionSlotUnlockCosts);

        StorageSlots = new List<WarehouseStorageSlot>();
        int numStorageSlots = HossimSettings.InitialWarehouseStorageSlots;
        for (int i = 0; i < numStorageSlots; i++)
        {
            StorageSlots.Add(new WarehouseStorageSlot());
        }

        OverflowSlots = new List<WarehouseStorageSlot>();
    }

    public static Warehouse PlayerWarehouse
    {
        // Created on first access; the setter lets another instance replace it.
        get
        {
            if (instance == null)
            {
                instance = new Warehouse();
            }
            return instance;
        }
        set
        {
            instance = value;
        }
    }

    public int GetItemStocks(WarehouseItemType itemType)
    {
        int count = 0;
        // Sums storage slots only; overflow stacks are not counted.
        for (int i = 0; i < StorageSlots.Count; i++)
        {
            WarehouseStorageSlot slot = StorageSlots[i];
            if (slot.ItemType == itemType)
            {
                count += slot.Count;
            }
        }
        return count;
    }

    public bool CanAddItem(WarehouseItemType itemType, int count=1)
    {
        long remainingSpace = GetRemainingSpace(itemType);
        return remainingSpace >= count;
    }

    public long GetRemainingSpace(WarehouseItemType itemType)
    {
        // Free space in stacks of this type plus room in empty slots. For example, stacks with 3
        // and 5 free, two empty slots and a max stack of 10 give 8 + 20 = 28. The
        // unlimited-capacity setting only applies when an empty slot exists.
        List<WarehouseStorageSlot> slots = GetStorageSlots(itemType);
        List<WarehouseStorageSlot> emptySlots = GetEmptyStorageSlots();

        int totalRemaining = 0;
        for (int i = 0; i < slots.Count; i++)
        {
            totalRemaining += slots[i].GetRemainingCapacity();
        }
        
        if (emptySlots.Count == 0)
        {
            return totalRemaining;
        }

        if (HossimSettings.UnlimitedStorageSlotCapacity)
        {
            return int.MaxValue;
        }

        int maxStackSize = WarehouseItemDefinition.GetItemMaxStack(itemType);
        totalRemaining += (emptySlots.Count * maxStackSize);
        return totalRemaining;
    }

    public List<WarehouseStorageSlot> GetStorageSlots(WarehouseItemType itemType)
    {
        List<WarehouseStorageSlot> result = new List<WarehouseStorageSlot>();

        for (int i = 0; i < StorageSlots.Count; i++)
        {
            if (StorageSlots[i].ItemType == itemType)
            {
                result.Add(StorageSlots[i]);
            }
        }
        return result;
    }

    public List<WarehouseStorageSlot> GetEmptyStorageSlots()
    {
        List<WarehouseStorageSlot> result = new List<WarehouseStorageSlot>();

        for (int i = 0; i < StorageSlots.Count; i++)
        {
            if (StorageSlots[i].IsEmpty)
            {
                result.Add(StorageSlots[i]);
            }
        }
        return result;
    }

    public void AddItem(WarehouseItemType itemType, int count=1)
    {
        if (count == 0)
        {
            return;
        }

        // The first pass tops up stacks of this type in list order; a slot's AddItem returns how
        // many items it accepted.
        List<WarehouseStorageSlot> slots = GetStorageSlots(itemType);
        for (int i = 0; i < slots.Count; i++)
        {
            WarehouseStorageSlot slot = slots[i];
            int addedToSlot = slot.AddItem(count);
            count -= addedToSlot; 

            if (count == 0)
            {
                if (onWarehouseChange != null && !GameStateManager.IsLoadingSavingHospital)
                {
                    onWarehouseChange();
                }
                return;
            }
        }

        if (count > 0)
        {
            // The second pass claims empty slots for this type in list order, and also retries
            // matching stacks.
            for (int i = 0; i < StorageSlots.Count; i++)
            {
                WarehouseStorageSlot slot = StorageSlots[i];
                if (slot.IsEmpty)
                {
                    slot.Init(itemType);
                }
                else if (slot.ItemType != itemType)
                {
                    continue;
                }

                int addedToSlot = slot.AddItem(count);
                count -= addedToSlot;
                if (count == 0)
                {
                    if (onWarehouseChange != null && !GameStateManager.IsLoadingSavingHospital)
                    {
                        onWarehouseChange();
                    }
                    return;
                }
            }
        }


        // Whatever storage cannot take goes to overflow, and the change callback is not invoked on
        // this path.
        if (count > 0)
        {
            AddContentsToOverflow(itemType, count);
        }
    }

    public void RemoveItem(WarehouseItemType itemType, int count = 1)
    {
        List<WarehouseStorageSlot> slots = GetStorageSlots(itemType);
        if (slots == null || slots.IsEmpty())
        {
            return;
        }

        //Prioritise slots that have the least amount
        slots.Sort((WarehouseStorageSlot s1, WarehouseStorageSlot s2) =>
        {
            return s1.Count.CompareTo(s2.Count);
        });

        // The callback only fires once the full count has been taken; a shortfall ends the loop
        // without it.
        for (int i = 0; i < slots.Count; i++)
        {
            WarehouseStorageSlot slot = slots[i];
            int removedFromSlot = slot.RemoveItem(count);
            count -= removedFromSlot; 

            if (count == 0)
            {
                if (onWarehouseChange != null && !GameStateManager.IsLoadingSavingHospital)
                {
                    onWarehouseChange();
                }
                return;
            }
        }
    }

    public void RemoveItems(Dictionary<WarehouseItemType, int> items)
    {
        if (items == null || items.Count == 0)
        {
            return;
        }

        foreach (WarehouseItemType itemType in items.Keys)
        {
            RemoveItem(itemType, items[itemType]);
        }
    }

    public void ClearWarehouse()
    {
        ClearStorage();
        Production.Clear();
        ClearOverflow();
    }

    public int GetStoredItemsCount()
    {
        int totalItemsCount = 0;
        for (int i = 0; i < StorageSlots.Count; i++)
        {
            WarehouseStorageSlot slot = StorageSlots[i];
            totalItemsCount += slot.Count;
        }
        return totalItemsCount;
    }

    public bool ItemStockCheck(Dictionary<WarehouseItemType, int> items)
    {
        // Null or empty requirements always pass. Otherwise every type must be covered by storage
        // alone.
        if (items == null || items.Count == 0)
        {
            return true;
        }

        foreach (WarehouseItemType itemType in items.Keys)
        {
            if (GetItemStocks(itemType) < items[itemType])
            {
                return false;
            }
        }

        return true;
    }

    public void AddItems(Dictionary<WarehouseItemType, int> items)
    {
        if (items == null || items.Count == 0)
        {
            return;
        }

        foreach (KeyValuePair<WarehouseItemType, int> item in items)
        {
            AddItem(item.Key, item.Value);
        }
    }

    public HashSet<WarehouseItemType> GetSlotEquippableItems(IEquipmentSlot slot)
    {
        // Returns null rather than an empty set for a null slot. Otherwise the set holds each
        // distinct type in non-empty slots that the slot can equip.
        if (slot == null)
        {
            return null;
        }

        HashSet<WarehouseItemType> result = new HashSet<WarehouseItemType>();

        for (int i = 0; i < StorageSlots.Count; i++)
        {
            WarehouseStorageSlot s = StorageSlots[i];
            if (!s.IsEmpty && slot.CanEquip(s.ItemType))
            {
                result.Add(s.ItemType);
            }
        }

        return result;
    }

    public bool TryUnlockNewStorageSlot()
    {
        if (!CanUnlockNewStorageSlot())
        {
            return false;
        }

        // Priced before the slot is added, so the price matches the slot count at purchase time.
        int price = GetStorageSlotUnlockPrice();

        // On a shortfall, Pay shows the missing-currency dialog itself and no slot is added.
        if (PlayerProfile.CurrentPlayer.Pay(price, Currency.Premium))
        {
            CreateNewStorageSlot();

            // The UI is given a negative premium delta for the spend.
            UIController.Instance.PlayerReceivedPremiumMoney(-price);

            // StorageSlots.Count already includes the new slot here.
            AnalyticsManager.SendOnlineAnalytics("D_WarehouseStorageSlotUnlocked", 
                AnalyticsManager.DiamondCostAndSlotIndexDictionary(price, StorageSlots.Count));

            Dictionary<string, Dictionary<string, string>> currencyContextDict = AlleTro.Analytics.EventDefinitions.CreatePurchaseParams("Warehouse", "WarehouseSlotPurchase", string.Empty, AlleTro.Analytics.EventDefinitions.GetDiamondParams(price));
            AnalyticsManager.SendAlleTroBalanceChangeEvent(currencyContextDict);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Adds a slot without charging, but is still capped by CanUnlockNewStorageSlot.
    /// </summary>
    public void CreateNewStorageSlot()
    {
        if (!CanUnlockNewStorageSlot())
        {
            return;
        }

        WarehouseStorageSlot slot = new WarehouseStorageSlot();
        StorageSlots.Add(slot);
    }

    public bool CanUnlockNewStorageSlot()
    {
        int numUnlockedSlots = StorageSlots.Count;
        int maxSlots = HossimSettings.MaxWarehouseStorageSlots;
        return numUnlockedSlots < maxSlots;
    }

    public int GetStorageSlotUnlockPrice()
    {
        int numUnlockedSlots = StorageSlots.Count;
        // Counts the slots bought beyond the initial set.
        int additionalNumSlots = numUnlockedSlots - HossimSettings.InitialWarehouseStorageSlots;

        int basePrice = HossimSettings.BaseStorageSlotPrice;
        if (additionalNumSlots == 0)
        {
            return basePrice;
        }

        float priceMod = HossimSettings.StorageSlotPriceMod;
        // The price grows linearly with slots already bought and is truncated. For example, base
        // 10 and mod 1.5 give 10 for the first purchase, 15 for the second and 30 for the third.
        float price = basePrice * priceMod * additionalNumSlots;

        return (int)price;
    }

    public void SortStorage()
    {
        if (StorageSlots == null)
        {
            return;
        }

        // Make sure we've put stuff in equal stacks
        for (int i = 0; i < StorageSlots.Count; i++)
        {
            WarehouseStorageSlot slot = StorageSlots[i];
            // Full stacks are left alone. Each partial stack is emptied and its items re-added;
            // AddItem tops up other stacks of the type first, so partial stacks merge, and the
            // change callback may fire during this pass.
            if (slot.IsEmpty || slot.GetRemainingCapacity() == 0)
            {
                continue;
            }
            int itemCount = slot.Count;
            WarehouseItemType itemType = slot.ItemType;
            slot.Clear();
            AddItem(itemType, itemCount);
        }

        // Empty slots go last. Others are ordered by item type value, then by larger count first
        // within a type.
        StorageSlots.Sort((WarehouseStorageSlot s1, WarehouseStorageSlot s2) =>
        {
            if (s1.IsEmpty || s2.IsEmpty)
            {
                if (s1.IsEmpty == s2.IsEmpty)
                    return 0;

                if (s1.IsEmpty)
                    return 1;
                else
                    return -1;
            }

            int typeCompare = ((int)s1.ItemType).CompareTo((int)s2.ItemType);
            if (typeCompare == 0)
            {
                return s2.Count.CompareTo(s1.Count);
            }

            return typeCompare;
        });
    }

    private void ClearStorage()
    {
        for (int i = 0; i < StorageSlots.Count; i++)
        {
            WarehouseStorageSlot slot = StorageSlots[i];
            if (slot != null)
            {
                slot.Clear();
            }
        }
    }

    public bool AddContentsToOverflow(WarehouseItemType itemType, int count)
    {
        // Fills one fresh slot with as much as it takes, hands it to AddSlotToOverflow, and
        // recurses on the rest. For example, 25 items with a stack limit of 10 go over as 10, 10
        // and 5. Recursion stops when nothing is added.
        WarehouseStorageSlot slot = new WarehouseStorageSlot();
        slot.Init(itemType);
        int added = slot.AddItem(count);
        bool result = AddSlotToOverflow(slot);
        if (added > 0 && count - added > 0)
        {
            result = AddContentsToOverflow(itemType, count - added) && result;
        }
        return result;
    }

    public bool AddSlotToOverflow(WarehouseStorageSlot slot)
    {
        if (slot == null)
        {
            return false;
        }

        WarehouseItemType itemType = slot.ItemType;
        int count = slot.Count;
        // Merges into existing overflow slots first, re-initialising empty ones for this type.
        for (int i = 0; i < OverflowSlots.Count; i++)
        {
            WarehouseStorageSlot overflowSlot = OverflowSlots[i];
            if (overflowSlot.IsEmpty)
            {
                overflowSlot.Init(itemType);
            }
            else if (overflowSlot.ItemType != itemType)
            {
                continue;
            }

            int addedToSlot = overflowSlot.AddItem(count);
            count -= addedToSlot;

            if (count == 0)
            {
                break;
            }
        }

        // maybe all overflow slots full
        if (count > 0)
        {
            // A single new slot takes whatever remains.
            WarehouseStorageSlot overflowSlot = new WarehouseStorageSlot();
            overflowSlot.Init(itemType);
            overflowSlot.AddItem(count);
            OverflowSlots.Add(overflowSlot);

            count = 0;
        }

        // The source slot is emptied after its items move.
        slot.Clear();
        return true;
    }

    public bool RemoveSlotFromOverflow(WarehouseStorageSlot slot)
    {
        // Moves a stack back only when storage can take all of it; partial moves are never made.
        if (slot != null && !slot.IsEmpty && CanAddItem(slot.ItemType, slot.Count))
        {
            AddItem(slot.ItemType, slot.Count);
            OverflowSlots.Remove(slot); 
            return true;
        }
        return false;
    }

    public void TryToStoreOverflow()
    {
        if (!ShouldShowOverflowDialog())
        {
            return;
        }

        // Iterates backwards because each successful move removes an entry from OverflowSlots.
        for (int i = OverflowSlots.Count - 1; i >= 0; i--)
        {
            RemoveSlotFromOverflow(OverflowSlots[i]);
        }
    }

    public void ClearOverflow()
    {
        OverflowSlots.Clear();
    }

    public bool ShouldShowOverflowDialog()
    {
        return OverflowSlots.Count > 0;
    }
}
