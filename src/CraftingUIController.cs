/*
 * Runs the crafting screen for one active production, either the timed or the instant one. The two
 * Open handlers pick the production and ask its lock panel whether it is locked; if not, they call
 * Refresh and show the contents. Refresh redraws the production slot views by index, rebuilds the
 * recipe list from a growing pool of item views, and updates the unlock-slot button. Craft,
 * recipe-select and unlock handlers change state and then call Refresh. Start must run first,
 * because it creates the lists that Refresh reads.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DoozyUI;
using System.Collections.Generic;
using TMPro;

public class CraftingUIController : MonoBehaviour
{
    #region Components
    /// <summary>
    /// Panel holding the crafting contents
    /// </summary>
    public UIElement ContentsPanel;

    /// <summary>
    /// The production slots. 
    /// </summary>
    private List<CraftingProductionSlotUIItem> productionSlots;

    /// <summary>
    /// Parent of the slot views. Its children are collected once in Start, so the number of slot
    /// views is fixed from then on.
    /// </summary>
    [SerializeField]
    private GameObject productionSlotsList;

    public GameObject WorldCraftingButton;

    public CraftingRecipeUIItem RecipeUI;
    public GameObject RecipesListParent;
    /// <summary>
    /// A pool of recipe item views that only grows; views left over on a refresh are hidden, not
    /// destroyed.
    /// </summary>
    private List<CraftingRecipeSmallUIItem> discoveredRecipesItems;

    /// <summary>
    /// There is one lock panel per production kind, and opening either production hides the other
    /// one's panel.
    /// </summary>
    public CraftingResearchLockedPanel InstantLockedPanel;
    public CraftingResearchLockedPanel TimedLockPanel;

    public GameObject UnlockNewSlotButton;
    public TextMeshProUGUI UnlockNewSlotCostText;

    /// <summary>
    /// This is set by the two Open handlers. While it is null, Refresh and UnlockNewSlotClicked do
    /// nothing.
    /// </summary>
    public WarehouseProductionComponent ActiveProduction;
    #endregion
    #region Unity Methods
    void Start()
    {
        discoveredRecipesItems = new List<CraftingRecipeSmallUIItem>();
        CreateProductionSlots();
    }

    private void CreateProductionSlots()
    {
        productionSlots = new List<CraftingProductionSlotUIItem>();
        // GetComponentsInChildren without the include-inactive flag skips inactive children, so
        // slot views must be active when Start runs to be collected.
        productionSlots.AddRange(productionSlotsList.GetComponentsInChildren<CraftingProductionSlotUIItem>());
    }

    #endregion
    private void CreateDiscoveredRecipeItem(CraftingRecipe recipe)
    {
        if (recipe == null)
        {
            return;
        }

        System.Action<CraftingRecipe> OnSelectAction = DiscoveredRecipeItemClicked;

        GameObject itemObj = GameObject.Instantiate(ResourcesManager.Instance.DiscoveredRecipeWhItemPrefab);
        // Passing false keeps the prefab's local layout values instead of its world position,
        // which suits a layout parent.
        itemObj.transform.SetParent(RecipesListParent.transform, false);
        CraftingRecipeSmallUIItem item = itemObj.GetComponent<CraftingRecipeSmallUIItem>();
        item.Init(recipe);
        item.AddOnClickAction(OnSelectAction);
        discoveredRecipesItems.Add(item);
    }

    public void Refresh()
    {
        // cancel refresh if we have no production to show
        if (ActiveProduction == null)
        {
            return;
        }

        RefreshProductionSlots();

        // The recipe currently shown in RecipeUI is read here but not used afterwards.
        CraftingRecipe currentRecipe = RecipeUI.CurrentRecipe;

        RefreshDiscoveredRecipesList();

        RefreshUnlockSlotButton();
    }

    private void RefreshUnlockSlotButton()
    {
        // The button is shown only while the production allows another slot.
        bool canUnlockNewSlots = ActiveProduction.CanUnlockNewProductionSlot();

        if (canUnlockNewSlots)
        {
            int diamondsCost = ActiveProduction.GetProductionSlotUnlockPrice();
            bool canAfford = PlayerProfile.CurrentPlayer.CanPay(diamondsCost, Currency.Premium);
            // The cost turns red when the player can't pay it; for example, a cost of 50 with 30
            // premium currency is shown in red.
            string costStyle = canAfford ? Constants.HexColorWhite : Constants.HexColorRed;
            UnlockNewSlotCostText.text = UIUtil.GetColoredText(costStyle, diamondsCost.ToString());
            // Moving the button to the end of its parent's children keeps it after the other
            // siblings in layout order.
            UnlockNewSlotButton.transform.SetAsLastSibling();
            UnlockNewSlotButton.gameObject.SetActive(true);
        }
        else
        {
            UnlockNewSlotButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Maps data slots onto views by index. With 4 views and 2 data slots, views 0 and 1 are filled
    /// and shown and views 2 and 3 are hidden. Data slots beyond the number of views are not shown.
    /// </summary>
    private void RefreshProductionSlots()
    {
        int counter = 0;

        WarehouseProductionComponent currentProduction = ActiveProduction;
        if (currentProduction == null)
        {
            return;
        }

        List<WarehouseProductionSlot> productionData = currentProduction.ProductionSlots;

        // show all items produced
        for (; counter < productionSlots.Count; counter++)
        {
            if (counter < productionData.Count)
            {
                productionSlots[counter].Init(productionData[counter]);
                productionSlots[counter].RefreshSlotUI();
                productionSlots[counter].gameObject.SetActive(true);
            }
            else
            {
                productionSlots[counter].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Reuses pooled views by index and creates new ones only when the pool runs out. With a pool
    /// of 3 and 5 recipes, 3 views are reused and 2 are created. With 2 recipes, 2 are reused and 1
    /// is hidden.
    /// </summary>
    private void RefreshDiscoveredRecipesList()
    {
        int counter = 0;
        // show icons for every discovered recipe
        List<CraftingRecipe> recipesList = GetCraftingRecipesList();
        for (int i = 0; i < recipesList.Count; i++)
        {
            CraftingRecipe recipe = recipesList[i];

            // if we have no more "slots", create a new one
            if (counter >= discoveredRecipesItems.Count)
            {
                CreateDiscoveredRecipeItem(recipe);
            }
            else
            {
                // else use the one in that slot
                CraftingRecipeSmallUIItem item = discoveredRecipesItems[counter];
                item.Init(recipe);
                item.gameObject.SetActive(true);
            }
            counter++;
        }

        // hide any not currently used slots
        for (; counter < discoveredRecipesItems.Count; counter++)
        {
            CraftingRecipeSmallUIItem item = discoveredRecipesItems[counter];
            item.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Gets the sorted list of recipes the active production can craft; undiscovered recipes are
    /// put in the end of the list.
    /// </summary>
    private List<CraftingRecipe> GetCraftingRecipesList()
    {
        List<CraftingRecipe> recipes = new List<CraftingRecipe>();


        // get all recipes   
        foreach (ResearchCraftType researchCraftType in
            CraftingDefinition.ResearchCraftDefinitions.Keys)
        {
            CraftingRecipe recipe = ResearchCraftManager.GetCraftingRecipe(researchCraftType);
            // the production currently open can produce this type of recipe
            if (ActiveProduction != null &&
                ActiveProduction.CanProduceItem(recipe.Result))
            {
                recipes.Add(recipe);
            }
        }

        // now sort them
        recipes.Sort(delegate (CraftingRecipe r1, CraftingRecipe r2)
        {
            bool r1Discovered = ResearchCraftManager.Instance.IsRecipeDiscovered(r1.RecipeType);
            bool r2Discovered = ResearchCraftManager.Instance.IsRecipeDiscovered(r2.RecipeType);
            // both have the same "discovered" status
            if (r1Discovered == r2Discovered)
            {
                int levelCompare = r1.UnlockLevel.CompareTo(r2.UnlockLevel);
                if (levelCompare == 0)
                {
                    // List.Sort is not stable, so this last key gives recipes of equal status and
                    // level a fixed order between refreshes.
                    return r1.RecipeType.CompareTo(r2.RecipeType);
                }
                else
                {
                    return levelCompare;
                }
            }
            // otherwise they have a different status, discovered means leftmost
            else
            {
                if (r1Discovered)
                {
                    return -1; // the first one comes first
                }
                else
                {
                    return 1; //the second is greater than the first
                }
            }
        });

        return recipes;
    }

    public void CraftButtonClicked()
    {
        RecipeUI.TryToCraft();
        // Refreshing after a craft attempt shows the changed slots and the unlock button state.
        Refresh();
    }

    private void DiscoveredRecipeItemClicked(CraftingRecipe recipe)
    {
        if (recipe == null)
        {
            return;
        }

        // Shows the picked recipe in the detail view, then redraws the lists.
        RecipeUI.Init(recipe);
        Refresh();
    }

    public void OpenCraftingTimedBoostersClicked()
    {
        // When the tutorial check returns true, the screen does not open.
        if (TutorialActionManager.CheckResearchTutorialStart())
        {
            return;
        }


        // The production is set before the lock check, so it stays set to this production even
        // when the lock panel stops the screen from opening.
        ActiveProduction = ResearchCraftManager.Instance.TimedProduction;
        // True means the lock panel is now showing; the contents are then neither refreshed nor
        // shown.
        bool lockPanelOn = TimedLockPanel.RefreshCraftingLockedPanel(ActiveProduction);
        InstantLockedPanel.ToggleVisibility(false);

        if (lockPanelOn)
        {
            return;
        }

        Refresh();

        ToggleVisibility(true);


    }

    public void OpenCraftingInstantBoostersClicked()
    {
        if (TutorialActionManager.CheckResearchTutorialStart())
        {
            return;
        }

        ActiveProduction = ResearchCraftManager.Instance.InstantProduction;
        bool lockPanelOn = InstantLockedPanel.RefreshCraftingLockedPanel(ActiveProduction);
        TimedLockPanel.ToggleVisibility(false);

        if (lockPanelOn)
        {
            return;
        }

        Refresh();

        ToggleVisibility(true);


    }

    public void UnlockNewSlotClicked()
    {
        if (ActiveProduction == null)
        {
            return;
        }

        // The screen is redrawn only when a slot was actually unlocked.
        bool unlocked = ActiveProduction.TryUnlockNewProductionSlot();
        if (unlocked)
        {
            Refresh();
        }
    }

    public void ToggleVisibility(bool show)
    {
        UIUtil.ShowHideUiElement(ContentsPanel, show, false);
        // Hiding the contents also hides both lock panels, while showing leaves them as they are.
        if (!show)
        {
            InstantLockedPanel.ToggleVisibility(false);
            TimedLockPanel.ToggleVisibility(false);
        }
    }

    public void OnShow()
    {
        Refresh();

        if (RecipesListParent != null)
        {
            ScrollRect scrollRect = RecipesListParent.GetComponentInParent<ScrollRect>();
            if (scrollRect != null)
            {
                // In ScrollRect, a vertical normalized position of 1 is the top.
                scrollRect.verticalNormalizedPosition = 1f; // scroll vertical to top
            }
        }

        // The recipe detail stays hidden each time the screen opens, until a recipe is picked.
        RecipeUI.ToggleVisibility(false);
    }

    public void OnHide()
    {
        // Clears the selection that is shared by all small recipe items through a static field.
        CraftingRecipeSmallUIItem.SelectedItem = null;
        RecipeUI.ToggleVisibility(false);
    }
}
