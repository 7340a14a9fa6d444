/*
 * Row data of the equipment lists: the warehouse item a cell shows.
 */
public class WarehouseUIItemData
{
    public WarehouseItemType ItemType;

    public WarehouseUIItemData(WarehouseItemType itemType)
    {
        ItemType = itemType;
    }
}
