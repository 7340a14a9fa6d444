/// <summary>
/// The booster slot of the staff panel: a staff booster item put in it is used up at once on the
/// selected staff member, giving back energy (supplies for a handyman) and happiness.
/// </summary>
public class StaffBoosterSlot : IEquipmentSlot
{
    private Staff staff;

    public void Init(Staff staff)
    {
        this.staff = staff;
    }

    public Staff GetStaff()
    {
        return staff;
    }

    public EquipmentSlotType GetSlotType()
    {
        return EquipmentSlotType.StaffBooster;
    }

    public bool CanEquip(WarehouseItemType itemType)
    {
        return WarehouseItemDefinition.IsItemStaffBoost(itemType);
    }

    public bool EquipItem(WarehouseItemType itemType)
    {
        if (staff == null || !CanEquip(itemType) || Warehouse.PlayerWarehouse.GetItemStocks(itemType) <= 0)
        {
            return false;
        }

        Warehouse.PlayerWarehouse.RemoveItem(itemType, 1);
        CityEventManager.ItemGiven(itemType);

        Handyman handy = staff as Handyman;
        if (handy != null)
        {
            handy.Supplies += handy.GetMaxSupplies() * WarehouseItemDefinition.GetEffectiveStaffEnergyBonus(itemType, handy.GetMaxSupplies());
        }
        else
        {
            int totalStamina = staff.GetTotalStamina();
            staff.CurrentEnergy += totalStamina * WarehouseItemDefinition.GetEffectiveStaffEnergyBonus(itemType, totalStamina);
        }
        staff.Happiness += staff.MaxHappiness * WarehouseItemDefinition.GetStaffEffectiveHappinessBonus(itemType);
        return true;
    }

    // the booster is used up when put in, so the slot stays empty
    public bool UnequipItem()
    {
        return true;
    }

    public bool HasEquipment()
    {
        return false;
    }

    public WarehouseItemType GetCurrentEquipment()
    {
        return WarehouseItemType.NONE;
    }

    public bool CanBeUsed()
    {
        return staff != null;
    }

    public int GetMaxDurability()
    {
        return 0;
    }

    public void SetDurability(int value)
    {
    }
}
