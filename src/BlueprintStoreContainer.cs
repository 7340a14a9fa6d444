using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// This class contains the data to download/upload for the blueprint store.
/// </summary>
public class BlueprintStoreContainer
{
    /// <summary>
    /// The items today's blueprint costs.
    /// </summary>
    [JsonProperty("item_price")]
    public Dictionary<WarehouseItemType, int> ItemPrice;

    /// <summary>
    /// When the offer is renewed.
    /// </summary>
    [JsonProperty("refresh_time")]
    public long RefreshTime;

    [JsonProperty("purchased_today")]
    public bool HasPurchasedToday;

    [JsonConstructor]
    public BlueprintStoreContainer()
    { }

    public BlueprintStoreContainer(BlueprintStore store)
    {
        if (store == null)
            return;

        ItemPrice = new Dictionary<WarehouseItemType, int>(store.ItemPrice);
        HasPurchasedToday = store.HasPurchasedToday;
        if (store.RefreshTimer != null)
            RefreshTime = TimeManager.DateTimeToUnixTimeStamp(store.RefreshTimer.EndTime);
    }

    /// <summary>
    /// Sets the store's offer from the container; a past refresh time renews the offer on the next update.
    /// </summary>
    public void InitBlueprintStore(BlueprintStore store)
    {
        if (store == null || ItemPrice == null)
            return;

        store.ItemPrice = new Dictionary<WarehouseItemType, int>(ItemPrice);
        store.HasPurchasedToday = HasPurchasedToday;
        System.DateTime refreshTime = TimeManager.UnixTimeStampToDateTime(RefreshTime);
        store.RefreshTimer = new TimeObject(refreshTime.AddDays(-1), refreshTime);
    }
}
