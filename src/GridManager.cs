/*
 * Keeps the hospital map's cell grid as a singleton that is created the first time Instance is
 * read. Building a grid allocates the cell array, then asks BlockManager to make blocks and
 * PathwayManager to make pathways. Other members convert grid coordinates to world positions and
 * look cells up by coordinate, id, neighbour offset, radius or nearest position. Two breadth-first
 * searches over four-way neighbours share the visited-array and walkability helpers. One flags
 * cells reachable from the hospital entrance; the other, driven by CheckMapValidity, finds items a
 * pending placement would cut off from the corridors of its block region.
 */
using System.Collections.Generic;
using UnityEngine;

public class GridManager {
    /// <summary>
    /// Created on the first read of Instance; the setter can replace it or set it to null, and the
    /// next read then builds a fresh, empty manager.
    /// </summary>
    private static GridManager instance;
    private GridDefinition currentGridDefinition;
    /// <summary>
    /// Indexed [x, y] with x below GridWidth and y below GridHeight; null before CreateGrid and
    /// again after DestroyGrid.
    /// </summary>
    private GridCell[,] cells;
    /// <summary>
    /// Set to true when cells are created; after CheckMapValidity it is true only when no item was
    /// found unreachable.
    /// </summary>
    private bool isMapValid;
    /// <summary>
    /// Items flagged by the last CheckMapValidity search; the next call unflags them before it
    /// recomputes, and the list stays null until a check reaches a block.
    /// </summary>
    public List<GridItem> CurrentlyUnreachableItems;
    /// <summary>
    /// These statics copy the settings once, at class initialisation;
    /// GetGridCellPhysicalCoordinates reads the origin from GridBottomLeft but takes cell sizes
    /// straight from HossimSettings, so assigning PhysicalCellWidth or PhysicalCellHeight here does
    /// not change it.
    /// </summary>
    public static Vector3 GridBottomLeft = HossimSettings.GridBottomLeft;
    public static float PhysicalCellWidth = HossimSettings.PhysicalCellWidth;
    public static float PhysicalCellHeight = HossimSettings.PhysicalCellHeight;
    /// <summary>
    /// Orthogonal offsets in the order y+1, x+1, y-1, x-1; neighbour lists keep this order.
    /// </summary>
    static readonly List<Vector2> neighbourOffsets = new List<Vector2>() {
        new Vector2(0, 1),
        new Vector2(1, 0),
        new Vector2(0, -1),
        new Vector2(-1, 0),
    };

    /// <summary>
    /// Diagonal offsets, appended after the orthogonal ones only when diagonals are requested.
    /// </summary>
    static readonly List<Vector2> diagonalNeighbours = new List<Vector2>() {
        new Vector2(1, 1),
        new Vector2(1, -1),
        new Vector2(-1, 1),
        new Vector2(-1, -1)
    };

    public static GridManager Instance {
        get {
            if (instance == null) {
                instance = new GridManager();
            }
            return instance;
        }
        set => instance = value;
    }

    /// <summary>
    /// Grid x maps to world x and grid y to world z, with no vertical offset; with origin (10, 0,
    /// 5) and cells 2 by 2, cell (3, 4) gives (16, 0, 13).
    /// </summary>
    public static Vector3 GetGridCellPhysicalCoordinates(int x, int y) {
        var coords = new Vector3(x * HossimSettings.PhysicalCellWidth, 0,
                                                 y * HossimSettings.PhysicalCellHeight);
        var worldPosition = GridBottomLeft + coords;
        return worldPosition;
    }

    /// <summary>
    /// Same mapping, but fractional coordinates are kept, which lets MidpointBetweenCells land
    /// between cell positions.
    /// </summary>
    public static Vector3 GetGridCellPhysicalCoordinates(Vector2 gridCoords) {
        var coords = new Vector3(gridCoords.x * HossimSettings.PhysicalCellWidth, 0, gridCoords.y * HossimSettings.PhysicalCellHeight);
        var worldPosition = GridBottomLeft + coords;
        return worldPosition;
    }
    public int TotalGridWidth => currentGridDefinition.GridWidth;
    public int TotalGridHeight => currentGridDefinition.GridHeight;
    public GridDefinition CurrentGridDefinition { get => currentGridDefinition; private set => currentGridDefinition = value; }
    public GridCell[,] Cells { get => cells; private set => cells = value; }
    public bool IsMapValid { get => isMapValid; set => isMapValid = value; }

    /// <summary>
    /// Does nothing when the definition is null or a grid already exists, so DestroyGrid must run
    /// before a rebuild; the definition and array are set before blocks and pathways are built from
    /// them.
    /// </summary>
    public void CreateGrid(GridDefinition definition) {
        if (definition == null) {
            return;
        }

        if (Cells != null) {
            return;
        }
        currentGridDefinition = definition;

        CreateCells(definition);
        CreateGridBlocks(definition);
        PathwayManager.CreatePathways(definition);
    }

    void CreateCells(GridDefinition definition) {
        // Every slot starts null and this method fills none of them, so lookups must allow for
        // null cells.
        Cells = new GridCell[definition.GridWidth, definition.GridHeight];
        isMapValid = true;
    }

    /// <summary>
    /// Each block runs from its lower-left coordinate to that coordinate plus its size, both
    /// truncated to int; a block at (4, 6) with size (3, 2) ends at (7, 8).
    /// </summary>
    void CreateGridBlocks(GridDefinition definition) {
        int blockX;
        int blockY;
        int endX;
        int endY;
        foreach (var item in definition.BlockLowerLeftCoords) {
            var blockId = item.Key;
            var coord = item.Value;
            blockX = (int)coord.x;
            blockY = (int)coord.y;
            var blockSize = definition.GetBlockSize(blockId);
            endX = blockX + (int)blockSize.x;
            endY = blockY + (int)blockSize.y;
            BlockManager.Instance.NewBlock(blockId, blockX, blockY, endX, endY);
        }
    }

    /// <summary>
    /// Resets only the filth of existing cells to the minimum; it is a no-op before CreateGrid.
    /// </summary>
    public void ResetGrid() {
        if (cells == null) {
            return;
        }
        for (int i = 0; i < TotalGridWidth; i++) {
            for (int j = 0; j < TotalGridHeight; j++) {
                var cell = GetGridCell(i, j);
                if (cell != null) {
                    cell.Filth = HossimSettings.MinCellFilth;
                }
            }
        }
    }

    /// <summary>
    /// Clears only the array; the definition, blocks and pathways stay, and CreateGrid may run
    /// again.
    /// </summary>
    public void DestroyGrid() {
        Cells = null;
    }

    /// <summary>
    /// Corridors of every block are opened before the pathway refresh, so the refresh sees them.
    /// </summary>
    public void UpdateBlockCorridors() {
        for (int i = 0; i < BlockManager.Instance.GridBlocks.Count; i++) {
            var block = BlockManager.Instance.GridBlocks[i];
            if (block != null) {
                block.OpenCorridors();
            }
        }
        PathwayManager.UpdatePathways();
    }

    /// <summary>
    /// The block under the position gets first say; only when no block is found are all cells
    /// scanned by world distance.
    /// </summary>
    public GridCell SnapToGrid(Vector3 objectPosition) {
        var block = BlockManager.Instance.SnapToBlock(objectPosition, true);
        if (block != null) {
            return block.SnapToGrid(objectPosition);

        }

        // Brute force throughout entire grid to find a closest cell then return that.
        float dist;
        // Cells 100000 units or more away are never chosen, and Cells[0, 0] is returned when
        // nothing closer is found.
        float closestDist = 100000;
        GridCell closestCell = Cells[0, 0];

        for (int i = 0; i < TotalGridWidth; i++) {
            for (int j = 0; j < TotalGridHeight; j++) {
                if (Cells[i, j] == null) continue;

                dist = (Cells[i, j].Position - objectPosition).magnitude;
                if (dist < closestDist) {
                    closestDist = dist;
                    closestCell = Cells[i, j];
                }
            }
        }
        return closestCell;
    }

    /// <summary>
    /// Out-of-range coordinates or a missing grid give null, so callers can probe past the edges
    /// without bounds checks.
    /// </summary>
    public GridCell GetGridCell(int x, int y) {
        if (Cells == null || x < 0 || x >= TotalGridWidth || y < 0 || y >= TotalGridHeight) {
            return null;
        }
        return Cells[x, y];
    }

    public GridCell GetGridCell(Vector2 coords) {
        // The int casts truncate toward zero, so (-0.5, 2) maps to column 0 instead of falling off
        // the grid.
        return GetGridCell((int)coords.x, (int)coords.y);
    }

    /// <summary>
    /// Searches block cell lists rather than the array, skipping closed blocks by default, and
    /// returns the first cell with the id.
    /// </summary>
    public GridCell GetGridCellById(int cellId, bool openOnly = true) {

        for (int i = 0; i < BlockManager.Instance.GridBlocks.Count; i++) {
            var block = BlockManager.Instance.GridBlocks[i];

            if (openOnly && !block.IsOpen) continue;

            for (int k = 0; k < block.Cells.Count; k++) {
                if (block.Cells[k].CellId == cellId) {
                    return block.Cells[k];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Every offset adds a slot, null when it lies off the grid, so the list always has 4 entries,
    /// or 8 with diagonals, and callers must null-check each one.
    /// </summary>
    public List<GridCell> GetCellNeighbours(GridCell cell, bool diagonal = false) {
        var neighbours = diagonal ? new List<GridCell>(8) : new List<GridCell>(4);
        GridCell neighbour;
        for (int i = 0; i < neighbourOffsets.Count; i++) {
            neighbour = Instance.GetGridCell(cell.GridX + (int)neighbourOffsets[i].x, cell.GridY + (int)neighbourOffsets[i].y);
            neighbours.Add(neighbour);
        }
        if (diagonal) {
            for (int i = 0; i < diagonalNeighbours.Count; i++) {
                neighbour = Instance.GetGridCell(cell.GridX + (int)diagonalNeighbours[i].x, cell.GridY + (int)diagonalNeighbours[i].y);
                neighbours.Add(neighbour);
            }
        }

        return neighbours;
    }

    /// <summary>
    /// A null entry leaves (0, 0) in its slot, which pulls the midpoint toward grid cell (0, 0).
    /// </summary>
    public Vector3 MidpointBetweenCells(params GridCell[] cells) {
        if (cells == null) return Vector3.zero;
        var gridCoordsArr = new Vector2[cells.Length];
        for (int i = 0; i < cells.Length; i++) {
            if (cells[i] != null) {
                gridCoordsArr[i] = new Vector2(cells[i].GridX, cells[i].GridY);
            }
        }
        return MidpointBetweenCells(gridCoordsArr);
    }

    /// <summary>
    /// Averages world positions: cells (0, 0) and (2, 0) with width 1 give the origin plus (1, 0,
    /// 0).
    /// </summary>
    public Vector3 MidpointBetweenCells(params Vector2[] gridCoords) {
        if (gridCoords == null || gridCoords.Length < 1) {
            return Vector3.zero;
        }
        var mpPosition = GetGridCellPhysicalCoordinates(gridCoords[0]);
        if (gridCoords.Length < 2) {
            return mpPosition;
        }
        for (int i = 1; i < gridCoords.Length; i++) {
            mpPosition += GetGridCellPhysicalCoordinates(gridCoords[i]);
        }
        mpPosition /= gridCoords.Length;

        return mpPosition;
    }

    /// <summary>
    /// Returns -1 when either cell is null; cells (1, 2) and (4, 0) are 3 + 2 = 5 apart.
    /// </summary>
    public int GridDistance(GridCell gridCell, GridCell other) {
        if (gridCell == null || other == null) {
            return -1;
        }
        if (gridCell == other) {
            return 0;
        }
        int dx = Mathf.Abs(gridCell.GridX - other.GridX);
        int dz = Mathf.Abs(gridCell.GridY - other.GridY);
        // Manhattan distance
        return dx + dz;
    }

    /// <summary>
    /// Measured between world positions, with -1 for a null cell.
    /// </summary>
    public float EuclideanDistance(GridCell gridCell, GridCell other) {
        if (gridCell == null || other == null) {
            return -1;
        }
        if (gridCell == other) {
            return 0;
        }
        return (other.Position - gridCell.Position).magnitude;
    }

    /// <summary>
    /// Scans only the quadrant from ceil(centre - range) up to the centre and mirrors each hit
    /// across both axes, which gives a disc of cells.
    /// </summary>
    public List<GridCell> GetCellsInRange(GridCell center, float range) {
        var gridCells = new List<GridCell>();
        if (center == null) {
            return gridCells;
        }

        var midX = center.GridX;
        var midY = center.GridY;
        int otherX, otherY;
        GridCell gridCell1, gridCell2, gridCell3, gridCell4;
        //compare them using symmetry to lower no of iterations
        for (int i = (int)Mathf.Ceil(midX - range); i <= midX; i++) {
            for (int j = (int)Mathf.Ceil(midY - range); j <= midY; j++) {
                // Strictly less than, so cells exactly at the range are left out: with centre (5,
                // 5) and range 2, offset (-1, -1) gives 2 < 4 and is kept, while offset (-2, 0)
                // gives 4 and is not.
                if ((((i - midX) * (i - midX)) + ((j - midY) * (j - midY))) < (range * range)) {

                    // Mirror of the scanned cell through the centre; on the centre row or column
                    // the mirrored points coincide with scanned ones.
                    otherX = (midX - (i - midX));
                    otherY = (midY - (j - midY));

                    gridCell1 = GetGridCell(i, j);
                    gridCell2 = GetGridCell(i, otherY);
                    gridCell3 = GetGridCell(otherX, j);
                    gridCell4 = GetGridCell(otherX, otherY);

                    // The Contains checks keep each cell once when mirrored points coincide, and
                    // the null checks drop points off the grid.
                    if (gridCell1 != null && !gridCells.Contains(gridCell1)) gridCells.Add(gridCell1);
                    if (gridCell2 != null && !gridCells.Contains(gridCell2)) gridCells.Add(gridCell2);
                    if (gridCell3 != null && !gridCells.Contains(gridCell3)) gridCells.Add(gridCell3);
                    if (gridCell4 != null && !gridCells.Contains(gridCell4)) gridCells.Add(gridCell4);
                }
            }
        }
        return gridCells;
    }

    /// <summary>
    /// Reachability flags are cleared first, then each cell dequeued from the entrance-seeded
    /// search is flagged reachable through four-way walkable neighbours.
    /// </summary>
    public void FindAllReachableCells() {
        ClearAllCellReachability();

        var queue = new Queue<GridCell>(100);
        queue.Enqueue(Hospital.Instance.HospitalEntrance);

        // Cells are marked visited when they are enqueued, so a neighbour is enqueued at most
        // once.
        var visitedCells = new bool[TotalGridWidth, TotalGridHeight];

        GridCell currentCell = null;
        while (queue.Count != 0) {
            currentCell = queue.Dequeue();
            // A null entrance is skipped, which leaves the queue empty and no cell flagged.
            if (currentCell == null) continue;
            currentCell.IsCurrentlyReachable = true;
            var neighbours = currentCell.GetCellNeighbours(false);
            for (int i = 0; i < neighbours.Count; i++) {
                if (neighbours[i] != null && !IsCellVisited(neighbours[i], visitedCells) && ShouldAddCellToBfs(neighbours[i], null)) {
                    queue.Enqueue(neighbours[i]);
                    MarkCellAsVisited(neighbours[i], visitedCells);
                }
            }
        }
    }

    /// <summary>
    /// Only open, non-null blocks are cleared.
    /// </summary>
    public void ClearAllCellReachability() {
        for (int i = 0; i < BlockManager.Instance.GridBlocks.Count; i++) {
            var block = BlockManager.Instance.GridBlocks[i];
            if(block != null && block.IsOpen) {
                block.ClearAllCellReachability();
            }
        }
    }

    /// <summary>
    /// Old flags are cleared before anything else; with no placement or no block the map is
    /// declared valid and the old list is kept. The placement's cells count as blocked only during
    /// the search and are released afterwards.
    /// </summary>
    public void CheckMapValidity(GridItem currentPlacement) {
        MarkCurrentlyUnreachableItems(CurrentlyUnreachableItems, false);

        if(currentPlacement == null) {
            IsMapValid = true;
            return;
        }

        var block = BlockManager.Instance.GetBlockById(currentPlacement.CenterCell.BlockId);
        if (block == null) {
            IsMapValid = true;
            return;
        }

        OverlapCells(currentPlacement, true);
        CurrentlyUnreachableItems = GetUnreachableItems(currentPlacement, block);
        MarkCurrentlyUnreachableItems(CurrentlyUnreachableItems, true);
        IsMapValid = CurrentlyUnreachableItems.Count == 0;
        OverlapCells(currentPlacement, false);
    }

    /// <summary>
    /// Each item receives the inverse of isUnreachable; a null list is ignored.
    /// </summary>
    public void MarkCurrentlyUnreachableItems(List<GridItem> unreachableItems, bool isUnreachable) {
        if (unreachableItems == null) return;
        for (int i = 0; i < unreachableItems.Count; i++) {
            unreachableItems[i].MarkAsUnreachable(!isUnreachable);
        }
    }

    /// <summary>
    /// A walkable prop forces the status to false, so it never blocks the search and releases its
    /// cells instead.
    /// </summary>
    void OverlapCells(GridItem currentPlacement, bool overlapStatus) {
        bool walkable = currentPlacement is Prop && (currentPlacement as Prop).IsWalkable;
        if(walkable) {
            overlapStatus = false;
        }
        for (int i = 0; i < currentPlacement.OverlappingCells.Count; i++) {
            currentPlacement.OverlappingCells[i].IsBeingOverlapped = overlapStatus;
        }
    }

    /// <summary>
    /// Runs a search from every corridor cell in the block's region, limited to cells at the
    /// block's elevation; each target reached is removed, and items whose cells remain are
    /// returned.
    /// </summary>
    List<GridItem> GetUnreachableItems(GridItem currentItem, GridBlock block) {
        if (block == null) return new List<GridItem>();
        var queue = new Queue<GridCell>(100);
        var visitedCells = new bool[TotalGridWidth, TotalGridHeight];

        SetupInitialQueue(queue, block);

        var secondaryTargetCells = new Dictionary<int, GridItem>();
        SetupTargetCells(secondaryTargetCells, currentItem, block);

        GridCell currentCell = null;
        while (queue.Count != 0) {
            // Checked before each dequeue, so the search stops as soon as every target has been
            // reached.
            if (secondaryTargetCells.Keys.Count == 0) {
                return new List<GridItem>();
            }
            currentCell = queue.Dequeue();
            if (currentCell == null) continue;
            // Targets are keyed by cell id, so reaching a cell clears whichever item was stored
            // for it.
            if (secondaryTargetCells.ContainsKey(currentCell.CellId)) secondaryTargetCells.Remove(currentCell.CellId);

            var neighbours = currentCell.GetCellNeighbours(false);
            for (int i = 0; i < neighbours.Count; i++) {
                if (neighbours[i] != null && !IsCellVisited(neighbours[i], visitedCells) 
                    && neighbours[i].Elevation == block.Elevation && ShouldAddCellToBfs(neighbours[i], currentItem)) {
                    queue.Enqueue(neighbours[i]);
                    MarkCellAsVisited(neighbours[i], visitedCells);
                }
            }
        }
        var unreachableItems = new List<GridItem>();
        unreachableItems.AddRange(secondaryTargetCells.Values);
        return unreachableItems;
    }

    /// <summary>
    /// Maps a target cell id to the item that needs it: the pending item first (its DesiredExit if
    /// a room), then placed rooms, construction sites and free interactable props in the same
    /// region. A later entry for the same cell replaces an earlier one.
    /// </summary>
    private void SetupTargetCells(Dictionary<int, GridItem> targetCells, GridItem currentItem, GridBlock block) {
        if (currentItem != null) {
            if (currentItem is Prop currProp) {
                if (!currProp.IsRoomOwned && currProp.IsInteractable && currProp.CurrentInteractionCell != null) {
                    targetCells[currProp.CurrentInteractionCell.CellId] = currentItem;
                }
            } else if (currentItem is Room currRoom) {
                if (currRoom.DesiredExit != null) {
                    targetCells[currRoom.DesiredExit.CellId] = currentItem;
                }
            }
        }
        for (int i = 0; i < RoomManager.PlacedRooms.Count; i++) {
            var room = RoomManager.PlacedRooms[i];
            // Only rooms whose exit lies in the searched block region are targets.
            if (room == null || room.RoomExit == null || room.RoomExit.BlockRegion != block.BlockRegion) continue;
            targetCells[room.RoomExit.CellId] = room;
        }
        for (int i = 0; i < RoomManager.ConstructionSites.Count; i++) {
            var room = RoomManager.ConstructionSites[i];
            if (room == null || room.RoomExit == null || room.RoomExit.BlockRegion != block.BlockRegion) continue;
            targetCells[room.RoomExit.CellId] = room;
        }
        for (int i = 0; i < PropManager.PlacedProps.Count; i++) {
            var prop = PropManager.PlacedProps[i];
            if (prop == null || prop.CenterCell == null || prop.CenterCell.BlockRegion != block.BlockRegion) continue;
            if (!prop.IsRoomOwned && prop.IsInteractable && prop.CurrentInteractionCell != null) {
                targetCells[prop.CurrentInteractionCell.CellId] = prop;
            }
        }
    }

    /// <summary>
    /// Seeds the queue with the corridor cells of every block connected to the given one, falling
    /// back to the hospital entrance when there are none.
    /// </summary>
    void SetupInitialQueue(Queue<GridCell> queue, GridBlock block) {
        if (block == null) return;
        

        var connectedBlocks = BlockManager.GetBlockRegionByBlockId(block.BlockId);

        if (connectedBlocks == null) return;

        // enqueue all the corridor cells
        for (int i = 0; i < connectedBlocks.Count; i++) {
            var newBlock = BlockManager.Instance.GetBlockById(connectedBlocks[i]);
            if(newBlock == null) {
                continue;
            }
            for (int j = 0; j < newBlock.Cells.Count; j++) {
                var cell = newBlock.Cells[j];
                if (cell == null) {
                    continue;
                }
                if (cell.IsCorridor) {
                    queue.Enqueue(cell);
                }
            }
        }
        if(queue.Count == 0) {
            queue.Enqueue(Hospital.Instance.HospitalEntrance);
        }
    }

    /// <summary>
    /// A cell blocks the search when it is null, room-owned, unwalkable for the pathfinder or
    /// currently overlapped by the pending placement.
    /// </summary>
    bool ShouldAddCellToBfs(GridCell cell, GridItem currentItem) {
        var walkable = cell != null && !cell.IsRoomOwned && AStarPathfinder.IsCellWalkable(cell);
        if (walkable) {
            walkable = !cell.IsBeingOverlapped;
        }
        return walkable;
    }

    /// <summary>
    /// The cell must be non-null, and its grid coordinates must lie inside the array.
    /// </summary>
    static bool IsCellVisited(GridCell cell, bool[,] visitedCells) {
        int x = cell.GridX;
        int y = cell.GridY;
        return visitedCells[x, y];
    }

    static void MarkCellAsVisited(GridCell cell, bool[,] visitedCells) {
        if (cell == null) {
            return;
        }
        int x = cell.GridX;
        int y = cell.GridY;
        visitedCells[x, y] = true;
    }

    /// <summary>
    /// Returns the first direct neighbour that is reachable, open and not room-owned, in offset
    /// order. Otherwise it returns the qualifying cell of the target's block with the least
    /// Manhattan distance, the earliest one on a tie. It relies on reachability flags set by
    /// FindAllReachableCells and gives null when the block is missing or has no such cell.
    /// </summary>
    public GridCell GetNearestReachableCell(GridCell target) {
        if (target == null) {
            return null;
        }

        GridCell cell;

        for (int i = 0; i < target.GetCellNeighbours(false).Count; i++) {
            cell = target.GetCellNeighbours(false)[i];
            if (cell != null && cell.IsCurrentlyReachable && !cell.IsRoomOwned && cell.IsOpen) return cell;
        }

        int nearestSeenDistance = int.MaxValue;
        GridCell nearestCell = null;
        var block = target.OwningBlock;
        if (block != null) {
            for (int i = 0; i < block.Cells.Count; i++) {
                cell = block.Cells[i];
                if (cell != null && cell.IsCurrentlyReachable && !cell.IsRoomOwned && cell.IsOpen) {
                    var dist = GridDistance(cell, target);
                    if (dist < nearestSeenDistance) {
                        nearestSeenDistance = dist;
                        nearestCell = cell;
                    }
                }
            }
        }
        return nearestCell;
    }
}
