using System.Collections.Generic;

/// <summary>
/// The handyman's room. Its handyman keeps the cells of the closet's block region clean and
/// wanders among those of them that are free to walk to.
/// </summary>
public class HandymanCloset : Room
{
    private List<GridCell> cellsInRange;
    private List<GridCell> wanderingCells;

    /// <summary>
    /// The cells of the block region the closet stands in.
    /// </summary>
    public List<GridCell> CellsInRange
    {
        get
        {
            if (cellsInRange == null)
            {
                cellsInRange = new List<GridCell>();
                if (CenterCell != null)
                {
                    List<GridBlock> blocks = BlockManager.Instance.GetBlocksInRegion(CenterCell.BlockRegion);
                    for (int i = 0; i < blocks.Count; i++)
                    {
                        cellsInRange.AddRange(blocks[i].Cells);
                    }
                }
            }
            return cellsInRange;
        }
    }

    public List<GridCell> GetWanderingCells()
    {
        if (wanderingCells == null)
        {
            wanderingCells = CellsInRange.FindAll(PathManager.IsCellValidWanderingTarget);
        }
        return wanderingCells;
    }

    /// <summary>
    /// Forgets the cells worked out for the closet, after the grid changed.
    /// </summary>
    public void ClearWanderingCells()
    {
        wanderingCells = null;
        cellsInRange = null;
    }

    public override void FixPosition()
    {
        ClearWanderingCells();
        base.FixPosition();
    }
}
