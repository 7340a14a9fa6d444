/*
 * Fills a list of label rows with the bonuses of a booster recipe at the player's current booster
 * level, optionally adding a green increase toward the next level. Init hides every row and resets
 * the row cursor. Each Refresh helper then claims the next free row through SetStatText, so rows
 * appear in a fixed order: instant health, instant happiness, timed health, timed happiness, the
 * two loss-blocking effects, then duration. Stats with no value take no row, and anything past the
 * last row is dropped.
 */
using System.Text;
using DoozyUI;
using TMPro;
using UnityEngine;

public class ResearchBoosterInfoStats : MonoBehaviour
{
    public TextMeshProUGUI[] StatNames;
    public TextMeshProUGUI[] StatValues;
    /// <summary>
    /// Index of the next free row, reset by ClearStats and advanced by SetStatText.
    /// </summary>
    private int currentStatIndex = 0;

    private void Awake()
    {
        // Names and values are paired by index into rows, so the two arrays are expected to have
        // the same length.
        if (StatNames.Length != StatValues.Length)
        {
            Debug.LogError("Number of booster bonus stat names and stat values must be same!");
        }
    }

    public void Init(CraftingRecipe recipe, bool showNextLevel)
    {
        ClearStats();

        WarehouseItemType itemType = recipe.Result;
        ResearchCraftType type = recipe.RecipeType;

        int level = ResearchCraftManager.Instance.GetBoosterLevel(itemType);
        bool craftable = ResearchCraftManager.Instance.IsRecipeDiscovered(type);
        bool maxLevel = ResearchCraftManager.Instance.IsMaxLevel(type);

        GlobalBoosterLevelDefinition booster = GlobalBoosterDefinition.GetGlobalBoosterLevelDefinition(itemType, level);
        GlobalBoosterLevelDefinition nextBooster = null;
        // A next-level definition is looked up only when requested and when the recipe is
        // discovered and not at its maximum level. Otherwise it stays null and no increases are
        // shown.
        if (showNextLevel && craftable && !maxLevel)
        {
            nextBooster = GlobalBoosterDefinition.GetGlobalBoosterLevelDefinition(itemType, level + 1);
        }
        GlobalBoosterDefinition boosterEffects = GlobalBoosterDefinition.GetBoosterEffects(itemType);

        // The rows are already cleared, so a missing level definition leaves the panel empty.
        if (booster == null)
        {
            return;
        }

        RefreshInstantBonusHealth(booster, nextBooster, "UI_PATIENTHEALTH_TEXT");
        RefreshInstantBonusHappiness(booster, nextBooster, "UI_PATIENTHAPPINESS_TEXT");
        RefreshTimedBonusHealth(booster, nextBooster, "UI_PATIENTHEALTH_TEXT");
        RefreshTimedBonusHappiness(booster, nextBooster, "UI_PATIENTHAPPINESS_TEXT");
        RefreshBlockPatientHappinessLoss(boosterEffects, "UI_GLOBAL_BOOSTERS_NO_PATIENT_HAPPINESS_LOSS_TEXT");
        RefreshBlockStaffEnergyLoss(boosterEffects, "UI_GLOBAL_BOOSTERS_NO_STAFF_ENERGY_LOSS_TEXT");
        RefreshBoosterDuration(booster, nextBooster);
    }

    private void ShowStat(string name, float currentLevelAmount, float nextLevelAmount, string format = "{0}")
    {
        StringBuilder value = new StringBuilder();
        float difference = 0.0f;
        // A stat whose current amount is zero or less takes no row. With the percent format, 0.1
        // now and 0.15 next shows 10% followed by a green +5%, and a next amount of zero shows no
        // increase.
        if (currentLevelAmount > 0.0f)
        {
            value.Append(string.Format(format, currentLevelAmount));
            if (nextLevelAmount > 0.0f)
            {
                difference = nextLevelAmount - currentLevelAmount;
                value.Append(UIUtil.GetColoredText(Constants.HexColorGreen, "+" + string.Format(format, difference)));
            }
            SetStatText(name, value.ToString());
        }
    }

    /// <summary>
    /// Sets all stat panels visible property false
    /// </summary>
    private void ClearStats()
    {
        for (int i = 0; i < StatNames.Length; i++)
        {
            // The row shown or hidden is the parent of the name label.
            StatNames[i].transform.parent.gameObject.SetActive(false);
        }
        currentStatIndex = 0;
    }

    /// <summary>
    /// Shows the next stat row with the given name and value
    /// </summary>
    /// <param name="statName">Name of the stat, e.g. 'Earnings'</param>
    /// <param name="statValue">Value of the stat, e.g. 25% increase</param>
    private void SetStatText(string statName = "", string statValue = "")
    {
        // Once every row is used, further stats are dropped without notice.
        if (currentStatIndex >= StatNames.Length)
        {
            return;
        }

        StatNames[currentStatIndex].text = statName;
        StatValues[currentStatIndex].text = statValue;
        StatNames[currentStatIndex].transform.parent.gameObject.SetActive(true);
        currentStatIndex++;
    }

    private void RefreshInstantBonusHealth(GlobalBoosterLevelDefinition boosterLevelDefinition, GlobalBoosterLevelDefinition nextBoosterLevelDefinition, string localizationKey)
    {
        ShowStat(LocalizationManager.GetText(localizationKey),
                 boosterLevelDefinition.PatientHealthInstantBoost,
                 nextBoosterLevelDefinition != null ? nextBoosterLevelDefinition.PatientHealthInstantBoost : 0.0f
                );
    }

    private void RefreshInstantBonusHappiness(GlobalBoosterLevelDefinition boosterLevelDefinition, GlobalBoosterLevelDefinition nextBoosterLevelDefinition, string localizationKey)
    {
        ShowStat(LocalizationManager.GetText(localizationKey),
                 boosterLevelDefinition.PatientHappinessInstantBoost,
                 nextBoosterLevelDefinition != null ? nextBoosterLevelDefinition.PatientHappinessInstantBoost : 0.0f
                );
    }

    private void RefreshTimedBonusHappiness(GlobalBoosterLevelDefinition boosterLevelDefinition, GlobalBoosterLevelDefinition nextBoosterLevelDefinition, string localizationKey)
    {
        ShowStat(LocalizationManager.GetText(localizationKey), 
                 boosterLevelDefinition.PatientHappinessTimedBoost,
                 nextBoosterLevelDefinition != null ? nextBoosterLevelDefinition.PatientHappinessTimedBoost : 0.0f,
        "{0:0%}");
    }

    private void RefreshTimedBonusHealth(GlobalBoosterLevelDefinition boosterLevelDefinition, GlobalBoosterLevelDefinition nextBoosterLevelDefinition, string localizationKey)
    {
        ShowStat(LocalizationManager.GetText(localizationKey),
                 boosterLevelDefinition.PatientHealthTimedBoost,
                 nextBoosterLevelDefinition != null ? nextBoosterLevelDefinition.PatientHealthTimedBoost : 0.0f,
                 "{0:0%}");
    }

    private void RefreshBlockPatientHappinessLoss(GlobalBoosterDefinition boosterDefinition, string localizationKey)
    {
        // Blocking effects come from the booster's overall definition rather than its level, and
        // each shows a name with an empty value.
        if (boosterDefinition.BlockPatientHappinessLoss)
        {
            SetStatText(LocalizationManager.GetText(localizationKey));
        }
    }

    private void RefreshBlockStaffEnergyLoss(GlobalBoosterDefinition boosterDefinition, string localizationKey)
    {
        if (boosterDefinition.BlockStaffEnergyLoss)
        {
            SetStatText(LocalizationManager.GetText(localizationKey));
        }
    }

    private void RefreshBoosterDuration(GlobalBoosterLevelDefinition boosterLevelDefinition, GlobalBoosterLevelDefinition nextBoosterLevelDefinition)
    {
        string buf = string.Empty;
        float diffBuf = 0.0f;
        // A booster with a positive duration shows it, plus the next level's difference in green
        // whenever a next level was looked up, even if that difference is zero. Any other booster
        // shows the instant-action text instead, so this method always takes one row if one is
        // free.
        if (boosterLevelDefinition.TimedBoosterDuration > 0.0f)
        {
            buf = StringUtil.GetTimeString(boosterLevelDefinition.TimedBoosterDuration);
            if (nextBoosterLevelDefinition != null)
            {
                diffBuf = nextBoosterLevelDefinition.TimedBoosterDuration - boosterLevelDefinition.TimedBoosterDuration;
                buf += UIUtil.GetColoredText(Constants.HexColorGreen, "+" + StringUtil.GetTimeString(diffBuf));
            }
            SetStatText(LocalizationManager.GetText("UI_GLOBAL_BOOSTERS_DURATION_TEXT"), buf);
        }
        else
        {
            SetStatText(LocalizationManager.GetText("GENERIC_INFO_INSTANT_ACTION_INFO"));
        }
    }
}
