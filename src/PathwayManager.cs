/*
 * Builds corridor cells from pathway definitions and later flags them again. CreatePathways must
 * run before UpdatePathways, which reads the list it fills. Along each row or column it reuses the
 * grid cell already at that coordinate. Otherwise it creates, stores and flags a new one as
 * outside, corridor and open.
 */
using System.Collections.Generic;
using UnityEngine;

public class PathwayManager
{
    public static List<GridCell> HospitalPathwayCells;

    public static void CreatePathways(GridDefinition gridDef)
    {
        // The list is replaced on every call, even when there are no pathways, so cells from an
        // earlier call are dropped.
        HospitalPathwayCells = new List<GridCell>();

        if (gridDef.Pathways == null)
        {
            return;
        }

        List<GridCell> currentPath;
        for (int i = 0; i < gridDef.Pathways.Count; i++)
        {
            PathwayDefinition pathway = gridDef.Pathways[i];
            if (pathway.PathwayType == PathwayType.Horizontal)
            {
                currentPath = CreateHorizontalPathway(pathway.StartCell, pathway.Length);
            } else
            {
                currentPath = CreateVerticalPathway(pathway.StartCell, pathway.Length);
            }

            // Cells where runs overlap are added once per run; each copy is the same object,
            // because CreateGridCell returns the existing cell.
            HospitalPathwayCells.AddRange(currentPath);
        }
    }

    /// <summary>
    /// Sets IsCorridor on every listed cell, including reused cells that were not created here.
    /// </summary>
    public static void UpdatePathways()
    {
        for (int i = 0; i < HospitalPathwayCells.Count; i++)
        {
            GridCell cell = HospitalPathwayCells[i];
            if (cell != null)
            {
                cell.IsCorridor = true;
            }
        }
    }
    private static List<GridCell> CreateHorizontalPathway(Vector2 start, int length)
    {
        int y = (int)start.y;
        int x;
        var pathway = new List<GridCell>();

        for (int i = 0; i < length; i++)
        {
            x = (int)start.x + i;
            GridCell cell = CreateGridCell(x, y);
            pathway.Add(cell);
        }

        return pathway;
    }

    private static List<GridCell> CreateVerticalPathway(Vector2 start, int length)
    {
        int x = (int)start.x;
        int y;
        var pathway = new List<GridCell>();

        for (int i = 0; i < length; i++)
        {
            y = (int)start.y + i;
            GridCell cell = CreateGridCell(x, y);
            pathway.Add(cell);
        }

        return pathway;
    }

    private static GridCell CreateGridCell(int x, int y)
    {
        GridCell cell = GridManager.Instance.GetGridCell(x, y);
        if (cell != null)
        {
            return cell;
        }

        Vector3 pos = GridManager.GetGridCellPhysicalCoordinates(x, y);
        cell = new GridCell();
        // The physical x and z are kept, but y is replaced by the lobby elevation.
        pos.y = HossimSettings.LobbyBlockElevation;
        cell.Init(pos, x, y, null);

        // Storing the cell in the grid lets later runs through this coordinate reuse it.
        GridManager.Instance.Cells[x, y] = cell;
        cell.IsOutside = true;
        cell.IsCorridor = true;
        cell.IsOpen = true;

        return cell;
    }
}
