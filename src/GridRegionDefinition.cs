using System.Collections.Generic;

// A region of the hospital grid: the blocks bought together, their price in coins and blueprints,
// the player level (as stored) from which they can be bought, and the region to buy before them.
public class GridRegionDefinition
{
    public List<int> GridBlocks;
    public int Price;
    public int BlueprintsPrice;
    public int UnlockLevel;
    public int RequiredRegion;  // -1: the region needs no other region

    public GridRegionDefinition(List<int> gridBlocks, int price, int blueprintsPrice, int unlockLevel, int requiredRegion)
    {
        GridBlocks = gridBlocks;
        Price = price;
        BlueprintsPrice = blueprintsPrice;
        UnlockLevel = unlockLevel;
        RequiredRegion = requiredRegion;
    }
}
