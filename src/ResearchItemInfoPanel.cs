/*
 * Details of the research tree node the player picked: the cure, its booster stats (with what the
 * next level adds), what researching the next level costs in coins and items and how long it
 * takes, or why it cannot be researched yet. The research button asks ResearchCraftManager to
 * start it (missing coins or items can be paid with diamonds); while it runs, a bar shows the time
 * left and the instant button finishes it for diamonds.
 */
using DoozyUI;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ResearchItemInfoPanel : MonoBehaviour
{
    public Image ItemImage;
    public TextMeshProUGUI NameText;
    public ResearchBoosterInfoStats BoosterStats;

    public GameObject CostPanel;
    public TextMeshProUGUI PriceText;
    public WarehouseItemsDictPanel RequiredItemsPanel;
    public TextMeshProUGUI ResearchTimeText;
    public GameObject ResearchButton;

    public TextMeshProUGUI LockedText;

    public GameObject InResearchPanel;
    public LoaderBar ResearchBar;
    public TextMeshProUGUI InstantCostText;

    /// <summary>
    /// This is the node last passed to Refresh. The buttons and the per-step progress all act on
    /// it. It starts as None, which RefreshResearchProgress ignores.
    /// </summary>
    private ResearchCraftType researchType;

    private ResearchCraftManager Manager
    {
        get { return ResearchCraftManager.Instance; }
    }

    public void Refresh(ResearchCraftType type)
    {
        researchType = type;
        // The type is stored before the recipe check, so a type without a recipe still becomes the
        // target of later clicks, while the panel keeps its previous content.
        CraftingRecipe recipe = ResearchCraftManager.GetCraftingRecipe(type);
        if (recipe == null)
        {
            return;
        }
        ToggleVisibility(true);

        if (ItemImage != null)
        {
            ItemImage.sprite = WarehouseItemDefinition.GetItemSprite(recipe.Result);
        }
        if (NameText != null)
        {
            NameText.text = WarehouseItemDefinition.GetItemName(recipe.Result);
        }
        if (BoosterStats != null)
        {
            BoosterStats.Init(recipe, true);
        }

        // The states exclude each other. A node in research shows the progress panel, a
        // researchable node shows the cost and the button, and any other node only gets the locked
        // text.
        bool inResearch = Manager.ItemBeingResearched == type;
        bool canResearch = !inResearch && CanResearch();
        if (CostPanel != null)
        {
            CostPanel.SetActive(canResearch);
        }
        if (ResearchButton != null)
        {
            ResearchButton.SetActive(canResearch);
        }
        if (InResearchPanel != null)
        {
            InResearchPanel.SetActive(inResearch);
        }
        if (canResearch)
        {
            RefreshCost();
        }
        if (LockedText != null)
        {
            LockedText.text = inResearch || canResearch ? string.Empty : GetLockedText();
        }
        RefreshResearchProgress();
    }

    private bool CanResearch()
    {
        // A discovered recipe is checked for an upgrade and an undiscovered one for a first
        // research. BeginResearch makes the same split.
        return Manager.IsRecipeDiscovered(researchType) ? Manager.CanUpgradeRecipe(researchType) : Manager.IsRecipeResearchable(researchType);
    }

    private void RefreshCost()
    {
        // Price, ingredients and research time are all looked up for the same upgrade level the
        // manager reports.
        int level = Manager.GetBoosterUpgradeLevel(researchType);
        if (PriceText != null)
        {
            PriceText.text = UIUtil.GetMoneyBasedColoredText(CraftingDefinition.GetResearchUnlockPrice(researchType, level), Currency.Regular);
        }
        if (RequiredItemsPanel != null)
        {
            RequiredItemsPanel.Refresh(CraftingDefinition.GetResearchUnlockIngredients(researchType, level));
        }
        if (ResearchTimeText != null)
        {
            ResearchTimeText.text = StringUtil.GetTimeString(CraftingDefinition.GetRecipeUpgradeTime(researchType, level), false);
        }
    }

    private string GetLockedText()
    {
        // Reasons are tried in order: maximum level first, then the player's level, and otherwise
        // the required techs message.
        if (Manager.IsMaxLevel(researchType))
        {
            return LocalizationManager.GetText("UI_RESEARCH_MAX_LEVEL_TEXT");
        }
        if (!Manager.IsRecipeLevelUnlocked(researchType, PlayerProfile.CurrentPlayer.Level))
        {
            int displayLevel = PlayerProfile.GetUserDisplayLevel(CraftingDefinition.GetResearchUnlockLevel(researchType));
            return string.Format(LocalizationManager.GetText("GENERIC_ALERT_LOCKED_REACHLEVEL"), displayLevel);
        }
        return LocalizationManager.GetText("UI_RESEARCH_REQUIRED_TECHS_TEXT");
    }

    private void FixedUpdate()
    {
        RefreshResearchProgress();
    }

    private void RefreshResearchProgress()
    {
        // Nothing is updated unless this panel's node is the one in the slot, so a panel showing
        // another node leaves its bar and price alone.
        if (Manager.ResearchSlot == null || Manager.ItemBeingResearched != researchType || researchType == ResearchCraftType.None)
        {
            return;
        }
        ResearchSlot slot = Manager.ResearchSlot;
        if (ResearchBar != null)
        {
            float duration = slot.GetDuration();
            // The fill is the elapsed fraction: a duration of 3600 s with 900 s left gives 1 -
            // 900/3600 = 0.75. A zero duration shows a full bar instead of dividing by zero.
            ResearchBar.ChangeBarFill(duration > 0f ? 1f - slot.GetRemainingTime() / duration : 1f);
            ResearchBar.ChangeText(StringUtil.GetTimeString(slot.GetRemainingTime(), false));
        }
        if (InstantCostText != null)
        {
            InstantCostText.text = StringUtil.GetPremiumCostString(slot.GetInstantPrice(), true, false);
        }
    }

    public void ResearchButtonClicked()
    {
        // Only one research runs at a time, and this is checked first, so the player hears about
        // the running research before any cost problem.
        if (Manager.IsResearchUnderway())
        {
            UIController.Instance.ShowInfoMessage(LocalizationManager.GetText("UI_RESEARCH_ALREADY_RUNNING_TEXT"));
            return;
        }
        if (!CanResearch())
        {
            UIController.Instance.ShowInfoMessage(GetLockedText());
            return;
        }
        if (!Manager.CanAffordRecipe(researchType))
        {
            // The type is copied into a local, so the callback starts the research picked now even
            // if the panel is later refreshed for another node.
            ResearchCraftType type = researchType;
            int level = Manager.GetBoosterUpgradeLevel(type);
            // The callback passes false as priceCheck, while the direct path below passes true.
            GenericAdvisorDialog.Instance.ShowMissingResourcesDialog(CraftingDefinition.GetResearchUnlockPrice(type, level),
                CraftingDefinition.GetResearchUnlockIngredients(type, level), () => BeginResearch(type, false), "Research", "ResearchStarted", type.ToString());
            return;
        }
        BeginResearch(researchType, true);
    }

    private void BeginResearch(ResearchCraftType type, bool priceCheck)
    {
        // If the manager refuses to start, no sound plays and nothing is refreshed.
        bool started = Manager.IsRecipeDiscovered(type) ? Manager.TryBeginUpgrade(type, priceCheck) : Manager.TryToBeginResearch(type, priceCheck);
        if (!started)
        {
            return;
        }
        AudioManager.Instance.PlaySoundFX(AudioManager.SoundFXType.SimpleBlip);
        // The tree is refreshed before this panel, so both show the node's new state.
        UIController.Instance.ResearchUIController.ResearchTreePanel.Refresh();
        Refresh(type);
    }

    public void InstantFinishButtonClicked()
    {
        if (Manager.ItemBeingResearched != researchType)
        {
            return;
        }
        int cost = Manager.ResearchSlot.GetInstantPrice();
        // When Pay returns false, the slot is left untouched. On success, the UI is told about the
        // negative premium change.
        if (!PlayerProfile.CurrentPlayer.Pay(cost, Currency.Premium))
        {
            return;
        }
        UIController.Instance.PlayerReceivedPremiumMoney(-cost);
        // The timer is reset and UpdateStep is called only after the diamonds were taken.
        Manager.ResearchSlot.InitTimer(TimeManager.Now);
        Manager.UpdateStep();
        Refresh(researchType);
    }

    public void ToggleVisibility(bool show)
    {
        UIUtil.ShowHideUiElement(GetComponent<UIElement>(), show, false);
    }
}
