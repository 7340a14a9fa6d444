using UnityEngine;

/// <summary>
/// The booster slot of a patient's panel: a patient booster item put in it is used up at once on
/// the patient, giving back health and happiness (a VIP also has his visit boosted).
/// </summary>
public class PatientBoosterSlot : IEquipmentSlot
{
    private Patient patient;

    public void Init(Patient patient)
    {
        this.patient = patient;
    }

    public Patient GetPatient()
    {
        return patient;
    }

    public EquipmentSlotType GetSlotType()
    {
        return EquipmentSlotType.PatientBooster;
    }

    public bool CanEquip(WarehouseItemType itemType)
    {
        return WarehouseItemDefinition.IsItemPatientBoost(itemType);
    }

    public bool EquipItem(WarehouseItemType itemType)
    {
        if (patient == null || !CanEquip(itemType) || Warehouse.PlayerWarehouse.GetItemStocks(itemType) <= 0)
        {
            return false;
        }

        Warehouse.PlayerWarehouse.RemoveItem(itemType, 1);
        CityEventManager.ItemGiven(itemType);
        patient.Health += patient.MaxHealth * WarehouseItemDefinition.GetPatientEffectiveHealthBonus(itemType);
        patient.Happiness += patient.MaxHappiness * WarehouseItemDefinition.GetPatientEffectiveHappinessBonus(itemType);
        if (patient.VipData != null)
        {
            patient.VipData.ApplyVipBooster();
        }
        VFXManager.Instance.CreateWorldParticles(patient.Position + new Vector3(0f, 0.5f, 0f), WorldVFXType.PatientBoosterPositive);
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
        return patient != null;
    }

    public int GetMaxDurability()
    {
        return 0;
    }

    public void SetDurability(int value)
    {
    }
}
