/*
 * Tracks the hospital's total beauty, turns it into quality levels for the aesthetics patient
 * need, and applies floor effects when patients walk. Beauty changes accumulate in
 * HospitalBeautyValue through UpdateHospitalBeauty. The player's reputation sets an expected
 * baseline, and beauty divided by that baseline gives a ratio that selects an entry of
 * AestheticsDefinition.BeautyQualityLevels. The current-level, next-level, name, icon and
 * required-beauty getters recompute from that ratio on every call, so nothing is cached.
 * PatientWalkedOverCell handles cells outside rooms: it either penalises a patient for a filthy
 * floor or rolls a chance of a decor happiness bonus.
 */
using System.Collections.Generic;
using UnityEngine;

public class AestheticsNeedManager : PatientNeedManager
{
    /// <summary>
    /// Created lazily by Instance on first access.
    /// </summary>
    private static AestheticsNeedManager instance = null;
    /// <summary>
    /// Running sum of every delta passed to UpdateHospitalBeauty. It starts at zero and goes down
    /// when negative deltas are applied.
    /// </summary>
    public int HospitalBeautyValue;

    /// <summary>
    /// Static list returned by GetDefinedNeedLevels, so every caller shares the same level objects.
    /// </summary>
    public static List<PatientNeedLevel> AestheticsNeedLevels = new List<PatientNeedLevel>()
    {
        new AestheticsNeedLevel(AestheticsNeedQuality.None, "UI_PLAYERREP_NEEDS_NONE_TEXT"),
        new AestheticsNeedLevel(AestheticsNeedQuality.Aesthetics, "UI_PLAYERREP_NEEDS_AESTHETICS_TEXT")
    };

    /// <summary>
    /// Pairs an AestheticsNeedQuality with a name key and reports the quality as its integer enum
    /// value.
    /// </summary>
    public class AestheticsNeedLevel : PatientNeedLevel
    {
        public AestheticsNeedQuality Quality;
        public AestheticsNeedLevel(AestheticsNeedQuality quality, string name) : base(name)
        {
            NameKey = name;

            Quality = quality;
        }

        public override int GetQuality()
        {
            return (int)Quality;
        }
    }

    public static AestheticsNeedManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new AestheticsNeedManager();
            }

            return instance;
        }
    }

    public override PatientNeedType ManagedNeed => PatientNeedType.Aesthetics;

    public override List<PatientNeedLevel> GetDefinedNeedLevels()
    {
        return AestheticsNeedLevels;
    }

    /// <summary>
    /// Every aesthetics level is sated at initialisation, whatever level is passed.
    /// </summary>
    public override bool ShouldSateNeedOnInit(PatientNeedLevel level)
    {
        return true;
    }

    /// <summary>
    /// Adds a signed delta rather than setting a total, and passes the same delta on to the UI.
    /// </summary>
    public void UpdateHospitalBeauty(int value)
    {
        HospitalBeautyValue += value;
        UIController.Instance.PlayerIncreasedHospitalBeauty(value);
    }

    /// <summary>
    /// Returns 0 when the reputation maps to no level, or to a level that expects no aesthetics.
    /// GetCurrentBeautyRatio treats that 0 as a fully met ratio of 1, and GetBeautyLevelReqBeauty
    /// then yields 0 for every level.
    /// </summary>
    public int GetExpectedBaselineBeautyValue()
    {
        long reputation = PlayerProfile.CurrentPlayer.Reputation;
        PlayerReputationLevel repLevel = PlayerReputationManager.GetPlayerReputationLevel(reputation);
        if (repLevel == null ||
            repLevel.ExpectedAesthetics == AestheticsNeedQuality.None)
        {
            return 0;
        }

        return AestheticsDefinition.GetExpectedBaselineBeauty(reputation);
    }

    private float GetCurrentBeautyRatio()
    {
        int expectedBaselineBeauty = GetExpectedBaselineBeautyValue();
        // A zero baseline would divide by zero, so the need is treated as exactly met.
        if (expectedBaselineBeauty == 0)
        {
            return 1f;
        }

        int value = HospitalBeautyValue;
        // Float division keeps the fraction. For example, beauty 150 against a baseline of 100
        // gives 1.5.
        float beautyRatio = (float)value / (float)expectedBaselineBeauty;
        return beautyRatio;
    }

    public int GetCurrentBeautyQualityLevelIndex()
    {
        float beautyRatio = GetCurrentBeautyRatio();
        // Walks down from the last level and returns the highest index whose RequiredBeautyRatio
        // the ratio reaches. For example, with required ratios 0, 0.5, 1 and 1.5, a ratio of 1.2
        // stops at index 2. If no level is reached, index 0 is used.
        for (int i = AestheticsDefinition.BeautyQualityLevels.Count - 1; i >= 0; --i)
        {
            BeautyQualityLevel qualityLevel = AestheticsDefinition.BeautyQualityLevels[i];
            if (beautyRatio >= qualityLevel.RequiredBeautyRatio)
            {
                return i;
            }
        }

        return 0;
    }

    public BeautyQualityLevel GetCurrentBeautyQualityLevel()
    {
        int qualityIndex = GetCurrentBeautyQualityLevelIndex();
        return AestheticsDefinition.BeautyQualityLevels[qualityIndex];
    }

    private BeautyQualityLevel GetNextBeautyQualityLevel()
    {
        int qualityIndex = GetCurrentBeautyQualityLevelIndex();
        // At the top level there is no next one, so the current level is returned and the
        // next-level getters repeat the current level's values.
        if (qualityIndex >= AestheticsDefinition.BeautyQualityLevels.Count - 1)
        {
            return AestheticsDefinition.BeautyQualityLevels[qualityIndex];
        }

        return AestheticsDefinition.BeautyQualityLevels[qualityIndex + 1];
    }

    /// <summary>
    /// Returns 0 for a baseline level, -1 for a level whose required ratio is below the baseline
    /// level's, and 1 otherwise.
    /// </summary>
    public int GetCurrentHospitalAestheticsQuality()
    {
        BeautyQualityLevel qualityLevel = GetCurrentBeautyQualityLevel();
        if (qualityLevel.IsBaseline)
        {
            return 0;
        }

        BeautyQualityLevel baseLevel = AestheticsDefinition.BaselineBeautyRatio;
        if (qualityLevel.RequiredBeautyRatio < baseLevel.RequiredBeautyRatio)
        {
            return -1;
        }

        return 1;
    }

    public string GetCurrentBeautyQualityName()
    {
        BeautyQualityLevel qualityLevel = GetCurrentBeautyQualityLevel();
        if (qualityLevel == null)
        {
            return string.Empty;
        }

        return qualityLevel.GetName();
    }

    public Sprite GetCurrentBeautyQualityIcon()
    {
        BeautyQualityLevel qualityLevel = GetCurrentBeautyQualityLevel();
        if (qualityLevel == null)
        {
            return null;
        }

        return qualityLevel.GetIcon();
    }

    public int GetNextBeautyQualityReqBeauty()
    {
        BeautyQualityLevel nextQualityLevel = GetNextBeautyQualityLevel();
        return GetBeautyLevelReqBeauty(nextQualityLevel);
    }

    public string GetNextBeautyQualityName()
    {
        BeautyQualityLevel nextQualityLevel = GetNextBeautyQualityLevel();
        if (nextQualityLevel == null)
        {
            return string.Empty;
        }

        return nextQualityLevel.GetName();
    }

    public Sprite GetNextBeautyQualityIcon()
    {
        BeautyQualityLevel nextQualityLevel = GetNextBeautyQualityLevel();
        if (nextQualityLevel == null)
        {
            return null;
        }

        return nextQualityLevel.GetIcon();
    }

    public bool IsMaxBeautyQuality()
    {
        int currQualityIndex = GetCurrentBeautyQualityLevelIndex();
        return currQualityIndex >= AestheticsDefinition.BeautyQualityLevels.Count - 1;
    }

    public int GetBeautyLevelReqBeauty(BeautyQualityLevel beautyLevel)
    {
        if (beautyLevel == null)
        {
            return 0;
        }

        int expectedBaselineBeautyValue = GetExpectedBaselineBeautyValue();
        // Scales the level's ratio by the expected baseline and truncates the result. For example,
        // 1.5 × 101 = 151.5 gives 151.
        return (int)(beautyLevel.RequiredBeautyRatio * expectedBaselineBeautyValue);
    }

    public void PatientWalkedOverCell(Patient patient, GridCell cell)
    {
        if (patient == null || cell == null)
        {
            return;
        }

        // This check comes before the room test, so the tutorial is told about filth on room cells
        // too.
        if (cell.IsReallyFilthy)
        {
            TutorialActionManager.PatientWalkedOverFilth(patient);
        }

        // Cells owned by a room get neither the filth penalty nor the decor roll.
        if (cell.IsRoomOwned)
        {
            return;
        }

        if (cell.Filth >= HossimSettings.HighCellFilth)
        {
            PatientThoughtManager.Instance.AddThought(cell, ThoughtType.FilthyFloor, null);
            patient.AddPatientThought(ThoughtType.FilthyFloor);

            // The thought is recorded at the cell and on the patient. Then half the configured
            // penalty, adjusted for the patient's class by PatientManager, is added to Happiness.
            float happinessLoss = GetFilthyFloorHappinessLoss();
            happinessLoss = PatientManager.GetPatientHappinessLoss(happinessLoss, patient.PatientClass);
            patient.Happiness += happinessLoss;
        }
        else
        {
            // The decor bonus is only rolled on floors below the filth threshold.
            if (HossimSettings.RandomDecorHappinessEnabled)
            {
                CheckRandomHappinessForPatient(patient, cell);
            }
        }
    }

    public float GetFilthyFloorHappinessLoss()
    {
        // Halves the configured penalty. For example, a setting of 10 gives 5.
        float value = HossimSettings.HappinessPenaltyFilthyFloor / 2f;
        return value;
    }

    private void CheckRandomHappinessForPatient(Patient patient, GridCell cell)
    {
        if (cell == null ||
            patient == null)
        {
            return;
        }

        int cellHappinessModifier = cell.HappinessModifier;
        // Cells below the minimum decor value never get a roll.
        if (cellHappinessModifier < HossimSettings.MinCellDecorForRandomHappinessChance)
        {
            return;
        }

        float random = Random.Range(0f, 1f);
        if (random <= HossimSettings.DecorRandomHappinessChance)
        {
            // Interpolates between the minimum and maximum gain by the cell's share of the maximum
            // modifier, then truncates. For example, modifier 50 of 100 with gains from 2 to 10
            // gives 0.5 × 8 + 2 = 6.
            float ratio = (float)cellHappinessModifier / (float)HossimSettings.MaxCellHappinessModifier;
            int min = HossimSettings.MinDecorHappinessGain;
            int max = HossimSettings.MaxDecorHappinessGain;
            int happinessToAdd = (int)(ratio * (max - min) + min);
            patient.Happiness += happinessToAdd;
            // Shows the gained amount as floating text one unit above the patient.
            VFXManager.Instance.CreateWorldTextParticles(
                patient.Position + new Vector3(0, 1, 0), WorldVFXType.WorldHappinessUp, happinessToAdd, 0f, 1f, 0.5f);
        }
    }
}
