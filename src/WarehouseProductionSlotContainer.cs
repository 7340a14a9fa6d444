using Newtonsoft.Json;

/// <summary>
/// This class contains the data of a warehouse production slot.
/// </summary>
public class WarehouseProductionSlotContainer
{
    /// <summary>
    /// The type of the item in warehouse.
    /// </summary>
    [JsonProperty("item_type")]
    public WarehouseItemType ItemType;

    /// <summary>
    /// The time left for the item to be produced.
    /// </summary>
    [JsonProperty("production_time")]
    public long ProductionTime; 

    [JsonConstructor]
    public WarehouseProductionSlotContainer()
    { }

    public WarehouseProductionSlotContainer(WarehouseProductionSlot slot)
    {
        if (slot == null)
            return;

        ItemType = slot.ItemType;
        ProductionTime = TimeManager.DateTimeToUnixTimeStamp(slot.GetEndTime());
    }

    /// <summary>
    /// Sets the warehouse production slot according to the data in container.
    /// </summary>
    public void InitSlot(WarehouseProductionSlot slot)
    {
        if (slot == null)
            return;

        slot.ItemType = ItemType;
        slot.InitTimer(TimeManager.UnixTimeStampToDateTime(ProductionTime));
    }
}
