using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Where all the effects for the global boosters are defined
/// </summary>
public class GlobalBoosterDefinition
{

    public bool BlockPatientHappinessLoss;

    public bool BlockStaffEnergyLoss;

    public bool IsTimedBooster;

    public bool IsInstantBooster;

    /// <summary>
    /// List of all illnesses that will be cured instantly after use
    /// </summary>
    public List<IllnessType> TargetIllnesses;

    public List<GlobalBoosterLevelDefinition> LevelDefinitions;
    private GlobalBoosterDefinition(bool isTimed, bool blocksStaffEnergyLoss = false, bool blocksPatientHappinessLoss = false, List<IllnessType> targetIllnesses = null,
        List<GlobalBoosterLevelDefinition> levelDefinitions = null)
    {
        IsTimedBooster = isTimed;
        IsInstantBooster = !isTimed;
        BlockStaffEnergyLoss = blocksStaffEnergyLoss;
        BlockPatientHappinessLoss = blocksPatientHappinessLoss;
        TargetIllnesses = targetIllnesses;

        if (TargetIllnesses == null)
            TargetIllnesses = new List<IllnessType>();

        LevelDefinitions = levelDefinitions;

        if (LevelDefinitions == null)
            LevelDefinitions = new List<GlobalBoosterLevelDefinition>();
    }

    //5 - Ginger Tea
    //Illnesses: Common cold, Flu, Sinus Disease
    private static readonly GlobalBoosterDefinition gingerTeaDef =
        new GlobalBoosterDefinition(false, false, false,
            new List<IllnessType>()
            {
                IllnessType.CommonCold,
                IllnessType.Flu,
                IllnessType.SinusDisease
            },
            new List<GlobalBoosterLevelDefinition>() { new GlobalBoosterLevelDefinition(20f, 12f), new GlobalBoosterLevelDefinition(25f, 15f) });

    //25 - Vitamin Complex
    //Illnesses: Fixes high blood sugar, anemia, kidney disease
    private static readonly GlobalBoosterDefinition vitaminComplex =
        new GlobalBoosterDefinition(false, false, false,
            new List<IllnessType>()
            {
                IllnessType.HighBloodSugar,
                IllnessType.Anemia,
                IllnessType.KidneyDisease
            },
            new List<GlobalBoosterLevelDefinition>() {
                new GlobalBoosterLevelDefinition(25f, 15f),
                new GlobalBoosterLevelDefinition(28f, 18f),
                new GlobalBoosterLevelDefinition(30f, 20f),
                new GlobalBoosterLevelDefinition(35f, 23f),
                new GlobalBoosterLevelDefinition(39f, 28f)
            });

    //33 - Corticosteroids
    //Illnesses: Skin Rash, Allergy, Laryngitis, Coronary Artery
    private static readonly GlobalBoosterDefinition corticosteroids =
        new GlobalBoosterDefinition(false, false, false,
            new List<IllnessType>()
            {
                IllnessType.SkinRash,
                IllnessType.Allergy,
                IllnessType.Laryngitis,
                IllnessType.CoronaryArtery
            },
            new List<GlobalBoosterLevelDefinition>() {
                new GlobalBoosterLevelDefinition(25f, 15f),
                new GlobalBoosterLevelDefinition(28f, 18f) });

    //39 - Advanced Antibiotics
    //Illnesses: Lung disease, Tuberculosis, Pneumonia, Pulmonary Fibrosis
    private static readonly GlobalBoosterDefinition advancedAntibiotics =
        new GlobalBoosterDefinition(false, false, false,
            new List<IllnessType>()
            {
                IllnessType.LungDisease,
                IllnessType.Tuberculosis,
                IllnessType.Pneumonia,
                IllnessType.PulmonaryFibrosis
            },
            new List<GlobalBoosterLevelDefinition>() { new GlobalBoosterLevelDefinition(30f, 20f), new GlobalBoosterLevelDefinition(33f, 23f) });

    //43 - Anaesthetic
    //Illnesses: Sprained Wrist, Sprained Ankle, Fractured Rib, Fractured Nose
    private static readonly GlobalBoosterDefinition anaesthetic =
        new GlobalBoosterDefinition(false, false, false,
            new List<IllnessType>()
            {
                IllnessType.SprainedWrist,
                IllnessType.SprainedAnkle,
                IllnessType.FracturedRib,
                IllnessType.FracturedNose,
            },
            new List<GlobalBoosterLevelDefinition>() {
                new GlobalBoosterLevelDefinition(25f, 15f ),
                new GlobalBoosterLevelDefinition(28f, 18f) });

    //46 - Beta Blockers
    //Illnesses: Arrhythmia, Enlarged Heart, Atherosclerosis , Heart Valve Problem
    private static readonly GlobalBoosterDefinition betaBlockers =
        new GlobalBoosterDefinition(false, false, false,
            new List<IllnessType>()
            {
                IllnessType.Arrhythmia,
                IllnessType.EnlargedHeart,
                IllnessType.Atherosclerosis,
                IllnessType.HeartValveProblem
            },
            new List<GlobalBoosterLevelDefinition>() { new GlobalBoosterLevelDefinition(25f, 15f), new GlobalBoosterLevelDefinition(28f, 18f) });

    //49 - REM Booster
    //Illnesses: Insomnia, Glaucoma, Keloid Scar
    private static readonly GlobalBoosterDefinition remBooster =
        new GlobalBoosterDefinition(false, false, false,
            new List<IllnessType>()
            {
                IllnessType.Insomnia,
                IllnessType.Glaucoma,
                IllnessType.KeloidScar
            },
            new List<GlobalBoosterLevelDefinition>() { new GlobalBoosterLevelDefinition(25f, 15f), new GlobalBoosterLevelDefinition(28f, 18f) });

    //52 - Diazepam
    //Illnesses: Anxiety, Paranoia, Cataract
    private static readonly GlobalBoosterDefinition diazepam =
        new GlobalBoosterDefinition(false, false, false,
            new List<IllnessType>()
            {
                IllnessType.Anxiety,
                IllnessType.Paranoia,
                IllnessType.Cataract,
            },
            new List<GlobalBoosterLevelDefinition>() { new GlobalBoosterLevelDefinition(25f, 15f), new GlobalBoosterLevelDefinition(28f, 18f) });

    //60 - Rehydration Elixir
    //Illnesses: Intoxication, Diarrhea, Gallstones
    private static readonly GlobalBoosterDefinition rehydrationElixir =
        new GlobalBoosterDefinition(false, false, false,
            new List<IllnessType>()
            {
               IllnessType.Intoxication,
               IllnessType.Diarrhea,
               IllnessType.Gallstones
            },
            new List<GlobalBoosterLevelDefinition>() { new GlobalBoosterLevelDefinition(25f, 15f), new GlobalBoosterLevelDefinition(28f, 18f) });

    //63 - Super Antibiotics
    //Illnesses: Appendicitis, Dermatitis, Skin Infection
    private static readonly GlobalBoosterDefinition superAntibiotics =
        new GlobalBoosterDefinition(false, false, false,
            new List<IllnessType>()
            {
                IllnessType.Appendicitis,
                IllnessType.Dermatitis,
                IllnessType.SkinInfection,
            },
            new List<GlobalBoosterLevelDefinition>() { new GlobalBoosterLevelDefinition(25f, 15f), new GlobalBoosterLevelDefinition(28f, 18f) });

    //66 - Calcium Blockers
    //Illnesses: Prinzmetal 's Angina, Astigmatism, Thyroiditis , Thrombus
    private static readonly GlobalBoosterDefinition calciumBlockers =
        new GlobalBoosterDefinition(false, false, false,
            new List<IllnessType>()
            {
                IllnessType.Prinzmetal,
                IllnessType.Astigmatism,
                IllnessType.Thyroiditis,
                IllnessType.Thrombus
            },
            new List<GlobalBoosterLevelDefinition>() { new GlobalBoosterLevelDefinition(25f, 15f), new GlobalBoosterLevelDefinition(28f, 18f) });

    //69 - Immunobooster
    //Level 1: Patient Health boosted by 10% for 4h
    //Level 2: Patient Health boosted by 20% for 5h
    private static readonly GlobalBoosterDefinition immunobooster =
        new GlobalBoosterDefinition(true, false, false,
            levelDefinitions: new List<GlobalBoosterLevelDefinition>() { new GlobalBoosterLevelDefinition(0, 0, 0.10f, 0, duration: 4 * 3600), new GlobalBoosterLevelDefinition(0, 0, 0.20f, 0, duration: 5 * 3600) });

    //71 - Caffeine Extract
    //Level 1: Block energy loss for 1h
    //Level 2: Block energy loss for 2h
    private static readonly GlobalBoosterDefinition caffeineExtract =
        new GlobalBoosterDefinition(isTimed: true, blocksStaffEnergyLoss: true, false,
            levelDefinitions: new List<GlobalBoosterLevelDefinition>() { new GlobalBoosterLevelDefinition(0f, 0f, 0, duration: 1 * 3600), new GlobalBoosterLevelDefinition(0, 0, 0, 0, 60 * 2 * 60) });

    //72 - Neurostimulant
    //Level 1: Patient Happiness and Health boosted by 15% for 6h
    //Level 2: Patient Happiness and Health boosted by 20% for 7h
    private static readonly GlobalBoosterDefinition neurostimulant =
        new GlobalBoosterDefinition(isTimed: true, blocksStaffEnergyLoss: false, false,
            levelDefinitions: new List<GlobalBoosterLevelDefinition>() { new GlobalBoosterLevelDefinition(0f, 0f, 0.15f, 0.15f, duration: 6 * 3600), new GlobalBoosterLevelDefinition(0f, 0f, 0.20f, 0.20f, duration: 7 * 3600) });

    //76 - Reinvigorating Elixir
    //Block energy loss for 2h
    //Block energy loss for 3h
    private static readonly GlobalBoosterDefinition reinvigoratingElixir =
        new GlobalBoosterDefinition(isTimed: true, blocksStaffEnergyLoss: true, false,
            levelDefinitions: new List<GlobalBoosterLevelDefinition>() { new GlobalBoosterLevelDefinition(0, 0, 0, 0, duration: 2 * 3600), new GlobalBoosterLevelDefinition(0, 0, 0, 0, duration: 3 * 3600) });

    //80 - Omega 3
    //Patient Happiness loss prevented for 1h
    //Patient Happiness loss prevented for 2h
    private static readonly GlobalBoosterDefinition omega3 =
        new GlobalBoosterDefinition(isTimed: true, blocksStaffEnergyLoss: false, true,
            levelDefinitions: new List<GlobalBoosterLevelDefinition>() { new GlobalBoosterLevelDefinition(0, 0, 0, 0, duration: 1 * 3600), new GlobalBoosterLevelDefinition(0, 0, 0, 0, duration: 2 * 3600) });

    //83 - Amino Acids
    //Boosts health by 40% for 1h
    //Boosts health by 50% for 2h
    private static readonly GlobalBoosterDefinition aminoAcidBooster =
        new GlobalBoosterDefinition(true, false, false,
            levelDefinitions: new List<GlobalBoosterLevelDefinition>() { new GlobalBoosterLevelDefinition(0, 0, 0.40f, 0, duration: 1 * 3600), new GlobalBoosterLevelDefinition(0, 0, 0.50f, 0, duration: 2 * 3600) });

    // We keep a dictionary of all the booster and their corresponding values rather than call them using WarehouseItemTypes directly because the global boosters also have gems and are used as such.
    // We don't want to limit gems by category, and we don't want to constantly check in GetBoosterEffects if the item is actually a gem => don't have the flexibility to change the global booster ids wherever we want, i.e. mixing global boosters with gems in the same interval.
    private static Dictionary<WarehouseItemType, GlobalBoosterDefinition> boosterDefinitions = new Dictionary<WarehouseItemType, GlobalBoosterDefinition>()
        {
            //Have a dictionary of item types => booster level definitions
            { WarehouseItemType.Craft_BoosterTea, gingerTeaDef},
            { WarehouseItemType.Craft_Corticosteroids, corticosteroids},
            { WarehouseItemType.Craft_VitaminComplex, vitaminComplex},
            { WarehouseItemType.Craft_AdvancedAntibiotics, advancedAntibiotics},
            { WarehouseItemType.Craft_Anaesthetic, anaesthetic},
            { WarehouseItemType.Craft_BetaBlocker, betaBlockers},
            { WarehouseItemType.Craft_REMBooster, remBooster},
            { WarehouseItemType.Craft_Diazepam, diazepam},
            { WarehouseItemType.Craft_RehydrationElixir, rehydrationElixir},
            { WarehouseItemType.Craft_SuperAntibiotics, superAntibiotics},
            { WarehouseItemType.Craft_CalciumBlockers, calciumBlockers},
            { WarehouseItemType.Craft_Immunobooster, immunobooster},
            { WarehouseItemType.Craft_CaffeineExtract, caffeineExtract},
            { WarehouseItemType.Craft_Neurostimulant, neurostimulant},
            { WarehouseItemType.Craft_ReinvigoratingElixir, reinvigoratingElixir},
            { WarehouseItemType.Craft_Omega3, omega3},
            { WarehouseItemType.Craft_AminoAcids, aminoAcidBooster }
        };


    /// <summary>
    /// Get booster by type
    /// </summary>
    /// <param name="boosterType"></param>
    /// <returns></returns>
    public static GlobalBoosterDefinition GetBoosterEffects(WarehouseItemType boosterType)
    {
        if (boosterDefinitions != null && boosterDefinitions.ContainsKey(boosterType))
            return boosterDefinitions[boosterType];
        else
            return null;
    }
    /// <summary>
    /// This represents how much the item is going to boost patient health. We return 0 if the item does not cause any health or happiness effects.
    /// The boostPercentage is a value between 0 and 1.
    /// We return the percentage for the item level received. If boosterLevel exceeds the number of levels the booster has, we clamp it to just get the last known level's multiplier.
    /// </summary>
    /// <param name="itemType"></param>
    /// <param name="boosterLevel"></param>
    /// <returns></returns>
    public static float GetPatientHealthBoost(WarehouseItemType itemType, int boosterLevel)
    {
        GlobalBoosterDefinition globalBoosterEffect = GetBoosterEffects(itemType);
        if (globalBoosterEffect == null)
        {
            return 0;
        }
        else
        {

            if (boosterLevel >= globalBoosterEffect.LevelDefinitions.Count && globalBoosterEffect.LevelDefinitions.Count > 0)
            {
                //We'll assume the last level for the booster is the greater one, so if the booster level exceeds the settings, we'll just return the last level
                return globalBoosterEffect.LevelDefinitions[globalBoosterEffect.LevelDefinitions.Count - 1].PatientHealthTimedBoost;
            }
            else if (boosterLevel >= 0 && boosterLevel < globalBoosterEffect.LevelDefinitions.Count)
            {
                return globalBoosterEffect.LevelDefinitions[boosterLevel].PatientHealthTimedBoost;
            }
            else
            {
                return 0;
            }
        }
    }

    public static float GetPatientHappinessBoost(WarehouseItemType itemType, int boosterLevel)
    {
        GlobalBoosterDefinition globalBoosterEffect = GetBoosterEffects(itemType);

        if (globalBoosterEffect == null)
        {
            return 0;
        }
        else
        {
            if (boosterLevel >= globalBoosterEffect.LevelDefinitions.Count && globalBoosterEffect.LevelDefinitions.Count > 0)
            {
                //We'll assume the last level for the booster is the greater one, so if the booster level exceeds the settings, we'll just return the last level
                return globalBoosterEffect.LevelDefinitions[globalBoosterEffect.LevelDefinitions.Count - 1].PatientHappinessTimedBoost;
            }
            else if (boosterLevel >= 0 && boosterLevel < globalBoosterEffect.LevelDefinitions.Count)
            {
                return globalBoosterEffect.LevelDefinitions[boosterLevel].PatientHappinessTimedBoost;
            }
            else
            {
                return 0;
            }
        }
    }

    public static bool GetDoesBoosterBlockStaffEnergyLoss(WarehouseItemType itemType)
    {
        GlobalBoosterDefinition globalBoosterEffect = GetBoosterEffects(itemType);

        if (globalBoosterEffect == null)
            return false;

        return globalBoosterEffect.BlockStaffEnergyLoss;
    }

    public static float GetPatientInstantHappinessBoost(WarehouseItemType itemType, int boosterLevel)
    {
        GlobalBoosterDefinition globalBoosterEffect = GetBoosterEffects(itemType);
        if (globalBoosterEffect == null)
        {
            return 0;
        }
        else
        {

            if (boosterLevel >= globalBoosterEffect.LevelDefinitions.Count && globalBoosterEffect.LevelDefinitions.Count > 0)
            {
                //We'll assume the last level for the booster is the greater one, so if the booster level exceeds the settings, we'll just return the last level
                return globalBoosterEffect.LevelDefinitions[globalBoosterEffect.LevelDefinitions.Count - 1].PatientHappinessInstantBoost;
            }
            else if (boosterLevel >= 0 && boosterLevel < globalBoosterEffect.LevelDefinitions.Count)
            {
                return globalBoosterEffect.LevelDefinitions[boosterLevel].PatientHappinessInstantBoost;
            }
            else
            {
                return 0;
            }
        }
    }

    public static float GetPatientInstantHealthBoost(WarehouseItemType itemType, int boosterLevel)
    {
        GlobalBoosterDefinition globalBoosterEffect = GetBoosterEffects(itemType);
        if (globalBoosterEffect == null)
        {
            return 0;
        }
        else
        {
            if (boosterLevel >= globalBoosterEffect.LevelDefinitions.Count && globalBoosterEffect.LevelDefinitions.Count > 0)
            {
                //We'll assume the last level for the booster is the greater one, so if the booster level exceeds the settings, we'll just return the last level
                return globalBoosterEffect.LevelDefinitions[globalBoosterEffect.LevelDefinitions.Count - 1].PatientHealthInstantBoost;
            }
            else if (boosterLevel >= 0 && boosterLevel < globalBoosterEffect.LevelDefinitions.Count)
            {
                return globalBoosterEffect.LevelDefinitions[boosterLevel].PatientHealthInstantBoost;
            }
            else
            {
                return 0;
            }
        }
    }

    public static GlobalBoosterLevelDefinition GetGlobalBoosterLevelDefinition(WarehouseItemType itemType, int boosterLevel)
    {
        GlobalBoosterDefinition globalBoosterLevelDef = GetBoosterEffects(itemType);

        if (globalBoosterLevelDef == null)
        {
            return null;
        }
        else
        {
            if (boosterLevel >= globalBoosterLevelDef.LevelDefinitions.Count && globalBoosterLevelDef.LevelDefinitions.Count > 0)
            {
                //We'll assume the last level for the booster is the greater one, so if the booster level exceeds the settings, we'll just return the last level
                return globalBoosterLevelDef.LevelDefinitions[globalBoosterLevelDef.LevelDefinitions.Count - 1];
            }
            else if (boosterLevel >= 0 && boosterLevel < globalBoosterLevelDef.LevelDefinitions.Count)
            {
                return globalBoosterLevelDef.LevelDefinitions[boosterLevel];
            }
            else
            {
                return null;
            }
        }
    }

    public static bool GetDoesBoosterBlockPatientHappinessLoss(WarehouseItemType itemType)
    {
        GlobalBoosterDefinition globalBoosterLevelDef = GetBoosterEffects(itemType);

        if (globalBoosterLevelDef == null)
            return false;

        return globalBoosterLevelDef.BlockPatientHappinessLoss;
    }

    /// <summary>
    /// This represents how much time (in seconds) the booster item is active, depending on the level received. Returns 0 if the booster received is not a timed booster or doesn't exist. For levels out of bounds we get the last available level
    /// </summary>
    /// <param name="itemType"></param>
    /// <param name="boosterLevel"></param>
    /// <returns></returns>
    public static float GetTimedBoosterDuration(WarehouseItemType itemType, int boosterLevel)
    {
        GlobalBoosterDefinition globalBoosterLevelDef = GetBoosterEffects(itemType);

        if (globalBoosterLevelDef == null)
        {
            return 0;
        }
        else
        {
            if (boosterLevel >= globalBoosterLevelDef.LevelDefinitions.Count && globalBoosterLevelDef.LevelDefinitions.Count > 0)
            {
                //We'll assume the last level for the booster is the greater one, so if the booster level exceeds the settings, we'll just return the last level
                return globalBoosterLevelDef.LevelDefinitions[globalBoosterLevelDef.LevelDefinitions.Count - 1].TimedBoosterDuration;
            }
            else if (boosterLevel >= 0 && boosterLevel < globalBoosterLevelDef.LevelDefinitions.Count)
            {
                return globalBoosterLevelDef.LevelDefinitions[boosterLevel].TimedBoosterDuration;
            }
            else
            {
                return 0;
            }
        }
    }


    /// <summary>
    /// For this booster type, get the illnesses this booster can cure instantly.
    /// </summary>
    /// <param name="itemType"></param>
    /// <returns></returns>
    public static List<IllnessType> GetInstantBoosterIllnesses(WarehouseItemType itemType)
    {
        GlobalBoosterDefinition globalBoosterLevelDef = GetBoosterEffects(itemType);
        if (globalBoosterLevelDef == null)
        {
            return null;
        }
        else
        {
            return globalBoosterLevelDef.TargetIllnesses;
        }
    }

    /// <summary>
    /// For the given illness type, get the item that can cure it
    /// </summary>
    /// <param name="illnessType"></param>
    /// <returns></returns>
    public static WarehouseItemType GetCureForIllness(IllnessType illnessType)
    {
        //Bit of a win-lose situation here. We're checking for item types but unfortunately we have the restriction of one illness type => max 1 instant booster disease affinity

        foreach (KeyValuePair<WarehouseItemType, GlobalBoosterDefinition> entry in boosterDefinitions)
        {
            if (entry.Value.TargetIllnesses.Contains(illnessType))
                return entry.Key;
        }

        return WarehouseItemType.NONE;
    }

    /// <summary>
    /// Get whether the item received is a registered booster or not
    /// </summary>
    /// <returns></returns>
    public static bool IsItemBooster(WarehouseItemType itemType)
    {
        return boosterDefinitions.ContainsKey(itemType);
    }

    public static bool IsItemTimedBooster(WarehouseItemType itemType)
    {
        GlobalBoosterDefinition booster = GetBoosterEffects(itemType);

        if (booster == null)
            return false;

        return booster.IsTimedBooster;
    }

    public static bool IsItemInstantBooster(WarehouseItemType itemType)
    {
        GlobalBoosterDefinition booster = GetBoosterEffects(itemType);

        if (booster == null)
            return false;

        return booster.IsInstantBooster;
    }
}


public class GlobalBoosterLevelDefinition
{
    public float PatientHealthInstantBoost;
    public float PatientHappinessInstantBoost;
    public float PatientHealthTimedBoost;
    public float PatientHappinessTimedBoost;
    public float TimedBoosterDuration;

    public GlobalBoosterLevelDefinition(float patientHealthInstantBoost = 0, float patientHappinessInstantBoost = 0, float patientHealthTimedBoost = 0, float patientHappinessTimedBoost = 0, float duration = 0)
    {
        PatientHealthInstantBoost = patientHealthInstantBoost;
        PatientHappinessInstantBoost = patientHappinessInstantBoost;
        PatientHealthTimedBoost = patientHealthTimedBoost;
        PatientHappinessTimedBoost = patientHappinessTimedBoost;
        TimedBoosterDuration = duration;
    }
}

public class GlobalBoosterSlotComponent
{
    public const int MaxBoosterSlots = 3;
    public const int StartingBoosterSlots = 1;

    /// <summary>
    /// Offers the price for each new slot starting from the second one. 
    /// </summary>
    public static readonly int[] NewSlotPrices = new int[] { 30, 60 };


    public List<GlobalTimedBoosterSlot> BoosterSlots;

    public GlobalBoosterSlotComponent(int slots)
    {
        BoosterSlots = new List<GlobalTimedBoosterSlot>(slots);
        for (int i = 0; i < slots; i++)
            BoosterSlots.Add(new GlobalTimedBoosterSlot());
    }

    public void Clear()
    {
        for (int i = 0; i < BoosterSlots.Count; i++)
        {
            GlobalTimedBoosterSlot slot = BoosterSlots[i];
            if (slot != null)
                slot.Clear();
        }
    }

    public void UpdateStep()
    {
        for (int i = 0; i < BoosterSlots.Count; i++)
        {
            BoosterSlots[i].UpdateStep();
        }
    }

    /// <summary>
    /// Returns whether we're allowed and we unlocked another slot for the player.
    /// </summary>
    /// <returns></returns>
    public bool TryUnlockNewBoosterSlot()
    {
        if (CanUnlockNewSlot() == false)
            return false;

        int boosterSlotPrice = GetBoosterSlotUnlockPrice();
        if (PlayerProfile.CurrentPlayer.Pay(boosterSlotPrice, Currency.Premium))
        {
            //Create new slot
            AddNewSlot();
            UIController.Instance.PlayerReceivedPremiumMoney(-boosterSlotPrice);

            AnalyticsManager.SendOnlineAnalytics("D_BoosterGlobalUseSlotUnlocked", AnalyticsManager.DiamondCostAndSlotIndexDictionary(boosterSlotPrice, BoosterSlots.Count));


            var purchaseParams = AlleTro.Analytics.EventDefinitions.CreatePurchaseParams("Boosters", "GlobalBoosterSlotPurchase", "SlotPurchase", AlleTro.Analytics.EventDefinitions.GetDiamondParams(boosterSlotPrice));
            AnalyticsManager.SendAlleTroBalanceChangeEvent(purchaseParams);
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Create a new slot and add it to the local collection
    /// </summary>
    public GlobalTimedBoosterSlot AddNewSlot()
    {
        GlobalTimedBoosterSlot newSlot = new GlobalTimedBoosterSlot();
        BoosterSlots.Add(newSlot);
        return newSlot;
    }



    /// <summary>
    /// Determine whether we're allowed to unlock a new global timed booster slot for the component
    /// </summary>
    public bool CanUnlockNewSlot()
    {
        int boosterSlots = this.BoosterSlots.Count;
        int maxBoosterSlots = GlobalBoosterSlotComponent.MaxBoosterSlots;

        return boosterSlots < maxBoosterSlots;
    }


    /// <summary>
    /// Get the price for the next booster slot to unlock
    /// </summary>
    /// <returns></returns>
    public int GetBoosterSlotUnlockPrice()
    {
        if (BoosterSlots == null)
            return 0;

        int boosterSlots = BoosterSlots.Count;
        int priceIndex = boosterSlots - 1;
        priceIndex = Mathf.Clamp(priceIndex, 0, NewSlotPrices.Length - 1);

        return NewSlotPrices[priceIndex];
    }
}



public class GlobalTimedBoosterSlot : IEquipmentSlot
{
    private WarehouseItemType currentBooster;
    public TimeObject BoosterTimer;
    public bool IsActive;

    public GlobalTimedBoosterSlot()
    {
        BoosterTimer = new TimeObject(TimeManager.Now, TimeManager.Now);
    }

    public bool CanEquip(WarehouseItemType itemType)
    {
        return GlobalBoosterDefinition.IsItemTimedBooster(itemType);
    }

    public bool EquipItem(WarehouseItemType itemType)
    {
        if (CanEquip(itemType) && CanBeUsed())
        {
            currentBooster = itemType;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Try to activate the current item. Returns true if we successfully activated a booster
    /// </summary>
    /// <returns></returns>
    public bool ActivateItem()
    {
        if (!HasEquipment())
            return false;

        int level = ResearchCraftManager.Instance.GetBoosterLevel(currentBooster);

        //Remove the item and start the timer
        Warehouse.PlayerWarehouse.RemoveItem(currentBooster, 1);
        float boosterDuration = GlobalBoosterDefinition.GetTimedBoosterDuration(currentBooster, level);
        BoosterTimer.InitTimer(TimeManager.Now, TimeManager.GetFutureDateTime(boosterDuration));

        IsActive = true;
        HospitalGlobalEffects.Instance.BoosterStarted(currentBooster);

        var boosterType = currentBooster.ToString();
        AnalyticsManager.SendOnlineAnalytics("GlobalBoosterTimedStarted", AnalyticsManager.CreateGlobalBoosterUsedDictionary(boosterType));


        var usedItems = new Dictionary<WarehouseItemType, int>() { { currentBooster, 1 } };
        var boosterItemsPropKeyValues = AlleTro.Analytics.EventDefinitions.GetWarehouseItemParams(usedItems);
        var purchaseParams = AlleTro.Analytics.EventDefinitions.CreatePurchaseParams("Boosters", "TimedGlobalBoosterUsed", currentBooster.ToString(), boosterItemsPropKeyValues);
        AnalyticsManager.SendAlleTroBalanceChangeEvent(purchaseParams);

        return true;
    }

    public void Clear()
    {
        BoosterTimer.InitTimer(TimeManager.Now, TimeManager.Now);
        UnequipItem();
    }

    public void UpdateStep()
    {
        //Poll if we can remove the active booster
        if (IsActive && BoosterTimer.HasFinished)
        {
            UnequipItem();
        }
    }
    #region IEquipmentSlot interface

    public void SetDurability(int value)
    {
    }

    public bool IsBrokenDown()
    {
        return false;
    }

    public void DeleteItem()
    {
    }

    public bool CanLoseDurability()
    {
        return false;
    }

    public int GetMaxDurability()
    {
        return 0;
    }

    public int GetDurability()
    {
        return 0;
    }

    public string GetName()
    {
        return LocalizationManager.GetText("UI_GLOBAL_TIMED_BOOSTERS_TITLE");
    }


    public bool UnequipItem()
    {
        if (BoosterTimer != null && BoosterTimer.HasFinished)
        {
            //we have a booster. let's remove it
            WarehouseItemType itemToRemove = currentBooster;
            currentBooster = WarehouseItemType.NONE;
            IsActive = false;
            HospitalGlobalEffects.Instance.BoosterEnded(itemToRemove);
            return true;
        }

        return false;
    }

    public void EquipmentUsed()
    {
    }


    public void Init(EquipmentSlotType slotType)
    {
    }

    public bool HasEquipment()
    {
        return currentBooster != WarehouseItemType.NONE;
    }

    public EquipmentSlotType GetSlotType()
    {
        return EquipmentSlotType.GlobalBooster;
    }

    public WarehouseItemType GetCurrentEquipment()
    {
        return currentBooster;
    }

    #endregion

    public bool CanBeUsed()
    {
        return !IsActive;
    }
}

public class GlobalInstantBoosterSlot : IEquipmentSlot
{
    private WarehouseItemType currentBooster;

    public GlobalInstantBoosterSlot()
    {

    }

    /// <summary>
    /// Each timed booster slot should have an equipment slot attached here which we can check before associating an inventory slot to a global booster slot, in order to 
    /// avoid having to implement the same methods like Equip/Cancel/Finish booster - because those methods are already implemented in EquipmentUI code path and allow us to swap
    /// boosters between the two slots without extra interaction
    /// </summary>
    /// <returns></returns>
    public bool CanBeUsed()
    {
        return true;
    }

    public bool CanEquip(WarehouseItemType itemType)
    {
        return GlobalBoosterDefinition.IsItemInstantBooster(itemType);
    }

    public bool EquipItem(WarehouseItemType itemType)
    {
        if (CanEquip(itemType) && CanBeUsed())
        {
            currentBooster = itemType;
            return true;
        }

        return false;
    }
    /// <summary>
    /// Apply the global booster instantly (if it is one) and return whether we actually found one valid item to instant apply.
    /// </summary>
    /// <returns></returns>
    public bool ActivateBooster()
    {
        if (!HasEquipment())
            return false;

        string boosterType = currentBooster.ToString();

        //Remove items and clear the current slot
        Warehouse.PlayerWarehouse.RemoveItem(currentBooster, 1);

        //we have an instant booster, so we apply the effect without setting durations
        HospitalGlobalEffects.Instance.ApplyInstantBooster(currentBooster);
        AnalyticsManager.SendOnlineAnalytics("GlobalBoosterInstantUsed", AnalyticsManager.CreateGlobalBoosterUsedDictionary(boosterType));

        var usedItems = new Dictionary<WarehouseItemType, int>() { { currentBooster, 1 } };
        var boosterItemsPropKeyValues = AlleTro.Analytics.EventDefinitions.GetWarehouseItemParams(usedItems);
        var purchaseParams = AlleTro.Analytics.EventDefinitions.CreatePurchaseParams("Boosters", "InstantGlobalBoosterUsed", currentBooster.ToString(), boosterItemsPropKeyValues);
        AnalyticsManager.SendAlleTroBalanceChangeEvent(purchaseParams);

        UnequipItem();

        return true;
    }

    public void Clear()
    {
        currentBooster = WarehouseItemType.NONE;
    }

    #region IEquipmentSlot interface

    public void SetDurability(int value)
    {
    }

    public bool IsBrokenDown()
    {
        return false;
    }

    public void DeleteItem()
    {
    }

    public bool CanLoseDurability()
    {
        return false;
    }

    public int GetMaxDurability()
    {
        return 0;
    }

    public int GetDurability()
    {
        return 0;
    }

    public string GetName()
    {
        return LocalizationManager.GetText("UI_GLOBAL_INSTANT_BOOSTERS_TITLE");
    }

    public bool UnequipItem()
    {
        //we don't really remove the item because it has been already removed when it got activated
        currentBooster = WarehouseItemType.NONE;
        return true;
    }

    public void EquipmentUsed()
    {
    }


    public void Init(EquipmentSlotType slotType)
    {
    }

    public bool HasEquipment()
    {
        return currentBooster != WarehouseItemType.NONE;
    }

    public EquipmentSlotType GetSlotType()
    {
        return EquipmentSlotType.GlobalBooster;
    }

    public WarehouseItemType GetCurrentEquipment()
    {
        return currentBooster;
    }

    #endregion

}




/// <summary>
/// Every time we save a patient generator, we create a json serializable object such that this custom state holds only relevant data to serialize/deserialize
/// </summary>
public class PatientGeneratorContainer : DataContainer
{
    /// <summary>
    /// The seed for the Random generator which is used when generating all patient details
    /// </summary>
    [JsonProperty("seed")]
    public int GeneratorSeed;

    /// <summary>
    /// The time we need to wait for patients to arrive in the dialog by itself. Without triggering this timer through other means (like boosters).
    /// </summary>
    [JsonProperty("next_dialog_patient_time")]
    public long NextDialogPatientTime;

    [JsonConstructor]
    public PatientGeneratorContainer()
    {
        NextDialogPatientTime = TimeManager.DateTimeToUnixTimeStamp(TimeManager.Now);
    }

    public PatientGeneratorContainer(PatientGenerator generator)
    {
        if (generator == null)
            return;

        this.GeneratorSeed = generator.RandomSeed;
        if (generator.NextDialogTime != null)
            this.NextDialogPatientTime = TimeManager.DateTimeToUnixTimeStamp(generator.NextDialogTime.EndTime);
    }
}
