using System;
using System.Collections.Generic;

/// <summary>
/// The daily trade offer: one blueprint for a few items from the warehouse. The price is picked anew
/// each day (and when the store unlocks), and the blueprint can be bought once per day.
/// </summary>
public class BlueprintStore
{
    public const int PriceItemsCount = 3;

    private static BlueprintStore instance;
    public static BlueprintStore Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new BlueprintStore();
            }
            return instance;
        }
    }

    // warehouse item -> how many of it the blueprint costs
    public Dictionary<WarehouseItemType, int> ItemPrice = new Dictionary<WarehouseItemType, int>();
    public TimeObject RefreshTimer;
    public bool HasPurchasedToday;

    public event Action OnBlueprintStoreRefresh;

    public void Init()
    {
        Clear();
        RefreshOffer();
    }

    public void UpdateStep()
    {
        if (RefreshTimer == null || RefreshTimer.HasFinished)
        {
            RefreshOffer();
        }
    }

    public void RefreshOffer()
    {
        DateTime today = TimeManager.Today;
        ItemPrice = WarehouseItemDefinition.GetRandomStoreItemsSelection(PriceItemsCount, 0, PlayerProfile.CurrentPlayer.Level, new Random());
        HasPurchasedToday = false;
        RefreshTimer = new TimeObject(today, today.AddDays(1));

        if (OnBlueprintStoreRefresh != null)
        {
            OnBlueprintStoreRefresh();
        }
    }

    public void BlueprintStoreBecameUnlocked()
    {
        RefreshOffer();
    }

    public bool CanPay()
    {
        return Warehouse.PlayerWarehouse.ItemStockCheck(ItemPrice);
    }

    public bool CanPurchase()
    {
        return !HasPurchasedToday && Warehouse.PlayerWarehouse.CanAddItem(WarehouseItemType.Misc_Blueprint);
    }

    public bool TryToPurchase()
    {
        if (!CanPurchase() || !CanPay())
        {
            return false;
        }

        Warehouse.PlayerWarehouse.RemoveItems(ItemPrice);
        Warehouse.PlayerWarehouse.AddItem(WarehouseItemType.Misc_Blueprint, 1);
        HasPurchasedToday = true;
        return true;
    }

    public void Clear()
    {
        ItemPrice.Clear();
        RefreshTimer = null;
        HasPurchasedToday = false;
    }
}
