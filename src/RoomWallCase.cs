/*
 * Maps a 2×2 grid of integers to the wall prefab type and rotation to use at that spot.
 * DefinedWallCases is a fixed table of named patterns. GetWallCaseFromCellGroup walks that table
 * in list order and returns the first case whose four entries equal the supplied grid exactly, or
 * null if none do. The caller must encode its cells with the same integer values the table uses,
 * because no normalisation is done here.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoomWallCase
{
    /// <summary>
    /// Order matters: lookup returns the first entry whose grid is equal, so if two entries hold
    /// the same grid the earlier one wins, and reordering the list can change which prefab and
    /// rotation a spot receives.
    /// </summary>
    public static List<RoomWallCase> DefinedWallCases = new List<RoomWallCase>()
    {
        new RoomWallCase("DownRegular" ,WallType.RegularRD,Constants.Rotation180, new int[,]{{1,1 },
                                                                                             {0,0 }}),

        new RoomWallCase("RightRegular",WallType.RegularRD,Constants.Rotation90Neg, new int[,]{{1,0 },
                                                                                                {1,0 }}),

        new RoomWallCase("UpRegular"   ,WallType.RegularLU,Vector3.zero, new int[,]{{0,0 },
                                                                                     {1,1 }}),

        new RoomWallCase("LeftRegular" ,WallType.RegularLU,Constants.Rotation90Neg, new int[,]{{0,1 },
                                                                                               {0,1 }}),

        new RoomWallCase("2-room DownRegular" ,WallType.RegularRD,Vector3.zero, new int[,]{{1,1 },
                                                                                            {2,2 }}),

        new RoomWallCase("2-room RightRegular",WallType.RegularRD,Constants.Rotation90, new int[,]{{1,2 },
                                                                                                   {1,2 }}),

        new RoomWallCase("2-room UpRegular"   ,WallType.RegularLU,Vector3.zero, new int[,]{{1,1 },
                                                                                            {2,2 }}),

        new RoomWallCase("2-room LeftRegular" ,WallType.RegularLU,Constants.Rotation90, new int[,]{{1,2 },
                                                                                                  {1,2 }}),

        new RoomWallCase("Up" ,WallType.RegularDark,Vector3.zero, new int[,]{{0,0 },
                                                                              {1,0 }}),

        new RoomWallCase("Down"   ,WallType.RegularDark,Constants.Rotation180, new int[,]{{0,1 },
                                                                                           {0,0 }}),

        new RoomWallCase("Left" ,WallType.Regular,Constants.Rotation90Neg, new int[,]{{0,0 },
                                                                                       {0,1 }}),

        new RoomWallCase("Right" ,WallType.Regular,Constants.Rotation90, new int[,]{{1,0 },
                                                                                     {0,0 }}),
        

        new RoomWallCase("4-room cross",WallType.Cross,Vector3.zero, new int[,]{{1,2 },
                                                                                 {3,4 }}),

        new RoomWallCase("2-room cross #1",WallType.Cross,Constants.Rotation90, new int[,]{ {1,0 },
                                                                                            {0,2 }}),

        new RoomWallCase("2-room cross #2",WallType.CrossDark,Vector3.zero, new int[,]{ {0,1 },
                                                                                         {2,0}}),

        new RoomWallCase("Adjacent corners #1",WallType.T,Constants.Rotation90, new int[,]{ {0,1 },
                                                                                            {0,2 }}),

        new RoomWallCase("Adjacent corners #2",WallType.T,Constants.Rotation90Neg, new int[,]{ {1,0 },
                                                                                               {2,0 }}),

        new RoomWallCase("Adjacent corners #3",WallType.TDark,Vector3.zero, new int[,]{ {1,2 },
                                                                                        {0,0 }}),

        new RoomWallCase("Adjacent corners #4",WallType.T,Constants.Rotation180, new int[,]{ {0,0 },
                                                                                             {1,2 }}),

        new RoomWallCase("Two-room corner #1a",WallType.TDark,Constants.Rotation180, new int[,]{ {1,1 },
                                                                                                 {2,0 }}),

        new RoomWallCase("Two-room corner #1b",WallType.TDark,Constants.Rotation180, new int[,]{ {1,1 },
                                                                                                 {0,2 }}),

        new RoomWallCase("Two-room corner #2a",WallType.T,Constants.Rotation90Neg, new int[,]{ {0,1 },
                                                                                               {2,1 }}),

        new RoomWallCase("Two-room corner #2b",WallType.TDark,Constants.Rotation90Neg, new int[,]{ {1,2 },
                                                                                                {0,2 }}),

        new RoomWallCase("Two-room corner #3a",WallType.T,Vector3.zero, new int[,]{ {1,0 },
                                                                                     {2,2 }}),

        new RoomWallCase("Two-room corner #3b",WallType.T,Vector3.zero, new int[,]{ {0,1 },
                                                                                    {2,2 }}),

        new RoomWallCase("Two-room corner #4a",WallType.T,Constants.Rotation90, new int[,]{ {1,2 },
                                                                                             {1,0 }}),

        new RoomWallCase("Two-room corner #4b",WallType.T,Constants.Rotation90, new int[,]{ {1,0 },
                                                                                             {1,2 }}),

        new RoomWallCase("Three-room-unowned corner #1",WallType.Cross,Vector3.zero,new int[,]{ {1,2 },
                                                                                                {3,0 }}),

        new RoomWallCase("Three-room-unowned corner #2",WallType.Cross,Constants.Rotation90, new int[,]{ {1,2 },
                                                                                                  {0,3 }}),

        new RoomWallCase("Three-room-unowned corner #3",WallType.Cross,Constants.Rotation90, new int[,]{ {1,0 },
                                                                                                  {2,3 }}),

        new RoomWallCase("Three-room-unowned corner #4",WallType.Cross,Vector3.zero, new int[,]{ {0,1 },
                                                                                                {2,3 }}),


        new RoomWallCase("Three-room-owned corner #1",WallType.T,Vector3.zero, new int[,]{ {1,2 },
                                                                                            {3,3 }}),

        new RoomWallCase("Three-room-owned corner #2",WallType.T,Constants.Rotation90Neg, new int[,]{ {1,2 },
                                                                                                {3,2 }}),

        new RoomWallCase("Three-room-owned corner #3",WallType.T,Constants.Rotation180, new int[,]{ {1,1 },
                                                                                             {2,3 }}),

        new RoomWallCase("Three-room-owned corner #4",WallType.T,Constants.Rotation90, new int[,]{ {1,2 },
                                                                                             {1,3 }}),

    };

    /// <summary>
    /// Descriptive label, printed by PrintCase.
    /// </summary>
    public string Name;
    /// <summary>
    /// Indexed row first, so Group[1,0] is the lower-left value as written in the table above.
    /// </summary>
    public int[,] Group;
    public WallType WallType;
    /// <summary>
    /// Rotation handed on with the matched case alongside WallType.
    /// </summary>
    public Vector3 PrefabRotation;

    /// <summary>
    /// Keeps the array reference passed in, so mutating that array later changes the case.
    /// </summary>
    public RoomWallCase(string name, WallType wallType, Vector3 rotation, int[,] group)
    {
        this.Name = name;
        this.Group = group;
        this.WallType = wallType;
        this.PrefabRotation = rotation;
    }

    /// <summary>
    /// True only when all four cells equal this case's grid.
    /// </summary>
    public bool DoesGroupMatchCase(int[,] group)
    {
        // Length counts every element, so a 2×2 array (4) passes and a 3×3 array (9) is rejected.
        if (group == null || group.Length != 4) return false;
        // Example: {{0,0},{1,1}} matches UpRegular, since [0,0]=0, [0,1]=0, [1,0]=1 and [1,1]=1
        // all agree.
        return group[0, 0] == this.Group[0, 0] && group[0, 1] == this.Group[0, 1] && group[1, 0] == this.Group[1, 0] && group[1, 1] == this.Group[1, 1];
    }
    /// <summary>
    /// Builds a debug dump of the name followed by the grid, row by row.
    /// </summary>
    public void PrintCase()
    {
        string output = this.Name + "\n";

        for (int i = 0; i < 2; ++i)
        {
            for (int j = 0; j < 2; ++j)
            {
                // For UpRegular the output is the name, then a line reading 0.0 : 0 0.1 : 0, then
                // 1.0 : 1 1.1 : 1, each cell shown as row.column : value.
                output = output + i + "." + j + " : " + this.Group[i, j] + " ";
            }
            output += "\n";
        }
        Debug.Log(output);
    }

    /// <summary>
    /// Linear scan over the table; a grid of {{0,0},{1,1}} passes DownRegular and RightRegular and
    /// returns UpRegular, the third entry, with WallType.RegularLU and zero rotation.
    /// </summary>
    public static RoomWallCase GetWallCaseFromCellGroup(int[,] mappedGroup)
    {
        if (mappedGroup == null)
        {
            return null;
        }

        for (int i = 0; i < RoomWallCase.DefinedWallCases.Count; i++)
        {
            RoomWallCase wallCase = RoomWallCase.DefinedWallCases[i];
            // Skips null slots so a gap in the list does not stop the search.
            if (wallCase == null)
                continue;

            if (wallCase.DoesGroupMatchCase(mappedGroup))
            {
                return wallCase;
            }
        }
        // Null means no pattern matched, and callers must handle it.
        return null;
    }


}
