using System.Collections.Generic;
using System;
using Gamelogic.Extensions.Internal.BinaryHeap;

public class AStarPathfinder
{
    private static BinaryHeap<PathfinderCell> customHeap = new BinaryHeap<PathfinderCell>(delegate (PathfinderCell cell1, PathfinderCell cell2)
    {
        return cell1.CompareTo(cell2);
    });

    private static bool[,] visitedCells;

    private static void InitVisitedCells()
    {
        if (visitedCells == null || visitedCells.GetLength(0) != GridManager.Instance.TotalGridWidth || visitedCells.GetLength(1) != GridManager.Instance.TotalGridHeight)
        {
            visitedCells = new bool[GridManager.Instance.TotalGridWidth, GridManager.Instance.TotalGridHeight];
        }
        else
        {
            Array.Clear(visitedCells, 0, visitedCells.Length);
        }
    }

    public static List<GridCell> GetPathToCell(GridCell origin, GridCell destination)
    {
        if (destination == null || origin == null)
        {
            return null;
        }

        if (origin == destination)
        {
            return new List<GridCell>();
        }

        BinaryHeap<PathfinderCell> queue = customHeap;
        queue.Clear();

        PathfinderCell origincell = new PathfinderCell(origin, null, 0);
        origincell.Depth = 1;

        queue.Add(origincell);

        InitVisitedCells();

        PathfinderCell analyzedCell = null;
        while (queue.Count > 0)
        {
            //get cell with lowest path cost until now
            analyzedCell = queue.Remove(); 
            if (analyzedCell == null || IsCellVisited(analyzedCell.cell, visitedCells))
            {
                continue;
            }

            MarkCellAsVisited(analyzedCell.cell, visitedCells);

            if (analyzedCell.cell == destination)
            {
                List<GridCell> path = FollowPathBackwards(analyzedCell);
                if (path != null)
                {
                    path.Reverse();
                    return path;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                //for each cell in the current's cell neighbourhood, which is predecessor and not already visited, add as successor and put in queue to analyze by its lowest cost
                EnqueueNeighbours(analyzedCell, destination, queue, visitedCells);
            }
        }

        return null;
    }

    //TO add as predecessor a cell must be a walkable prop's cell in the room of the 'current' cell or another room's cell (e.g. from room casket to room junk), otherwise is discarded
    private static void EnqueueNeighbours(PathfinderCell current, GridCell destination, BinaryHeap<PathfinderCell> queue, bool[,] visitedCells)
    {
        if (current == null || queue == null || visitedCells == null)
        {
            return;
        }

        List<GridCell> neighbourCells = current.cell.GetCellNeighbours(false);

        for (int i = 0; i < neighbourCells.Count; ++i)
        {
            if (neighbourCells[i] == null || IsCellVisited(neighbourCells[i], visitedCells))
            {
                continue;
            }

            if (CanCrossBetweenCells(current.cell, neighbourCells[i]))
            {
                int heuristicCost = GetCellHeuristicCost(neighbourCells[i], destination);
                int costWithStart =  current.Depth + heuristicCost;
                
                queue.Add(new PathfinderCell(neighbourCells[i], current, costWithStart));

            }
        }
    }

    private static bool IsCellVisited(GridCell cell, bool[,] visitedCells)
    {
        int rowIndex = cell.GridX;
        int colIndex = cell.GridY;

        return visitedCells[rowIndex, colIndex];
    }

    public static void MarkCellAsVisited(GridCell cell, bool[,] visitedCells)
    {
        if (cell == null)
        {
            return;
        }

        int rowIndex = cell.GridX;
        int colIndex = cell.GridY;

        visitedCells[rowIndex, colIndex] = true;
    }

    /* Returns the list of cells in a neighbourhood distant maxDistance far, so all cells reachable crossing maximum maxDistance cells.
     * Steps: 
     * 1) init the structures for classical breadth-first search algorithm (we look for all the vertices at a distance k before looking for the ones at distance k + 1)
     * 2) for each cell current on maxDistance depth, put its unvisited neighbours in the queue for next depth iteration
     * 3) stop when all cells on maxDistance are found or when is out of cells
     */
    public static List<GridCell> ReachableNeighbourhood(GridCell origin, int maxDistance)
    {
        if (origin == null || maxDistance < 0)
        {
            return null;
        }

        if (maxDistance == 0)
        {
            return new List<GridCell>() { origin };
        }

        List<GridCell> reachableCells = new List<GridCell>();

        Queue<PathfinderCell> queueCells = new Queue<PathfinderCell>(); //cells on the same depth
        Queue<PathfinderCell> queuedNextDepthCells = new Queue<PathfinderCell>(); //cells to be analyzed later, once the current depth is finished

        HashSet<int> alreadyAddedCells = new HashSet<int>();
        alreadyAddedCells.Add(origin.CellId);

        queueCells.Enqueue(new PathfinderCell(origin, null, 0));
        int currentDepth = 0;

        PathfinderCell currentCell = null;
        while (currentDepth <= maxDistance)
        {
            if (queueCells.Count == 0)
            {
                if (queuedNextDepthCells.Count == 0)
                {
                    //there are no remaining cells on the current depth and no next depth cells -> return result
                    break;
                }         

                while (queuedNextDepthCells.Count > 0)
                {
                    queueCells.Enqueue(queuedNextDepthCells.Dequeue());
                }

                currentDepth++;
            }
            else
            {
                currentCell = queueCells.Dequeue();
                if (currentCell == null)
                {
                    continue;
                }

                reachableCells.Add(currentCell.cell);

                if (currentDepth == maxDistance)
                {
                    continue;
                }

                List<GridCell> onewayNeighbours = currentCell.cell.GetCellNeighbours(false);
                for (int i = 0; i < onewayNeighbours.Count; ++i)
                {
                    if (onewayNeighbours[i] != null && !alreadyAddedCells.Contains(onewayNeighbours[i].CellId) && CanCrossBetweenCells(currentCell.cell, onewayNeighbours[i]))
                    {
                        alreadyAddedCells.Add(onewayNeighbours[i].CellId);

                        int cost = GetCellHeuristicCost(currentCell.cell, onewayNeighbours[i]);
                        queuedNextDepthCells.Enqueue(new PathfinderCell(onewayNeighbours[i], currentCell, cost));
                    }
                }
            }
        }

        return reachableCells;
    }

    //A cell can be crossed only if is on the same room grid, it's walkable, and if it's on the same level or it's just below/over an elevator cell
    public static bool CanCrossBetweenCells(GridCell cell1, GridCell cell2)
    {          
        if (cell1.OwningRoomId != cell2.OwningRoomId)
        {
            //if two cells are from two different rooms only if at least one is an entrance. This is a special case of pathfind
            if (cell1.IsRoomEntrance || cell2.IsRoomEntrance)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        bool isCellWalkable = IsCellWalkable(cell2);
        if (!isCellWalkable)
        {
            //cell2 is not walkable
            return false;
        }

        bool isLevelFlat = cell1.Elevation == cell2.Elevation || cell1.ElevatorNeighbour == cell2;
        if (!isLevelFlat && HossimSettings.ElevatorsDisabled)
        {
            return true;
        }

        return isLevelFlat;
    }

    public static bool IsCellWalkable(GridCell cell)
    {
        if (cell == null)
        {
            return false;
        }

        if (cell.IsWalkForbidden)
        {
            return false;
        }

        if (cell.IsPropFree)
        {
            return true;
        }

        bool isCellWalkable = cell.PlacedProp != null && cell.PlacedProp.IsWalkable;
        return isCellWalkable;
    }

    public static int GetCellHeuristicCost(GridCell cell, GridCell destination)
    {
        if (cell == null || destination == null)
        {
            return 12345678;
        }

        if (cell == destination)
        {
            return 0;
        }

        return cell.GridDistance(destination);
    }
    
    private static List<GridCell> FollowPathBackwards(PathfinderCell destination)
    {
        if (destination == null)
        {
            return null;
        }

        List<GridCell> path = new List<GridCell>(destination.Depth);
        PathfinderCell currentCell = destination;
        while (currentCell != null)
        {
            if (currentCell.originCell == null)
            {
                break;
            }

            path.Add(currentCell.cell);
            currentCell = currentCell.originCell;
        }

        path.Add(currentCell.cell); //first cell with node origin equal null

        return path;
    }

    private class PathfinderCell : IComparable
    {
        public GridCell cell;
        public PathfinderCell originCell;
        public int Cost;
        public int Depth;

        public PathfinderCell(GridCell cell, PathfinderCell origin, int cost)
        {
            this.cell = cell;
            originCell = origin;
            Cost = cost;

            if (origin != null)
            {
                Depth = origin.Depth + 1;
            }
        }

        public int CompareTo(object obj)
        {
            if (obj is PathfinderCell)
            {
                PathfinderCell other = obj as PathfinderCell;

                return Cost.CompareTo(other.Cost);
            }
            return -1;
        }
    }
   
}
