/// <summary>
/// A slot that holds one warehouse item as equipment (staff, room or booster slots).
/// </summary>
public interface IEquipmentSlot
{
    EquipmentSlotType GetSlotType();

    bool CanEquip(WarehouseItemType itemType);

    bool EquipItem(WarehouseItemType itemType);

    bool UnequipItem();

    bool HasEquipment();

    WarehouseItemType GetCurrentEquipment();

    bool CanBeUsed();

    int GetMaxDurability();

    void SetDurability(int value);
}
