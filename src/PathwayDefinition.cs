/*
 * Describes straight runs of grid cells by direction, start cell and length.
 * PathwayManager.CreatePathways reads a list of these from a GridDefinition and collects Length
 * cells for each, starting at StartCell. It steps along x for Horizontal and along y otherwise.
 * MainGridPathways is a fixed table of such runs. Several entries touch or cross, such as the
 * vertical run from (1, 25) and the horizontal run on row 37 that both include (1, 37).
 * CreatePathways lists such shared cells once per run.
 */
using System.Collections.Generic;
using UnityEngine;

public class PathwayDefinition
{
    /// <summary>
    /// PathwayManager tests only for Horizontal, so every other value is built as a vertical run.
    /// </summary>
    public PathwayType PathwayType;
    /// <summary>
    /// Grid coordinates of the first cell. PathwayManager truncates each component to int, so (1,
    /// 25) means x 1, y 25.
    /// </summary>
    public Vector2 StartCell;
    /// <summary>
    /// Cell count including the start cell. Example: Horizontal from (1, 25) with length 5 covers x
    /// 1 to 5 on row 25, and Vertical from (24, 11) with length 27 covers y 11 to 37 at x 24. A
    /// length of 0 or less yields no cells.
    /// </summary>
    public int Length;

    /// <summary>
    /// Stores the values as given, with no check on length or coordinates.
    /// </summary>
    public PathwayDefinition(PathwayType pathType, Vector2 startCell, int length)
    {
        PathwayType = pathType;
        StartCell = startCell;
        Length = length;
    }

    //create hospital pathways in the main grid
    public static List<PathwayDefinition> MainGridPathways = new List<PathwayDefinition>
    {
        new PathwayDefinition(global::PathwayType.Horizontal, new Vector2(1f, 25f), 5),
        new PathwayDefinition(global::PathwayType.Horizontal, new Vector2(1f, 24f), 5),

        new PathwayDefinition(global::PathwayType.Vertical, new Vector2(1f, 25f), 13),

        new PathwayDefinition(global::PathwayType.Horizontal, new Vector2(1f, 37f), 24),
        new PathwayDefinition(global::PathwayType.Vertical, new Vector2(1f, 12f), 13),
        new PathwayDefinition(global::PathwayType.Horizontal, new Vector2(1f, 12f), 24),
        new PathwayDefinition(global::PathwayType.Vertical, new Vector2(17f, 12f), 3),
        new PathwayDefinition(global::PathwayType.Vertical, new Vector2(16f, 12f), 3),
        new PathwayDefinition(global::PathwayType.Vertical, new Vector2(16f, 35f), 3),
        new PathwayDefinition(global::PathwayType.Vertical, new Vector2(17f, 35f), 3),
        new PathwayDefinition(global::PathwayType.Vertical, new Vector2(18f, 37f), 3),
        new PathwayDefinition(global::PathwayType.Vertical, new Vector2(19f, 37f), 3),

        new PathwayDefinition(global::PathwayType.Horizontal, new Vector2(22f, 25f), 2),
        new PathwayDefinition(global::PathwayType.Horizontal, new Vector2(22f, 24f), 10),
        new PathwayDefinition(global::PathwayType.Vertical, new Vector2(24f, 11f), 27),
        new PathwayDefinition(global::PathwayType.Horizontal, new Vector2(23f, 11f), 2),
        new PathwayDefinition(global::PathwayType.Horizontal, new Vector2(23f, 10f), 2),

        new PathwayDefinition(global::PathwayType.Vertical, new Vector2(41f, 15f), 2),
        new PathwayDefinition(global::PathwayType.Vertical, new Vector2(42f, 15f), 2),

        new PathwayDefinition(global::PathwayType.Vertical, new Vector2(46f, 17f), 3),
        new PathwayDefinition(global::PathwayType.Vertical, new Vector2(47f, 17f), 3),

        new PathwayDefinition(global::PathwayType.Horizontal, new Vector2(40f, 33f), 5),
        new PathwayDefinition(global::PathwayType.Horizontal, new Vector2(40f, 34f), 5),
        new PathwayDefinition(global::PathwayType.Horizontal, new Vector2(31f, 17f), 47),
        new PathwayDefinition(global::PathwayType.Horizontal, new Vector2(31f, 27f), 11),
        new PathwayDefinition(global::PathwayType.Vertical, new Vector2(30f, 17f), 11),
        new PathwayDefinition(global::PathwayType.Vertical, new Vector2(40f, 17f), 10),
        new PathwayDefinition(global::PathwayType.Vertical, new Vector2(42f, 27f), 24),
        new PathwayDefinition(global::PathwayType.Horizontal, new Vector2(42f, 50f), 27),

        new PathwayDefinition(global::PathwayType.Horizontal, new Vector2(58f, 27f), 3),
        new PathwayDefinition(global::PathwayType.Horizontal, new Vector2(58f, 26f), 15),
        new PathwayDefinition(global::PathwayType.Vertical, new Vector2(60f, 17f), 19),
        new PathwayDefinition(global::PathwayType.Vertical, new Vector2(62f, 33f), 12),
        new PathwayDefinition(global::PathwayType.Vertical, new Vector2(60f, 43f), 8),
        new PathwayDefinition(global::PathwayType.Horizontal, new Vector2(60f, 35f), 3),
        new PathwayDefinition(global::PathwayType.Horizontal, new Vector2(60f, 43f), 3),
        new PathwayDefinition(global::PathwayType.Vertical, new Vector2(63f, 43f), 3),
        new PathwayDefinition(global::PathwayType.Vertical, new Vector2(63f, 33f), 3),

        new PathwayDefinition(global::PathwayType.Vertical, new Vector2(68f, 50f), 6),
        new PathwayDefinition(global::PathwayType.Horizontal, new Vector2(68f, 55f), 10),

        new PathwayDefinition(global::PathwayType.Vertical, new Vector2(78f, 17f), 39),
        new PathwayDefinition(global::PathwayType.Horizontal, new Vector2(76f, 40f), 3),
        new PathwayDefinition(global::PathwayType.Horizontal, new Vector2(76f, 39f), 3),

        new PathwayDefinition(global::PathwayType.Horizontal, new Vector2(72f, 23f), 7),
        new PathwayDefinition(global::PathwayType.Vertical, new Vector2(72f, 17f), 10),

        new PathwayDefinition(global::PathwayType.Vertical, new Vector2(49f, 1f), 17),
        new PathwayDefinition(global::PathwayType.Horizontal, new Vector2(50f, 6f), 2),
        new PathwayDefinition(global::PathwayType.Horizontal, new Vector2(50f, 5f), 2),
        new PathwayDefinition(global::PathwayType.Vertical, new Vector2(56f, 15f), 3),
        new PathwayDefinition(global::PathwayType.Vertical, new Vector2(57f, 15f), 3),
    };
}
