/// <summary>
/// Inherits everything from WarehouseProductionSlotUIItem unchanged, under a separate type name.
/// </summary>
public class CraftingProductionSlotUIItem : WarehouseProductionSlotUIItem
{
}
