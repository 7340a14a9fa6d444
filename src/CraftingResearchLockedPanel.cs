/*
 * Shows a locked notice, with a black mask behind it, for the research screen or a crafting
 * production when the current player is below the required level. Each public refresh method
 * decides visibility through Refresh, then fills the headline, info and required-level texts and
 * shows the sub-panel for its kind. The returned bool tells the caller whether the feature is
 * locked.
 */
using DoozyUI;
using UnityEngine;
using TMPro;

public class CraftingResearchLockedPanel : MonoBehaviour
{
    private enum LockPanelMode : int
    {
        Research = 0,
        InstantBoosterCraft,
        TimedBoosterCraft
    }

    public UIElement CraftingLockedPanel;
    public UIElement BlackMask;
    public TextMeshProUGUI Headline;
    public TextMeshProUGUI InfoText;
    public TextMeshProUGUI UnlockText;
    public GameObject TimedBoostersLockedPanel;
    public GameObject InstantBoostersLockedPanel;
    public GameObject ResearchLockedPanel;
    
    private bool Refresh(int unlockLevel)
    {
        // The test is strictly below. With an unlock level of 12, a player at level 11 sees the
        // panel and gets true, while a player at level 12 gets it hidden and false.
        if (PlayerProfile.CurrentPlayer.Level < unlockLevel)
        {
            ToggleVisibility(true);
            return true;
        }
        else
        {
            ToggleVisibility(false);
            return false;
        }
    }

    public void ToggleVisibility(bool show)
    {
        if (show)
        {
            UIUtil.ShowHideUiElement(CraftingLockedPanel, true);
            UIUtil.ShowHideUiElement(BlackMask, true);
        }
        else
        {
            UIUtil.ShowHideUiElement(CraftingLockedPanel, false);
            UIUtil.ShowHideUiElement(BlackMask, false);
        }
    }

    public bool RefreshResearchLockedPanel()
    {
        int unlockLevel = 12;
        bool isLocked = Refresh(unlockLevel);

        string currentResearch = LocalizationManager.GetText("UI_RESEARCH_TITLE_TEXT");
        string researchInfo = LocalizationManager.GetText("UI_RESEARCH_INFO_TEXT");
        // Labels and sub-panels are filled whether or not the panel is shown.
        RefreshLockedPanelLabels(currentResearch, researchInfo, unlockLevel);
        ToggleSubPanels(true, false, false);

        return isLocked;
    }

    public bool RefreshCraftingLockedPanel(WarehouseProductionComponent production)
    {
        int unlockLevel = production.GetUnlockLevel();
        bool isLocked = Refresh(unlockLevel);

        string productionName = production.GetName();
        string productionDescription = production.GetDescription();

        RefreshLockedPanelLabels(productionName, productionDescription, unlockLevel);
        // A production whose type is neither instant nor timed boosters leaves all three
        // sub-panels hidden.
        ToggleSubPanels(false, production.ProductionType == WarehouseProductionType.InstantBoosters, production.ProductionType == WarehouseProductionType.TimedBoosters);

        return isLocked;
    }

    private void RefreshLockedPanelLabels(string headline, string infoText, int requiredLvl)
    {
        Headline.text = headline;
        InfoText.text = infoText;

        // The required level goes through GetUserDisplayLevel before formatting, the same
        // conversion the player details panel uses.
        string requiredText = string.Format(LocalizationManager.GetText("GENERIC_ALERT_LOCKED_REACHLEVEL"), PlayerProfile.GetUserDisplayLevel(requiredLvl));
        UnlockText.text = requiredText;
    }

    private void ToggleSubPanels(bool research, bool instantBoost, bool timedBoost)
    {
        if (ResearchLockedPanel != null)
        {
            ResearchLockedPanel.SetActive(research);
        }
        if (InstantBoostersLockedPanel != null)
        {
            InstantBoostersLockedPanel.SetActive(instantBoost);
        }
        if (TimedBoostersLockedPanel != null)
        {
            TimedBoostersLockedPanel.SetActive(timedBoost);
        }
    }
}
