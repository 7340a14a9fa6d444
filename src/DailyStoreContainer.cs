using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// This class contains the data to download/upload for the warehouse daily store.
/// </summary>
public class DailyStoreContainer
{
    /// <summary>
    /// The items on offer today and how many of each are left.
    /// </summary>
    [JsonProperty("store_items")]
    public Dictionary<WarehouseItemType, int> StoreItems;

    /// <summary>
    /// When the offer is renewed.
    /// </summary>
    [JsonProperty("refresh_time")]
    public long RefreshTime;

    [JsonConstructor]
    public DailyStoreContainer()
    { }

    public DailyStoreContainer(WarehouseDailyStore store)
    {
        if (store == null)
            return;

        StoreItems = new Dictionary<WarehouseItemType, int>(store.StoreItems);
        if (store.RefreshTimer != null)
            RefreshTime = TimeManager.DateTimeToUnixTimeStamp(store.RefreshTimer.EndTime);
    }

    /// <summary>
    /// Sets the store's offer and refresh time from the container; a past refresh time renews the offer on the next update.
    /// </summary>
    public void InitDailyStore(WarehouseDailyStore store)
    {
        if (store == null || StoreItems == null)
            return;

        store.StoreItems = new Dictionary<WarehouseItemType, int>(StoreItems);
        System.DateTime refreshTime = TimeManager.UnixTimeStampToDateTime(RefreshTime);
        store.RefreshTimer = new TimeObject(refreshTime.AddDays(-1), refreshTime);
    }
}
