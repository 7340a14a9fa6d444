using System.Collections.Generic;
using UnityEngine;

// The hospital grid: its size, the cell patients enter by, the blocks (lower left cell and size,
// ids in order) grouped in regions (ids in order), the region open from the start and the
// pathways between the blocks. The main grid is the game's; the testing grid is one small block.
public class GridDefinition
{
    public static bool UsingTestingGrid = false;

    public int GridWidth;
    public int GridHeight;
    public Vector2 HospitalEntranceCoords;
    public Dictionary<int, Vector2> BlockLowerLeftCoords = new Dictionary<int, Vector2>();
    public List<GridRegionDefinition> Regions = new List<GridRegionDefinition>();
    public List<PathwayDefinition> Pathways;
    private Dictionary<int, Vector2> blockSizes = new Dictionary<int, Vector2>();
    private int initiallyOpenedRegion;

    GridDefinition(int width, int height, Vector2 entrance, int initiallyOpenedRegion, List<PathwayDefinition> pathways)
    {
        GridWidth = width;
        GridHeight = height;
        HospitalEntranceCoords = entrance;
        this.initiallyOpenedRegion = initiallyOpenedRegion;
        Pathways = pathways;
    }

    // Each block is { lower left x, lower left y, width, height }.
    GridDefinition AddRegion(int price, int blueprintsPrice, int unlockLevel, int requiredRegion, params int[][] blocks)
    {
        List<int> blockIds = new List<int>();
        for (int i = 0; i < blocks.Length; i++)
        {
            int blockId = BlockLowerLeftCoords.Count;
            BlockLowerLeftCoords[blockId] = new Vector2(blocks[i][0], blocks[i][1]);
            blockSizes[blockId] = new Vector2(blocks[i][2], blocks[i][3]);
            blockIds.Add(blockId);
        }
        Regions.Add(new GridRegionDefinition(blockIds, price, blueprintsPrice, unlockLevel, requiredRegion));
        return this;
    }

    public Vector2 GetBlockSize(int blockId)
    {
        return blockSizes[blockId];
    }

    public int GetInitiallyOpenedRegion()
    {
        return initiallyOpenedRegion;
    }

    public static GridDefinition GetCurrentGridDefinition()
    {
        return UsingTestingGrid ? TestingGrid : MainGrid;
    }

    #region Definitions
    // The blocks fill the spaces between the main grid's pathways; each pathway stub that reaches
    // into a block is the block's corridor from the street.
    static readonly GridDefinition MainGrid = new GridDefinition(80, 57, new Vector2(1, 24), 0, PathwayDefinition.MainGridPathways)
        // price, blueprints, unlock level, required region, blocks
        .AddRegion(0, 0, 0, -1, new[] { 2, 13, 11, 24 }, new[] { 13, 13, 11, 24 })
        .AddRegion(4000, 2, 4, 0, new[] { 31, 18, 9, 9 })
        .AddRegion(8000, 4, 6, 1, new[] { 41, 18, 19, 9 })
        .AddRegion(12000, 6, 8, 0, new[] { 25, 28, 17, 22 })
        .AddRegion(16000, 8, 10, 2, new[] { 43, 27, 17, 23 })
        .AddRegion(20000, 10, 12, 0, new[] { 2, 38, 22, 12 })
        .AddRegion(25000, 12, 14, 2, new[] { 61, 18, 11, 8 })
        .AddRegion(30000, 14, 16, 4, new[] { 63, 27, 15, 23 })
        .AddRegion(35000, 16, 18, 0, new[] { 2, 1, 22, 11 })
        .AddRegion(40000, 18, 20, 2, new[] { 50, 1, 28, 16 })
        .AddRegion(45000, 20, 22, 1, new[] { 25, 1, 24, 16 });

    static readonly GridDefinition TestingGrid = new GridDefinition(22, 22, new Vector2(0, 10), 0, new List<PathwayDefinition>
        {
            new PathwayDefinition(PathwayType.Vertical, new Vector2(0, 0), 22),
            new PathwayDefinition(PathwayType.Horizontal, new Vector2(1, 21), 21)
        })
        .AddRegion(0, 0, 0, -1, new[] { 1, 1, 20, 20 });
    #endregion
}
