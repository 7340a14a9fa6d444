/*
 * Keeps the hospital-wide booster state in a lazily created singleton. Timed booster slots are
 * folded into four summary values that other code reads, and an instant-booster path adds health
 * and happiness to matching patients at once. The summary values are only current after
 * UpdateActiveGlobalEffects, which runs when a booster starts or ends and after a save is loaded.
 */
using System.Collections.Generic;
using UnityEngine;

public class HospitalGlobalEffects
{
    private static HospitalGlobalEffects instance = null;

    /// <summary>
    /// Created on first access. Clear empties the timed slots but keeps the same instance.
    /// </summary>
    public static HospitalGlobalEffects Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new HospitalGlobalEffects();
            }

            return instance;
        }
    }

    public GlobalBoosterSlotComponent TimedBoosterSlots;
    public GlobalInstantBoosterSlot InstantBoosterSlot;

    public HospitalGlobalEffects()
    {
        TimedBoosterSlots = new GlobalBoosterSlotComponent(1);
        InstantBoosterSlot = new GlobalInstantBoosterSlot();
    }

    public void Clear()
    {
        TimedBoosterSlots.Clear();
    }

    /// <summary>
    /// Returns all four summary values to neutral, so UpdateActiveGlobalEffects rebuilds them from
    /// scratch rather than adding onto old totals.
    /// </summary>
    private void ResetGlobalEffects()
    {
        PatientHealthBoost = 0f;
        PatientHappinessBoost = 0f;
        PatientHappinessLossBlocked = false;
        StaffEnergyLossBlocked = false;
    }

    public float PatientHealthBoost { get; private set; }
    public float PatientHappinessBoost { get; private set; }
    public bool PatientHappinessLossBlocked { get; private set; }
    public bool StaffEnergyLossBlocked { get; private set; }

    public void UpdateStep()
    {
        TimedBoosterSlots.UpdateStep();
    }

    public bool AreInstantBoostersUnlocked()
    {
        // Instant boosters need player level 12 or higher; timed boosters below need level 15 or
        // higher.
        return PlayerProfile.CurrentPlayer.Level >= 12;
    }

    public bool AreTimedBoostersUnlocked()
    {
        return PlayerProfile.CurrentPlayer.Level >= 15;
    }

    public void BoosterStarted(WarehouseItemType boosterType)
    {
        // The booster type is not used here; every start or end recomputes all effects from the
        // slots.
        UpdateActiveGlobalEffects();
    }

    public void BoosterEnded(WarehouseItemType boosterType)
    {
        UpdateActiveGlobalEffects();
    }

    public void UpdateActiveGlobalEffects()
    {
        ResetGlobalEffects();

        // Slots that are inactive, or whose equipment has no booster definition, are skipped. The
        // level comes from ResearchCraftManager, and positive boosts are summed, so two active
        // slots giving 0.1 and 0.2 health yield 0.3. Each block flag becomes true if any active
        // booster's definition sets it, whether or not a level definition was found.
        for (int i = 0; i < TimedBoosterSlots.BoosterSlots.Count; i++)
        {
            GlobalTimedBoosterSlot boosterSlot = TimedBoosterSlots.BoosterSlots[i];

            if (!boosterSlot.IsActive) continue;

            GlobalBoosterDefinition boosterDefinition = GlobalBoosterDefinition.GetBoosterEffects(boosterSlot.GetCurrentEquipment());

            if (boosterDefinition == null) continue;

            int boosterLevel = ResearchCraftManager.Instance.GetBoosterLevel(boosterSlot.GetCurrentEquipment());
            GlobalBoosterLevelDefinition boosterLevelDefinition = GlobalBoosterDefinition.GetGlobalBoosterLevelDefinition(boosterSlot.GetCurrentEquipment(), boosterLevel);

            if (boosterLevelDefinition != null)
            {
                if (boosterLevelDefinition.PatientHealthTimedBoost > 0f)
                {
                    PatientHealthBoost += boosterLevelDefinition.PatientHealthTimedBoost;
                }

                if (boosterLevelDefinition.PatientHappinessTimedBoost > 0f)
                {
                    PatientHappinessBoost += boosterLevelDefinition.PatientHappinessTimedBoost;
                }
            }

            if (boosterDefinition.BlockPatientHappinessLoss)
            {
                PatientHappinessLossBlocked = true;
            }

            if (boosterDefinition.BlockStaffEnergyLoss)
            {
                StaffEnergyLossBlocked = true;
            }
        }
    }

    public void ApplyInstantBooster(WarehouseItemType boosterType)
    {
        // None does nothing. The health and happiness amounts depend on the booster's crafted
        // level from ResearchCraftManager.
        if (boosterType == WarehouseItemType.None) return;
        int boosterLevel = ResearchCraftManager.Instance.GetBoosterLevel(boosterType);
        float healthBoost = GlobalBoosterDefinition.GetPatientInstantHealthBoost(boosterType, boosterLevel);
        float happinessBoost = GlobalBoosterDefinition.GetPatientInstantHappinessBoost(boosterType, boosterLevel);
        List<Patient> targetedPatients = GetInstantBoosterTargetedPatients(boosterType);
        ApplyBoostToPatients(targetedPatients, healthBoost, happinessBoost);
    }

    public List<Patient> GetInstantBoosterTargetedPatients(WarehouseItemType boosterType)
    {
        List<IllnessType> targetIllnesses = GlobalBoosterDefinition.GetInstantBoosterIllnesses(boosterType);
        List<Patient> potentialTargets = new List<Patient>();
        if (targetIllnesses != null)
        {
            for (int i = 0; i < targetIllnesses.Count; i++)
            {
                potentialTargets.AddRange(PersonManager.GetPatientsWithIllness(targetIllnesses[i]));
            }
        }

        // VIP patients are removed walking backwards, so RemoveAt never shifts an unvisited entry
        // into an index already passed. A booster with no listed illnesses yields an empty list.
        for (int i = potentialTargets.Count - 1; i >= 0; i--)
        {
            if (potentialTargets[i].PatientClass == PatientClass.Vip)
            {
                potentialTargets.RemoveAt(i);
            }
        }

        return potentialTargets;
    }

    private void ApplyBoostToPatients(List<Patient> patients, float healthBoost, float happinessBoost)
    {
        // Returns without effect when there are no patients or both boosts are zero. Otherwise
        // each non-null patient gets both boosts added, plus a particle effect half a unit above
        // its position.
        if (patients == null || patients.Count == 0 || (healthBoost == 0f && happinessBoost == 0f)) return;

        for (int i = 0; i < patients.Count; i++)
        {
            Patient item = patients[i];
            if (item != null)
            {
                item.Health += healthBoost;
                item.Happiness += happinessBoost;
                VFXManager.Instance.CreateWorldParticles(item.Position + new Vector3(0f, 0.5f, 0f), WorldVFXType.PatientBoosterPositive);
            }
        }
    }
}
