using System.Collections.Generic;

// One research/crafting recipe: the item it makes, its ingredients, the player level it unlocks at
// and its research levels. RecipeType and Value are filled in by CraftingDefinition.
public class CraftingRecipe
{
    public ResearchCraftType RecipeType;
    public WarehouseItemType Result;
    public List<WarehouseItemType> Ingredients;
    public int UnlockLevel;
    public List<CraftingRecipeLevelDefinition> RecipeLevelDefinitions;
    // the summed price of the ingredients
    public float Value;

    public CraftingRecipe(WarehouseItemType result, List<WarehouseItemType> ingredients, int unlockLevel, List<CraftingRecipeLevelDefinition> recipeLevelDefinitions)
    {
        Result = result;
        Ingredients = ingredients;
        UnlockLevel = unlockLevel;
        RecipeLevelDefinitions = recipeLevelDefinitions;
    }
}
