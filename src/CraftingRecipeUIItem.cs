/*
 * The recipe picked in the crafting window: the cure it makes and how long it takes, the
 * ingredients against the player's stock, and the cure's booster stats. TryToCraft asks
 * ResearchCraftManager to craft it in the open production (missing ingredients can be paid with
 * diamonds); a recipe not yet researched cannot be crafted.
 */
using System.Collections.Generic;
using DoozyUI;
using UnityEngine;
using TMPro;

public class CraftingRecipeUIItem : MonoBehaviour
{
    public WarehouseUIItemRecipeResult ResultItem;
    public WarehouseItemsDictPanel IngredientsPanel;
    public ResearchBoosterInfoStats BoosterStats;
    public GameObject CraftButton;
    public TextMeshProUGUI NotResearchedText;

    public CraftingRecipe CurrentRecipe { get; private set; }

    public void Init(CraftingRecipe recipe)
    {
        CurrentRecipe = recipe;
        if (recipe == null)
        {
            return;
        }
        ToggleVisibility(true);

        if (ResultItem != null)
        {
            ResultItem.Init(recipe.Result);
        }
        if (IngredientsPanel != null)
        {
            IngredientsPanel.Refresh(recipe.Ingredients.FrequencyDict());
        }
        if (BoosterStats != null)
        {
            BoosterStats.Init(recipe, false);
        }

        bool discovered = ResearchCraftManager.Instance.IsRecipeDiscovered(recipe.RecipeType);
        if (CraftButton != null)
        {
            CraftButton.SetActive(discovered);
        }
        if (NotResearchedText != null)
        {
            NotResearchedText.text = discovered ? string.Empty : LocalizationManager.GetText("UI_CRAFTING_RESEARCH_FIRST_TEXT");
        }
    }

    public void TryToCraft()
    {
        CraftingRecipe recipe = CurrentRecipe;
        if (recipe == null || !ResearchCraftManager.Instance.IsRecipeDiscovered(recipe.RecipeType))
        {
            return;
        }

        WarehouseProductionComponent production = UIController.Instance.CraftingUIController.ActiveProduction;
        if (production == null)
        {
            return;
        }
        if (!production.IsFreeProductionSlotAvailable())
        {
            UIController.Instance.ShowInfoMessage(LocalizationManager.GetText("INFOMESSAGES_PRODUCTION_SLOTS_FULL_TEXT"));
            return;
        }

        if (!ResearchCraftManager.Instance.AreIngredientsStocked(recipe))
        {
            Dictionary<WarehouseItemType, int> ingredients = recipe.Ingredients.FrequencyDict();
            GenericAdvisorDialog.Instance.ShowMissingResourcesDialog(0, ingredients, () =>
            {
                // the ingredients were taken with the diamonds
                production.TryToProduce(recipe.Result);
                UIController.Instance.CraftingUIController.Refresh();
                Init(recipe);
            }, "Crafting", "CraftingStarted", recipe.RecipeType.ToString());
            return;
        }

        if (ResearchCraftManager.Instance.TryToCraft(production, recipe))
        {
            AudioManager.Instance.PlaySoundFX(AudioManager.SoundFXType.SimpleBlip);
            Init(recipe);
        }
    }

    public void ToggleVisibility(bool show)
    {
        UIUtil.ShowHideUiElement(GetComponent<UIElement>(), show, false);
    }
}
