/*
 * Lists global booster effects, one text line each: either the effects all running timed boosters
 * give the hospital now, or the effects one booster gives at its researched level.
 */
using System.Text;
using UnityEngine;
using TMPro;

public class GlobalTimedBoosterEffectsPanel : MonoBehaviour
{
    /// <summary>
    /// The label the effects are written to; while it is unassigned, ShowEffects returns without
    /// writing anything.
    /// </summary>
    public TextMeshProUGUI EffectsText;

    public void ShowCurrentGlobalEffects()
    {
        HospitalGlobalEffects effects = HospitalGlobalEffects.Instance;
        ShowEffects(effects.PatientHealthBoost, effects.PatientHappinessBoost, effects.PatientHappinessLossBlocked, effects.StaffEnergyLossBlocked);
    }

    public void ShowBoosterEffects(WarehouseItemType booster)
    {
        GlobalBoosterDefinition definition = GlobalBoosterDefinition.GetBoosterEffects(booster);
        // With no definition for the booster, every value is zero or false, so no line is built
        // and the text ends up empty.
        if (definition == null)
        {
            ShowEffects(0f, 0f, false, false);
            return;
        }
        // The health and happiness boosts are looked up for the booster's researched level, while
        // the two blocking flags come from the definition whatever the level.
        int level = ResearchCraftManager.Instance.GetBoosterLevel(booster);
        ShowEffects(GlobalBoosterDefinition.GetPatientHealthBoost(booster, level), GlobalBoosterDefinition.GetPatientHappinessBoost(booster, level),
            definition.BlockPatientHappinessLoss, definition.BlockStaffEnergyLoss);
    }

    private void ShowEffects(float health, float happiness, bool happinessLossBlocked, bool energyLossBlocked)
    {
        if (EffectsText == null)
        {
            return;
        }
        StringBuilder text = new StringBuilder();
        // Only a positive boost gets a line, shown as a whole percent: 0.15 gives +15%.
        if (health > 0f)
        {
            text.AppendLine(LocalizationManager.GetText("UI_PATIENTHEALTH_TEXT") + " " + UIUtil.GetInlineIcon(UIUtil.IconType.RedCross) + "+" + string.Format("{0:0%}", health));
        }
        if (happiness > 0f)
        {
            text.AppendLine(LocalizationManager.GetText("UI_PATIENTHAPPINESS_TEXT") + " " + UIUtil.GetInlineIcon(UIUtil.IconType.HappyFace) + "+" + string.Format("{0:0%}", happiness));
        }
        if (happinessLossBlocked)
        {
            text.AppendLine(LocalizationManager.GetText("UI_GLOBAL_BOOSTERS_NO_PATIENT_HAPPINESS_LOSS_TEXT"));
        }
        if (energyLossBlocked)
        {
            text.AppendLine(LocalizationManager.GetText("UI_GLOBAL_BOOSTERS_NO_STAFF_ENERGY_LOSS_TEXT"));
        }
        // TrimEnd drops the newline AppendLine leaves after the last line.
        EffectsText.text = text.ToString().TrimEnd();
    }
}
