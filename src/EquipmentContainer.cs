using Newtonsoft.Json;

/// <summary>
/// Saved form of one equipped item (staff equipment, stored room equipment).
/// </summary>
public class EquipmentContainer : DataContainer
{
    [JsonProperty("item")]
    public WarehouseItemType ItemType;

    [JsonConstructor]
    public EquipmentContainer()
    {
    }

    public EquipmentContainer(WarehouseItemType itemType)
    {
        ItemType = itemType;
    }
}
