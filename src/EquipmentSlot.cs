/*
 * Tracks one slot's equipped item and its durability. Init sets the slot type and empties the
 * slot. CanEquip checks the item's warehouse definition against that type, EquipItem stores an
 * accepted item at full durability, and UnequipItem empties the slot. CanBeUsed needs both an item
 * and durability above zero, and SetDurability keeps durability between 0 and MaxDurability.
 */
using UnityEngine;

/// <summary>
/// A slot holding one piece of gear: staff slots take their own kind's staff equipment (Doctor_, Nurse_,
/// Handyman_ items), room slots room equipment.
/// Gear put in comes at full durability and helps only while durability is left.
/// </summary>
public class EquipmentSlot : IEquipmentSlot
{
    public const int MaxDurability = 100;

    private EquipmentSlotType slotType;
    private WarehouseItemType currentEquipment = WarehouseItemType.NONE;
    /// <summary>
    /// Zero whenever the slot is empty; set to MaxDurability on equip.
    /// </summary>
    private int durability;

    public void Init(EquipmentSlotType type)
    {
        slotType = type;
        currentEquipment = WarehouseItemType.NONE;
        durability = 0;
    }

    public EquipmentSlotType GetSlotType()
    {
        return slotType;
    }

    public bool CanEquip(WarehouseItemType itemType)
    {
        WarehouseItemDefinition definition = WarehouseItemDefinition.GetItemDefinition(itemType);
        if (definition == null)
        {
            return false;
        }

        switch (slotType)
        {
            case EquipmentSlotType.Doctor:
            case EquipmentSlotType.Nurse:
            case EquipmentSlotType.Handyman:
                // Staff slots also need the item's enum name to start with the slot name and an
                // underscore, so a Doctor slot takes a Doctor_ item but not a Nurse_ item.
                return definition.IsStaffEquipment && itemType.ToString().StartsWith(slotType + "_");
            case EquipmentSlotType.Room:
            case EquipmentSlotType.RoomPermanent:
                return definition.IsRoomEquipment;
            // Patient and booster slot types accept nothing here.
            default:
                return false;
        }
    }

    public bool EquipItem(WarehouseItemType itemType)
    {
        if (!CanEquip(itemType))
        {
            return false;
        }

        currentEquipment = itemType;
        // Equipping over an existing item replaces it without unequipping first, and durability
        // goes back to full.
        durability = MaxDurability;
        return true;
    }

    public bool UnequipItem()
    {
        if (!HasEquipment())
        {
            return false;
        }

        currentEquipment = WarehouseItemType.NONE;
        durability = 0;
        return true;
    }

    public bool HasEquipment()
    {
        return currentEquipment != WarehouseItemType.NONE;
    }

    public WarehouseItemType GetCurrentEquipment()
    {
        return currentEquipment;
    }

    public bool CanBeUsed()
    {
        return HasEquipment() && durability > 0;
    }

    public int GetMaxDurability()
    {
        return MaxDurability;
    }

    public void SetDurability(int value)
    {
        durability = Mathf.Clamp(value, 0, MaxDurability);
    }
}
