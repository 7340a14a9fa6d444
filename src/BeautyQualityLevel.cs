using UnityEngine;

/// <summary>
/// One level of hospital beauty: the beauty ratio (hospital beauty / beauty expected at the player's
/// reputation) it needs, the bonuses it gives to treatments (fractions: happiness, health, income), its
/// icon and whether it is the baseline level. High-quality levels are the silver and gold ones.
/// </summary>
public class BeautyQualityLevel
{
    public float RequiredBeautyRatio;
    public float TreatmentHappinessBonus;
    public float TreatmentHealthBonus;
    public float TreatmentIncomeBonus;
    public bool IsBaseline;
    public string IconName;
    public bool IsHighQuality;
    public int LevelIndex;

    public BeautyQualityLevel(float requiredBeautyRatio, float treatmentHappinessBonus, float treatmentHealthBonus,
        float treatmentIncomeBonus, bool isBaseline, string iconName, bool isHighQuality)
    {
        RequiredBeautyRatio = requiredBeautyRatio;
        TreatmentHappinessBonus = treatmentHappinessBonus;
        TreatmentHealthBonus = treatmentHealthBonus;
        TreatmentIncomeBonus = treatmentIncomeBonus;
        IsBaseline = isBaseline;
        IconName = iconName;
        IsHighQuality = isHighQuality;
    }

    public string GetName()
    {
        return LocalizationManager.GetText("UI_BEAUTY_LEVEL_" + IconName.ToUpperInvariant() + "_TEXT");
    }

    public Sprite GetIcon()
    {
        return Resources.Load<Sprite>("Icons/Beauty/" + IconName);
    }
}
