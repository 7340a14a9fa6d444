using System.Collections.Generic;
using AlleTro.Analytics;
using UnityEngine;

/// <summary>
/// Keeps the grid's blocks and answers for the block regions of the current GridDefinition:
/// which are bought, which can be bought next, their prices and unlock levels, and buys them.
/// A region is bought when all its blocks are open; it can be bought once the region it requires is.
/// </summary>
public class BlockManager
{
    private static BlockManager instance;

    public static BlockManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new BlockManager();
            }
            return instance;
        }
        set { instance = value; }
    }

    public List<GridBlock> GridBlocks = new List<GridBlock>();

    private static GridDefinition Definition
    {
        get
        {
            GridDefinition definition = GridManager.Instance.CurrentGridDefinition;
            return definition ?? GridDefinition.GetCurrentGridDefinition();
        }
    }

    #region Regions

    public static int GridRegionsCount
    {
        get { return Definition.Regions.Count; }
    }

    public static GridRegionDefinition GetBlockRegionById(int regionId)
    {
        List<GridRegionDefinition> regions = Definition.Regions;
        return regionId >= 0 && regionId < regions.Count ? regions[regionId] : null;
    }

    public static int GetBlockRegionIdForBlockId(int blockId)
    {
        List<GridRegionDefinition> regions = Definition.Regions;
        for (int i = 0; i < regions.Count; i++)
        {
            if (regions[i].GridBlocks.Contains(blockId))
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// The ids of all blocks in the region of the given block.
    /// </summary>
    public static List<int> GetBlockRegionByBlockId(int blockId)
    {
        GridRegionDefinition region = GetBlockRegionById(GetBlockRegionIdForBlockId(blockId));
        return region != null ? region.GridBlocks : null;
    }

    public List<GridBlock> GetBlocksInRegion(int regionId)
    {
        List<GridBlock> blocks = new List<GridBlock>();
        GridRegionDefinition region = GetBlockRegionById(regionId);
        if (region == null)
        {
            return blocks;
        }

        for (int i = 0; i < region.GridBlocks.Count; i++)
        {
            GridBlock block = GetBlockById(region.GridBlocks[i]);
            if (block != null)
            {
                blocks.Add(block);
            }
        }
        return blocks;
    }

    public bool IsRegionPurchased(int regionId)
    {
        List<GridBlock> blocks = GetBlocksInRegion(regionId);
        return blocks.Count > 0 && blocks.TrueForAll(block => block.IsOpen);
    }

    /// <summary>
    /// A region not bought yet whose required region is bought: the next expansions.
    /// </summary>
    public bool IsRegionEnabled(int regionId)
    {
        GridRegionDefinition region = GetBlockRegionById(regionId);
        if (region == null || IsRegionPurchased(regionId))
        {
            return false;
        }
        return region.RequiredRegion < 0 || IsRegionPurchased(region.RequiredRegion);
    }

    public int GetBlockRegionPrice(int regionId)
    {
        GridRegionDefinition region = GetBlockRegionById(regionId);
        return region != null ? region.Price : 0;
    }

    public int GetBlockBlueprintsPrice(int regionId)
    {
        GridRegionDefinition region = GetBlockRegionById(regionId);
        return region != null ? region.BlueprintsPrice : 0;
    }

    public int GetBlockRegionUnlockLevel(int regionId)
    {
        GridRegionDefinition region = GetBlockRegionById(regionId);
        return region != null ? region.UnlockLevel : 0;
    }

    public bool IsBlockRegionLevelUnlocked(int regionId)
    {
        return PlayerProfile.CurrentPlayer.Level >= GetBlockRegionUnlockLevel(regionId);
    }

    /// <summary>
    /// The price of the cheapest region that can be bought next.
    /// </summary>
    public int GetBlockPrice()
    {
        int price = 0;
        for (int i = 0; i < GridRegionsCount; i++)
        {
            int regionPrice = GetBlockRegionPrice(i);
            if (IsRegionEnabled(i) && (price == 0 || regionPrice < price))
            {
                price = regionPrice;
            }
        }
        return price;
    }

    public bool CanAffordBlockRegion(int regionId)
    {
        int blueprints = Warehouse.PlayerWarehouse.GetItemStocks(WarehouseItemType.Misc_Blueprint);
        return PlayerProfile.CurrentPlayer.CanPay(GetBlockRegionPrice(regionId), Currency.Regular) &&
               blueprints >= GetBlockBlueprintsPrice(regionId);
    }

    /// <summary>
    /// Opens the region's blocks. With payCosts the level and price are checked and the coins and
    /// blueprints are taken; without, the caller has already paid (the advisor dialog).
    /// </summary>
    public bool PurchaseBlockRegion(int regionId, bool payCosts)
    {
        List<GridBlock> blocks = GetBlocksInRegion(regionId);
        if (blocks.Count == 0 || IsRegionPurchased(regionId))
        {
            return false;
        }

        if (payCosts)
        {
            if (!IsBlockRegionLevelUnlocked(regionId) || !CanAffordBlockRegion(regionId))
            {
                return false;
            }

            int price = GetBlockRegionPrice(regionId);
            int blueprints = GetBlockBlueprintsPrice(regionId);
            PlayerProfile.CurrentPlayer.Pay(price, Currency.Regular);
            Warehouse.PlayerWarehouse.RemoveItem(WarehouseItemType.Misc_Blueprint, blueprints);

            List<string> costParams = new List<string>(EventDefinitions.GetMoneyParams(price));
            costParams.AddRange(EventDefinitions.GetWarehouseItemParams(new Dictionary<WarehouseItemType, int> { { WarehouseItemType.Misc_Blueprint, blueprints } }));
            AnalyticsManager.SendAlleTroBalanceChangeEvent(EventDefinitions.CreatePurchaseParams("Construction", "BlockPurchase", regionId.ToString(), costParams.ToArray()));
        }

        for (int i = 0; i < blocks.Count; i++)
        {
            blocks[i].IsOpen = true;
        }

        GridManager.Instance.FindAllReachableCells();
        PathManager.Instance.GridStateChanged();
        if (HospitalEnvironmentManager.Instance != null)
        {
            HospitalEnvironmentManager.Instance.UpdateEnvironment();
        }
        AchievementsManager.Instance.AddProgress(AchievementType.ExpandHospital);
        return true;
    }

    #endregion

    #region Blocks

    public void NewBlock(int blockId, int minX, int minY, int maxX, int maxY)
    {
        GridBlocks.Add(new GridBlock(blockId, minX, minY, maxX, maxY));
    }

    /// <summary>
    /// Gives the block its world model.
    /// </summary>
    public void AttachBlockObject(GridBlock block)
    {
        GameObject blockObject = new GameObject(block.GetName());
        block.BlockGameObject = blockObject.AddComponent<GridBlockController>();
    }

    public GridBlock GetBlockById(int blockId)
    {
        return GridBlocks.Find(block => block != null && block.BlockId == blockId);
    }

    public List<GridBlock> GetOpenedBlocks()
    {
        return GridBlocks.FindAll(block => block != null && block.IsOpen);
    }

    /// <summary>
    /// The block the position lies in, or null.
    /// </summary>
    public GridBlock SnapToBlock(Vector3 position, bool openOnly = false)
    {
        for (int i = 0; i < GridBlocks.Count; i++)
        {
            GridBlock block = GridBlocks[i];
            if (block == null || (openOnly && !block.IsOpen))
            {
                continue;
            }
            if (block.IsPointInBlock(position))
            {
                return block;
            }
        }
        return null;
    }

    /// <summary>
    /// An opened block's cells stop being corridors, except where the pathways run.
    /// </summary>
    public void GridBlockOpened(GridBlock block)
    {
        GridManager.Instance.UpdateBlockCorridors();
    }

    /// <summary>
    /// Closes every block, for the next hospital to open its own.
    /// </summary>
    public void ResetBlocks()
    {
        for (int i = 0; i < GridBlocks.Count; i++)
        {
            if (GridBlocks[i] != null)
            {
                GridBlocks[i].IsOpen = false;
            }
        }
    }

    #endregion
}
