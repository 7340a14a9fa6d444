/*
 * Models a rectangular block of grid cells covering columns MinX up to but not including MaxX, and
 * rows MinY up to but not including MaxY. The block owns those cells, a visual block object, and
 * an open/closed state. The constructor works out the block's center, attaches the visual object
 * through BlockManager and positions it, builds the cells into GridManager's shared cell array,
 * and then marks the block closed. Opening the block marks its cells open, raises the model to
 * Elevation and notifies BlockManager. Closing it drops the model to the lobby elevation and
 * forgets its neighbouring-block records. Info-panel text is supplied through IInfoObject.
 */
using System.Collections.Generic;
using UnityEngine;

public class GridBlock : IInfoObject
{
    public List<GridCell> Cells;
    public int MinX;
    public int MinY;
    public int MaxX;
    public int MaxY;
    public int Elevation;
    public IGridBlockObject BlockGameObject;

    private Vector3 blockCenter;
    public Vector3 BlockCenter
    {
        get
        {
            return blockCenter;
        }
        set
        {
            blockCenter = value;
        }
    }

    /// <summary>
    /// Maps a neighbouring block id to the side (rotation) of this block that faces it;
    /// DestroyNeighbouringCorridor uses it to pick which wall and corridor to hide.
    /// </summary>
    private Dictionary<int, ItemRotation> NeighbouringBlocks;

    private bool isOpen;

    public bool IsOpen
    {
        get
        {
            return isOpen;
        }
        set
        {
            if (isOpen == value)
            {
                return;
            }

            isOpen = value;

            if (isOpen)
            {
                OpenBlock();
            }
            else
            {
                CloseBlock();
            }
        }
    }

    private int blockId = -1;
    public int BlockId
    {
        get
        {
            return blockId;
        }
    }

    /// <summary>
    /// -1 marks the region as not yet looked up; if the lookup itself returns -1, it is repeated on
    /// every read.
    /// </summary>
    private int blockRegion = -1;
    public int BlockRegion
    {
        get
        {
            if (blockRegion == -1)
            {
                blockRegion = BlockManager.GetBlockRegionIdForBlockId(BlockId);
            }

            return blockRegion;
        }
    }


    public GridBlock(int id, int minX, int minY, int maxX, int maxY)
    {
        MinX = minX;
        MinY = minY;
        this.MaxX = maxX;
        MaxY = maxY;

        blockId = id;

        Elevation = 0;
        // The midpoint is integer-divided before scaling, so a block from MinX 0 to MaxX 5 centers
        // at cell 2 (2 * PhysicalCellWidth), not 2.5 cells.
        BlockCenter = GridManager.GridBottomLeft + new Vector3((MinX + this.MaxX) / 2 * GridManager.PhysicalCellWidth, -0.05f, (MinY + MaxY) / 2 * GridManager.PhysicalCellHeight);

        // UpdateBlockPosition calls BlockGameObject without a null check, so attaching must come
        // before it.
        BlockManager.Instance.AttachBlockObject(this);
        UpdateBlockPosition();

        InitCells();

        // isOpen already starts false, so this assignment returns early and CloseBlock does not
        // run; InitCells has already set the cells closed.
        IsOpen = false;
    }


    /// <summary>
    /// Reads the isOpen field: an open block sits at Elevation, and a closed one sits at the lobby
    /// elevation. BlockCenter's own y is never changed.
    /// </summary>
    public void UpdateBlockPosition()
    {
        Vector3 posToSet = BlockCenter;
        if (isOpen)
        {
            posToSet.y = Elevation;
        }
        else
        {
            posToSet.y = HossimSettings.LobbyBlockElevation;
        }

        BlockGameObject.UpdateModelPosition(posToSet);
    }

    public void InitCells()
    {
        // The maximum bounds are exclusive, so a block from (0,0) to (4,3) holds 4 * 3 = 12 cells.
        int cellCount = (MaxX - MinX) * (MaxY - MinY);
        Cells = new List<GridCell>(cellCount);

        Vector3 center;

        // X is the outer loop, so Cells[0] is (MinX, MinY), and cell (x, y) sits at index (x -
        // MinX) * (MaxY - MinY) + (y - MinY).
        for (int x = MinX; x < MaxX; x++)
        {
            for (int y = MinY; y < MaxY; y++)
            {
                center = GridManager.GetGridCellPhysicalCoordinates(x, y);
                GridCell cell = new GridCell();
                center.y = Elevation;
                cell.Init(center, x, y, this);
                // Replaces whatever cell GridManager held at this coordinate, so the grid now
                // points at this block's cells.
                GridManager.Instance.Cells[x, y] = cell;

                cell.IsOutside = true;
                cell.IsOpen = false;

                Cells.Add(cell);
            }
        }
    }

    public void OpenCorridors()
    {
        for (int i = 0; i < Cells.Count; i++)
        {
            GridCell cell = Cells[i];
            // Stops at the first null entry instead of skipping it, leaving any later cells
            // untouched.
            if (cell == null)
            {
                return;
            }

            cell.IsCorridor = false;
        }
    }

    /// <summary>
    /// Cells get the open flag, the opposite outside flag, and are marked reachable in both states.
    /// </summary>
    private void ToggleCells()
    {
        BlockGameObject.SetOpen(isOpen);
        for (int i = 0; i < Cells.Count; i++)
        {
            if (Cells[i] != null)
            {
                Cells[i].IsOpen = isOpen;
                Cells[i].IsOutside = !isOpen;
                Cells[i].IsCurrentlyReachable = true;
            }
        }
    }

    private void OpenBlock()
    {
        ToggleCells();
        UpdateBlockPosition();
        BlockManager.Instance.GridBlockOpened(this);
    }

    /// <summary>
    /// Uses the current isOpen value, so calling it directly without changing IsOpen re-applies the
    /// present state.
    /// </summary>
    public void CloseBlock()
    {
        ToggleCells();
        UpdateBlockPosition();
        if (NeighbouringBlocks != null)
        {
            NeighbouringBlocks.Clear();
        }
    }

    public void ClearAllCellReachability()
    {
        for (int i = 0; i < Cells.Count; i++)
        {
            GridCell cell = Cells[i];

            if (cell != null)
            {
                cell.IsCurrentlyReachable = false;
            }
        }
    }

    /// <summary>
    /// An id that is not recorded is a no-op. Otherwise the wall and corridor on the matching side
    /// are hidden and the record is dropped.
    /// </summary>
    public void DestroyNeighbouringCorridor(int neighbourBlockId)
    {
        if (NeighbouringBlocks != null &&
            NeighbouringBlocks.ContainsKey(neighbourBlockId))
        {
            ItemRotation rot = NeighbouringBlocks[neighbourBlockId];
            if (BlockGameObject != null)
            {
                BlockGameObject.ToggleWall(rot, false);
                BlockGameObject.ToggleCorridor(rot, false);
            }

            NeighbouringBlocks.Remove(neighbourBlockId);
        }
    }

    /// <summary>
    /// The corner cells' centers are widened by half a cell on each side to give the outer edges.
    /// For example, a corner center at x 10 with cell width 2 gives a left edge of 9. The edges
    /// count as inside.
    /// </summary>
    public bool IsPointInBlock(Vector3 point)
    {
        GridCell bottomLeftCell = GridManager.Instance.GetGridCell(MinX, MinY);
        GridCell topRightCell = GridManager.Instance.GetGridCell(MaxX - 1, MaxY - 1);

        if (bottomLeftCell == null || topRightCell == null)
        {
            return false;
        }

        Vector2 blCell = new Vector2(bottomLeftCell.Position.x - HossimSettings.PhysicalCellWidth / 2f, bottomLeftCell.Position.z - HossimSettings.PhysicalCellHeight / 2f);
        Vector2 trCell = new Vector2(topRightCell.Position.x + HossimSettings.PhysicalCellWidth / 2f, topRightCell.Position.z + HossimSettings.PhysicalCellHeight / 2f);
        return point.x >= blCell.x && point.x <= trCell.x &&
               point.z >= blCell.y && point.z <= trCell.y;
    }

    /// <summary>
    /// A linear scan for the nearest cell center, with ties keeping the earlier cell. It requires
    /// at least one cell, and if every distance is 100000 or more it returns Cells[0].
    /// </summary>
    public GridCell SnapToGrid(Vector3 point)
    {
        float minDist = 100000;
        float dist;

        GridCell sel = Cells[0];

        for (int i = 0; i < Cells.Count; i++)
        {
            dist = (Cells[i].Position - point).magnitude;
            if (dist < minDist)
            {
                minDist = dist;
                sel = Cells[i];
            }
        }

        return sel;
    }

    public int GetPrice()
    {
        return BlockManager.Instance.GetBlockPrice();
    }

    public string GetName()
    {
        string name = string.Format("Block #{0}", blockId);

        return name;
    }

    public string GetShortName()
    {
        return GetName();
    }

    public string GetShortDescription()
    {
        return "Hospital expansion site.";
    }

    public string GetLongDescription()
    {
        return "Purchase this block to expand your hospital.";
    }

    public string GetDebugDesc()
    {
        string desc = string.Format("Block #{0}, ({1}, {2}) -> ({3},{4})", blockId, MinX, MinY, MaxX, MaxY);
        return desc;
    }

    public override string ToString()
    {
        return GetDebugDesc();
    }

    public bool DetailsSelected()
    {
        return true;
    }

    public void DetailsDeselected()
    {
    }

    public Vector3 GetPosition()
    {
        return BlockCenter;
    }

    public GridItem GetGridItem()
    {
        return null;
    }

    public Person GetPerson()
    {
        return null;
    }
}
