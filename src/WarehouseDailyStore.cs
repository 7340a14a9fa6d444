/*
 * Holds the warehouse shop's daily offer and its stock. RefreshStore picks the items with a Random
 * seeded from the game clock's date and sets a timer that runs until the next midnight. UpdateStep
 * refreshes the offer when there is no timer or the timer has finished. A purchase checks stock,
 * warehouse space and coins before it pays, adds one item and lowers the stock by one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The daily offer of the warehouse shop: a few producible items, picked each day (some above the
/// player's level), sold for coins at a markup until the amount on offer is bought or the day ends.
/// </summary>
public class WarehouseDailyStore
{
    public const int OfferedItemsCount = 4;
    public const int PercentItemsNotDiscovered = 25;
    public const float PriceMultiplier = 2f;

    private static WarehouseDailyStore instance;
    public static WarehouseDailyStore Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new WarehouseDailyStore();
            }
            return instance;
        }
    }

    // offered item -> how many are left to buy today
    public Dictionary<WarehouseItemType, int> StoreItems = new Dictionary<WarehouseItemType, int>();
    public TimeObject RefreshTimer;

    public event Action OnDailyStoreRefresh;

    public void Init()
    {
        Clear();
        RefreshStore();
    }

    public void UpdateStep()
    {
        // The timer is null before the first refresh and after Clear, so the next step builds a
        // new offer.
        if (RefreshTimer == null || RefreshTimer.HasFinished)
        {
            RefreshStore();
        }
    }

    public void RefreshStore()
    {
        DateTime today = TimeManager.Today;
        // The seed is year times 1000 plus the day of the year. For example, day 45 of year Y
        // gives Y*1000+45. Since the day of the year is at most 366, each date gets its own seed.
        System.Random rand = new System.Random(today.Year * 1000 + today.DayOfYear);
        StoreItems = WarehouseItemDefinition.GetRandomStoreItemsSelection(OfferedItemsCount, PercentItemsNotDiscovered, PlayerProfile.CurrentPlayer.Level, rand);
        // The timer runs from midnight of today to midnight of the next day on the game clock.
        RefreshTimer = new TimeObject(today, today.AddDays(1));

        if (OnDailyStoreRefresh != null)
        {
            OnDailyStoreRefresh();
        }
    }

    public int GetItemPrice(WarehouseItemType itemType)
    {
        // The base price is doubled and rounded up to whole coins.
        return Mathf.CeilToInt(WarehouseItemDefinition.GetItemPrice(itemType) * PriceMultiplier);
    }

    public int GetItemCount(WarehouseItemType itemType)
    {
        int count;
        // An item that is not on offer gives 0, so CanPurchase rejects it.
        StoreItems.TryGetValue(itemType, out count);
        return count;
    }

    public bool CanPurchase(WarehouseItemType itemType)
    {
        return GetItemCount(itemType) > 0 && Warehouse.PlayerWarehouse.CanAddItem(itemType);
    }

    public bool CanPay(WarehouseItemType itemType)
    {
        return PlayerProfile.CurrentPlayer.CanPay(GetItemPrice(itemType), Currency.Regular);
    }

    public bool TryToPurchase(WarehouseItemType itemType)
    {
        if (!CanPurchase(itemType) || !CanPay(itemType))
        {
            return false;
        }

        PlayerProfile.CurrentPlayer.Pay(GetItemPrice(itemType), Currency.Regular);
        Warehouse.PlayerWarehouse.AddItem(itemType, 1);
        // CanPurchase has already confirmed the key exists with a count above 0, so the decrement
        // does not go below 0.
        StoreItems[itemType]--;
        return true;
    }

    public void Clear()
    {
        StoreItems.Clear();
        RefreshTimer = null;
    }
}
