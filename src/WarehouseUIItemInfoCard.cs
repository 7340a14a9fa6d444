/*
 * Card with the details of one warehouse item: name, image, how many the player owns and, for
 * equipment, the bonuses it gives.
 */
public class WarehouseUIItemInfoCard : EquipmentUIItem
{
    public override void Refresh()
    {
        base.Refresh();
        if (ItemType != WarehouseItemType.NONE)
        {
            RefreshPersonEffects(null);
        }
    }
}
