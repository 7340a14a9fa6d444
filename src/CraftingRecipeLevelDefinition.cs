using System.Collections.Generic;

// What researching one level of a recipe needs: other recipes at given levels, coins, items, and time (seconds).
// No required techs or items (null) means none are needed.
public class CraftingRecipeLevelDefinition
{
    public Dictionary<ResearchCraftType, int> UpgradeRequiredTechLevels;
    public int UpgradePrice;
    public Dictionary<WarehouseItemType, int> UpgradeIngredients;
    public float UpgradeTime;

    public CraftingRecipeLevelDefinition(Dictionary<ResearchCraftType, int> upgradeRequiredTechLevels, int upgradePrice, Dictionary<WarehouseItemType, int> upgradeIngredients, float upgradeTime)
    {
        UpgradeRequiredTechLevels = upgradeRequiredTechLevels;
        if (UpgradeRequiredTechLevels == null)
        {
            UpgradeRequiredTechLevels = new Dictionary<ResearchCraftType, int>();
        }
        UpgradePrice = upgradePrice;
        UpgradeIngredients = upgradeIngredients;
        if (UpgradeIngredients == null)
        {
            UpgradeIngredients = new Dictionary<WarehouseItemType, int>();
        }
        UpgradeTime = upgradeTime;
    }
}
