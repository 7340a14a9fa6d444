using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Saved state of a staff member (and of a candidate in the hiring lists): looks, stats,
/// energy and rest, the assigned room and the equipped items.
/// </summary>
public abstract class StaffContainer : PersonContainer
{
    // hiring price: a base plus a price for each attribute point
    private const int HireCostBase = 50;
    private const int HireCostPerAttributePoint = 25;

    [JsonProperty("model_variation", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public int ModelVariation;

    [JsonProperty("skill")]
    public int Skill;

    [JsonProperty("charisma")]
    public int Charisma;

    [JsonProperty("stamina")]
    public int Stamina;

    [JsonProperty("energy")]
    public float CurrentEnergy;

    [JsonProperty("rest_end", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public long RestEndTime;

    [JsonProperty("assigned_room_id", NullValueHandling = NullValueHandling.Ignore)]
    public long? AssignedRoomId;

    [JsonProperty("equipment", NullValueHandling = NullValueHandling.Ignore)]
    public List<EquipmentContainer> Equipment;

    public StaffContainer()
    {
    }

    public StaffContainer(Staff staff) : base(staff)
    {
        if (staff == null) {
            return;
        }

        ModelVariation = staff.ModelVariation;
        Skill = staff.Skill;
        Charisma = staff.Charisma;
        // Stamina reads with the base bonus added; store the staff member's own value
        Stamina = staff.Stamina - HossimSettings.BaseStaminaBonus;
        CurrentEnergy = staff.CurrentEnergy;

        if (staff.IsResting && staff.RestTimer != null) {
            RestEndTime = TimeManager.DateTimeToUnixTimeStamp(staff.RestTimer.EndTime);
        }

        if (staff.AssignedRoom != null) {
            AssignedRoomId = staff.AssignedRoom.ItemId;
        }

        if (staff.EquipmentSlots != null) {
            Equipment = new List<EquipmentContainer>();
            for (int i = 0; i < staff.EquipmentSlots.Count; i++) {
                IEquipmentSlot slot = staff.EquipmentSlots[i];
                if (slot != null && slot.HasEquipment()) {
                    Equipment.Add(new EquipmentContainer(slot.GetCurrentEquipment()));
                }
            }
        }
    }

    [JsonIgnore]
    public abstract PersonType PersonType { get; }

    public virtual string GetName()
    {
        return Name;
    }

    public virtual int GetPortraitIndex()
    {
        return 0;
    }

    public override Sprite GetPortrait()
    {
        return PersonManager.GetStaffPortrait(PersonType, Gender, GetPortraitIndex());
    }

    public int GetStaffCost()
    {
        return HireCostBase + HireCostPerAttributePoint * (Skill + Charisma + Stamina);
    }

    public Currency GetStaffCurrency()
    {
        return Currency.Regular;
    }

    public List<WarehouseItemType> GetEquipmentItems()
    {
        List<WarehouseItemType> items = new List<WarehouseItemType>();
        if (Equipment != null) {
            for (int i = 0; i < Equipment.Count; i++) {
                items.Add(Equipment[i].ItemType);
            }
        }
        return items;
    }

    /// <summary>
    /// Rolls the stats of a new candidate: the higher the player level, the higher the stats can be.
    /// New staff starts fully happy and rested.
    /// </summary>
    protected static void AssignRandomStaffStats(StaffContainer container, int level)
    {
        int min = HossimSettings.MinStaffAttribute;
        int max = Mathf.Clamp(min + level, min, HossimSettings.MaxStaffAttribute);

        container.Skill = Random.Range(min, max + 1);
        container.Charisma = Random.Range(min, max + 1);
        container.Stamina = Random.Range(min, max + 1);
        container.Happiness = (int)HossimSettings.MaxStaffHappiness;
        container.CurrentEnergy = container.Stamina + HossimSettings.BaseStaminaBonus;
    }

    /// <summary>
    /// Creates the staff member in the hospital from this container.
    /// </summary>
    public abstract Staff CreateStaffFromContainer(bool loadedFromServer = false);

    public override void InitPerson(Person person)
    {
        base.InitPerson(person);
        Staff staff = person as Staff;
        if (staff == null) {
            return;
        }

        // a loaded id must not be handed out again to a new person
        if (ItemId >= Person.IdGenerator) {
            Person.IdGenerator = ItemId + 1;
        }

        staff.ModelVariation = ModelVariation;
        staff.Skill = Skill;
        staff.Charisma = Charisma;
        staff.Stamina = Stamina;
        InitStaffEquipment(staff);
        staff.CurrentEnergy = staff.GetTotalStamina();
    }

    protected abstract void InitStaffEquipment(Staff staff);
}
