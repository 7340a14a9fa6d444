/*
 * Singleton that tracks which crafting recipes the player has researched and their upgrade levels,
 * runs one research at a time through a ResearchSlot, and owns the timed and instant booster
 * production components. The static constructor fills a recipe table once for every recipe type
 * except None. TryToBeginResearch and TryBeginUpgrade check eligibility, optionally charge money
 * and warehouse ingredients, then StartResearch hands the type to the slot. UpdateStep polls the
 * slot, and FinishResearch either discovers the recipe or raises its level, notifies the UI and
 * empties the slot. Init must run before most methods, since the dictionary, components and slot
 * stay null until then.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using AlleTro.Analytics;
using System.Linq;

public class ResearchCraftManager
{
    /// <summary>
    /// Compares recipe types by enum equality and hashes them by their underlying integer value; it
    /// is the comparer for the static recipe table.
    /// </summary>
    public class ResearchCraftComparer : IEqualityComparer<ResearchCraftType>
    {
        public bool Equals(ResearchCraftType x, ResearchCraftType y)
        {
            return x == y;
        }

        public int GetHashCode (ResearchCraftType obj) {
            return (int) obj;
        }
    }

    private static ResearchCraftManager instance;
    /// <summary>
    /// Created lazily on first access. The getter does not call Init, so the caller must call it
    /// before recipes or slots are used.
    /// </summary>
    public static ResearchCraftManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ResearchCraftManager();
            }
            return instance;
        }
    }

    public WarehouseProductionComponent TimedProduction;
    public WarehouseProductionComponent InstantProduction;
    /// <summary>
    /// A key present means the recipe is researched. The value is its upgrade level, starting at 0
    /// in AddResearchedItem and raised by one per upgrade up to CraftingDefinition's max level.
    /// </summary>
    public Dictionary<ResearchCraftType, int> DiscoveredRecipes;

    /// <summary>
    /// None means no research is running; IsResearchUnderway and FinishResearch rely on this.
    /// </summary>
    public ResearchCraftType ItemBeingResearched;
    public ResearchSlot ResearchSlot;

    /// <summary>
    /// Invoked at the end of FinishResearch, but not while GameStateManager reports a hospital load
    /// or save in progress.
    /// </summary>
    public Action onResearchSlotFinish;

    //definition of all craft recipes for the items, one item has only one recipe, but when that is researched the whole tree has to be upgraded
    static Dictionary<ResearchCraftType, CraftingRecipe> definedRecipes = new Dictionary<ResearchCraftType, CraftingRecipe>(new ResearchCraftComparer());

    /// <summary>
    /// Runs once per program before first use of the class. Whatever CraftingDefinition returns is
    /// stored, even null, so GetCraftingRecipe can return null for a listed type as well as for
    /// None.
    /// </summary>
    static ResearchCraftManager()
    {
        IEnumerable<ResearchCraftType> types = EnumUtil.GetValues<ResearchCraftType>();
        foreach (ResearchCraftType type in types)
        {
            if(type == ResearchCraftType.None)
            {
                continue;
            }
            CraftingRecipe recipe = CraftingDefinition.GetCraftRecipeDefinition(type);
            definedRecipes[type] = recipe;
        }
    }

    /// <summary>
    /// Research only completes when this is called, because finishing is detected by polling the
    /// slot's timer here.
    /// </summary>
    public void UpdateStep()
    {
        CheckResearchFinished();
    }

    /// <summary>
    /// Replaces all state with fresh objects: an empty recipe dictionary, two production components
    /// that each start with 1 slot capped at the same maximum but with separate slot cost tables,
    /// and an idle research slot.
    /// </summary>
    public void Init()
    {
        this.DiscoveredRecipes = new Dictionary<ResearchCraftType, int>();
        TimedProduction = new WarehouseProductionComponent(WarehouseProductionType.TimedBoosters, 
            1,
            HossimSettings.MaxCraftingProductionSlots,
            HossimSettings.BoosterLabSlotUnlockCosts);
        InstantProduction = new WarehouseProductionComponent(WarehouseProductionType.InstantBoosters,
            1,
            HossimSettings.MaxCraftingProductionSlots,
            HossimSettings.PharmaFactorySlotUnlockCosts);
        ResearchSlot = new ResearchSlot();
    }

    /// <summary>
    /// Resets the running research type to None and empties recipes and production slots while
    /// keeping the same objects, so Init must have run first.
    /// </summary>
    public void Clear()
    {
        ItemBeingResearched = ResearchCraftType.None;
        this.DiscoveredRecipes.Clear();
        TimedProduction.Clear();
        InstantProduction.Clear();
    }

    public static CraftingRecipe GetCraftingRecipe(ResearchCraftType recipeType)
    {
        if(definedRecipes.ContainsKey(recipeType))
        {
            return definedRecipes[recipeType];
        }
        return null;
    }

    /// <summary>
    /// Checks run in order: component, recipe, then warehouse stock. Ingredients are removed and
    /// analytics sent only after the component has accepted the result into a free slot, so a
    /// failed production start takes nothing from the warehouse.
    /// </summary>
    public bool TryToCraft(WarehouseProductionComponent production, CraftingRecipe recipe)
    {
        if(production == null)
        {
            return false;
        }

        if(recipe == null)
        {
            return false;
        }

        if(!AreIngredientsStocked(recipe))
        {
            return false;
        }

        if(production.TryToProduce(recipe.Result))
        {
            Dictionary<WarehouseItemType, int> itemType = recipe.Ingredients.FrequencyDict();
            Warehouse.PlayerWarehouse.RemoveItems(itemType);
            Dictionary<string, Dictionary<string, string>> durable = EventDefinitions.CreatePurchaseParams("Crafting", "CraftingStarted", recipe.RecipeType.ToString(), EventDefinitions.GetWarehouseItemParams(itemType));
            AnalyticsManager.SendAlleTroBalanceChangeEvent(durable);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Builds the same per-item ingredient dictionary that TryToCraft removes and asks the
    /// warehouse whether all of it is in stock; a null recipe counts as not stocked.
    /// </summary>
    public bool AreIngredientsStocked(CraftingRecipe recipe)
    {
        if(recipe == null)
        {
            return false;
        }

        Dictionary<WarehouseItemType, int> itemType = recipe.Ingredients.FrequencyDict();
        if(!Warehouse.PlayerWarehouse.ItemStockCheck(itemType))
        {
            return false;
        }

        return true;
    }

    public bool IsRecipeDiscovered(ResearchCraftType recipeType)
    {
        if(DiscoveredRecipes == null)
        {
            return false;
        }

        return DiscoveredRecipes.ContainsKey(recipeType);
    }

    /// <summary>
    /// True when the recipe is discovered and its stored level reaches the requested one, e.g.
    /// stored level 2 satisfies requests 1 and 2 but not 3. An undiscovered recipe gives false even
    /// for level 0.
    /// </summary>
    public bool IsRecipeUpgraded(ResearchCraftType recipeType, int upgradeLevel)
    {
        if(DiscoveredRecipes == null)
        {
            return false;
        }

        if(DiscoveredRecipes.ContainsKey(recipeType) && DiscoveredRecipes[recipeType] >= upgradeLevel)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Looks up the tech requirements for the level the next upgrade would reach, from
    /// GetBoosterUpgradeLevel. Every required tech must be at or above its listed level, and a null
    /// requirement table blocks the upgrade. For an undiscovered recipe IsMaxLevel is false and the
    /// level asked for is 0.
    /// </summary>
    public bool CanUpgradeRecipe(ResearchCraftType recipeType)
    {
        int upgradeLevel = GetBoosterUpgradeLevel(recipeType);
        if(IsMaxLevel(recipeType))
        {
            return false;
        }
        
        Dictionary<ResearchCraftType, int> techTree = CraftingDefinition.GetRecipeRequiredTechs(recipeType, upgradeLevel);
        if(techTree == null)
        {
            return false;
        }

        foreach(KeyValuePair<ResearchCraftType, int> tech in techTree)
        {
            if(!IsRecipeUpgraded(tech.Key, tech.Value))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Undiscovered recipes are never at max level. A discovered one is when its stored level is at
    /// or above CraftingDefinition's max.
    /// </summary>
    public bool IsMaxLevel(ResearchCraftType recipeType)
    {
        if(!DiscoveredRecipes.ContainsKey(recipeType))
        {
            return false;
        }

        return DiscoveredRecipes[recipeType] >= CraftingDefinition.GetMaxLevel(recipeType);
    }

    /// <summary>
    /// Only undiscovered recipes with a definition qualify. The level-0 tech requirements are
    /// checked only for discovery, with their listed levels ignored, unlike CanUpgradeRecipe. The
    /// current player's level must also reach the recipe's unlock level.
    /// </summary>
    public bool IsRecipeResearchable(ResearchCraftType recipeType)
    {
        if(DiscoveredRecipes == null)
        {
            return false;
        }

        if (IsRecipeDiscovered(recipeType))
        {
            return false;
        }
        
        CraftingRecipe recipe = CraftingDefinition.GetCraftRecipeDefinition(recipeType);
        if(recipe == null)
        {
            return false;
        }

        //check if the current tech tree for the recipe is unlocked fully
        Dictionary<ResearchCraftType, int> techTree = CraftingDefinition.GetRecipeRequiredTechs(recipeType, 0);
        foreach(KeyValuePair<ResearchCraftType, int> tech in techTree)
        {
            if (!IsRecipeDiscovered(tech.Key))
            {
                return false;
            }
        }

        if (!IsRecipeLevelUnlocked(recipeType, PlayerProfile.CurrentPlayer.Level))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// A negative unlock level means the recipe is never unlocked. Otherwise, e.g. with unlock
    /// level 5, a player at 5 passes and a player at 4 does not.
    /// </summary>
    public bool IsRecipeLevelUnlocked(ResearchCraftType recipeType, int playerLevel)
    {
        if (DiscoveredRecipes == null)
        {
            return false;
        }

        int unlockLevel = CraftingDefinition.GetResearchUnlockLevel(recipeType);
        if (unlockLevel < 0)
        {
            return false;
        }
        
        if(playerLevel >= unlockLevel)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Price and ingredients are taken for the level from GetBoosterUpgradeLevel. The player needs
    /// both enough regular currency and every ingredient in stock.
    /// </summary>
    public bool CanAffordRecipe(ResearchCraftType recipeType)
    {
        if(DiscoveredRecipes == null)
        {
            return false;
        }
        
        int upgradeLevel = GetBoosterUpgradeLevel(recipeType);
        //check price of recipe and return whether player can afford it
        int price = CraftingDefinition.GetResearchUnlockPrice(recipeType, upgradeLevel);
        if(!PlayerProfile.CurrentPlayer.CanPay(price, Currency.Regular))
        {
            return false;
        }
        
        Dictionary<WarehouseItemType, int> ingredients = CraftingDefinition.GetResearchUnlockIngredients(recipeType, upgradeLevel);
        if(!Warehouse.PlayerWarehouse.ItemStockCheck(ingredients))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// With priceCheck false, the affordability test, payment, ingredient removal and analytics are
    /// all skipped and the research starts for free. Otherwise the charge uses the same upgrade
    /// level as CanAffordRecipe, so the amount taken matches the amount checked, and the UI is told
    /// of a negative money change.
    /// </summary>
    public bool TryToBeginResearch(ResearchCraftType recipeType, bool priceCheck = true)
    {
        if(!IsRecipeResearchable(recipeType))
        {
            return false;
        }

        if (priceCheck)
        {
            if (!CanAffordRecipe(recipeType))
            {
                return false;
            }

            int upgradeLevel = GetBoosterUpgradeLevel(recipeType);
            int price = CraftingDefinition.GetResearchUnlockPrice(recipeType, upgradeLevel);
            PlayerProfile.CurrentPlayer.Pay((long)price, Currency.Regular);
            UIController.Instance.PlayerReceivedMoney(-price);
            Dictionary<WarehouseItemType, int> ingredients = CraftingDefinition.GetResearchUnlockIngredients(recipeType, upgradeLevel);
            Warehouse.PlayerWarehouse.RemoveItems(ingredients);

            string[] parameters = EventDefinitions.GetMoneyParams(price).Concat(EventDefinitions.GetWarehouseItemParams(ingredients)).ToArray();
            Dictionary<string, Dictionary<string, string>> durable = EventDefinitions.CreatePurchaseParams("Research", "ResearchStarted", recipeType.ToString(), parameters);
            AnalyticsManager.SendAlleTroBalanceChangeEvent(durable);
        }

        StartResearch(recipeType);
        return true;
    }

    /// <summary>
    /// Same charge and start sequence as TryToBeginResearch, but gated by CanUpgradeRecipe instead
    /// of IsRecipeResearchable. Analytics still record it under the ResearchStarted label.
    /// </summary>
    public bool TryBeginUpgrade(ResearchCraftType recipeType, bool priceCheck = true)
    {
        if(!CanUpgradeRecipe(recipeType))
        {
            return false;
        }

        if (priceCheck)
        {
            if (!CanAffordRecipe(recipeType))
            {
                return false;
            }

            int upgradeLevel = GetBoosterUpgradeLevel(recipeType);
            int price = CraftingDefinition.GetResearchUnlockPrice(recipeType, upgradeLevel);
            PlayerProfile.CurrentPlayer.Pay((long)price, Currency.Regular);
            UIController.Instance.PlayerReceivedMoney(-price);

            Dictionary<WarehouseItemType, int> ingredients = CraftingDefinition.GetResearchUnlockIngredients(recipeType, upgradeLevel);
            Warehouse.PlayerWarehouse.RemoveItems(ingredients);

            string[] parameters = EventDefinitions.GetMoneyParams(price).Concat(EventDefinitions.GetWarehouseItemParams(ingredients)).ToArray();
            Dictionary<string, Dictionary<string, string>> durable = EventDefinitions.CreatePurchaseParams("Research", "ResearchStarted", recipeType.ToString(), parameters);
            AnalyticsManager.SendAlleTroBalanceChangeEvent(durable);
        }
        StartResearch(recipeType);
        return true;
    }

    public bool IsResearchUnderway()
    {
        return ItemBeingResearched != ResearchCraftType.None;
    }

    /// <summary>
    /// ResearchSlot.BeginResearch reads the upgrade level from ResearchCraftManager.Instance to
    /// pick the duration, so this assumes this object is the singleton instance.
    /// </summary>
    public void StartResearch(ResearchCraftType recipeType)
    {
        this.ItemBeingResearched = recipeType;
        this.ResearchSlot.BeginResearch(recipeType);
    }

    /// <summary>
    /// Discovery or upgrade is chosen by whether the recipe is already in DiscoveredRecipes. The UI
    /// is notified before ClearCurrentResearch because that call resets ItemBeingResearched to
    /// None.
    /// </summary>
    public void FinishResearch()
    {
        if (!IsRecipeDiscovered(ItemBeingResearched))
        {
            ResearchRecipe();
        }
        else
        {
            UpgradeRecipe(ItemBeingResearched);
        }

        if (UIController.Instance != null)
        {
            UIController.Instance.ResearchUIController.ResearchFinished(ItemBeingResearched);
        }

        ClearCurrentResearch();

        if (onResearchSlotFinish != null && !GameStateManager.IsLoadingSavingHospital)
        {
            onResearchSlotFinish();
        }
    }

    /// <summary>
    /// Sets the manager to no research and resets the slot's type and timer, so the next
    /// StartResearch finds the slot available.
    /// </summary>
    public void ClearCurrentResearch()
    {
        ItemBeingResearched = ResearchCraftType.None;
        ResearchSlot.Clear();
    }

    void CheckResearchFinished()
    {
        if (IsResearchUnderway())
        {
            if (ResearchSlot.IsResearchFinished())
            {
                FinishResearch();
            }
        }
    }

    /// <summary>
    /// Adds the recipe at level 0 and places one unit of its result item in the player's warehouse.
    /// The recipe comes from CraftingDefinition directly, not from the static table.
    /// </summary>
    void ResearchRecipe()
    {
        AddResearchedItem(ItemBeingResearched);

        CraftingRecipe craftRecipe = CraftingDefinition.GetCraftRecipeDefinition(ItemBeingResearched);
        WarehouseItemType item = craftRecipe.Result;
        Warehouse.PlayerWarehouse.AddItem(item, (int)1);
    }

    /// <summary>
    /// Raises the level by one, capped at the max, e.g. with max 3 level 2 becomes 3 and level 3
    /// stays 3. Undiscovered recipes are left unchanged.
    /// </summary>
    public void UpgradeRecipe(ResearchCraftType recipeType)
    {
        if (!DiscoveredRecipes.ContainsKey(recipeType))
        {
            return;
        }
        if(DiscoveredRecipes[recipeType] >= CraftingDefinition.GetMaxLevel(recipeType))
        {
            return;
        }

        DiscoveredRecipes[recipeType]++;
    }

    /// <summary>
    /// A duplicate call keeps the existing entry, so an already upgraded level is never reset to 0.
    /// </summary>
    public void AddResearchedItem(ResearchCraftType itemResearched)
    {
        if(DiscoveredRecipes.ContainsKey(itemResearched))
        {
            return;
        }

        DiscoveredRecipes.Add(itemResearched, 0);
    }

    /// <summary>
    /// Maps the warehouse item to its recipe type first. An undiscovered recipe reports 0, the same
    /// as a discovered one at level 0.
    /// </summary>
    public int GetBoosterLevel(WarehouseItemType warehouseItemType)
    {
        ResearchCraftType itemResearched = CraftingDefinition.GetItemCraftingRecipe(warehouseItemType);

        if(!DiscoveredRecipes.ContainsKey(itemResearched))
        {
            return 0;
        }

        return DiscoveredRecipes[itemResearched];
    }

    public int GetBoosterLevel(ResearchCraftType itemResearched)
    {
        if (!DiscoveredRecipes.ContainsKey(itemResearched))
        {
            return 0;
        }

        return DiscoveredRecipes[itemResearched];
    }

    /// <summary>
    /// Returns the level that the next research or upgrade targets. With max 3: undiscovered gives
    /// 0, level 0 gives 1, level 2 gives 3, and level 3 stays at 3.
    /// </summary>
    public int GetBoosterUpgradeLevel(ResearchCraftType itemResearched)
    {
        if (!DiscoveredRecipes.ContainsKey(itemResearched))
        {
            return 0;
        }

        if(DiscoveredRecipes[itemResearched] >= CraftingDefinition.GetMaxLevel(itemResearched))
        {
            return CraftingDefinition.GetMaxLevel(itemResearched);
        }

        return DiscoveredRecipes[itemResearched] + 1;
    }
}
