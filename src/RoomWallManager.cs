using Gamelogic.Extensions.Internal.HashFunctions;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RoomWallManager {
    //key: hash value, value: wall corner
    public static Dictionary<uint, WallCorner> CreatedWalls;
    private class WallTypeComparer : IEqualityComparer<WallType> {
        public bool Equals (WallType x, WallType y) {
            return x == y;
        }

        public int GetHashCode (WallType obj) {
            return (int) obj;
        }
    }

    private static GameController GameControllerInstance => GameController.Instance;
    private static GridManager GridManagerInstance => GridManager.Instance;

    private static MurmurHash hasher;
    public static Dictionary<long, List<WallCorner>> WallsPerRoom;
    private static Dictionary<WallType, MonoPoolWrapper<WallCorner>> WallObjectPools; //One pool per wall type, so we can have object pool functionality for different wall type combinations
    private static Action<WallCorner> WallPoolItemSpawn;
    private static Action<WallCorner> WallPoolItemDespawn;

    /// <summary>
    /// Get a wall corner object from the appropriate wall corner pool.
    /// </summary>
    /// <param name="wallType"></param>
    /// <returns></returns>
    private static WallCorner GetWallFromPool (WallType wallType) {
        if (WallObjectPools.ContainsKey (wallType)) {
            return WallObjectPools[wallType].GetObjectFromPool ();
        } else {
            Debug.LogError ("No mono pool for wall type: " + wallType);
            return null;
        }
    }

    public static void Init () {
        hasher = new MurmurHash ((int) Time.time);

        //Setup pool lambdas
        WallPoolItemSpawn = (target) => {
            if (target != null) {
                target.gameObject.SetActive (false);
            }
        };

        WallPoolItemDespawn = (target) => {
            if (target != null) {
                target.gameObject.SetActive (true);
            }
        };

        //Create pools per wall type
        WallObjectPools = new Dictionary<WallType, MonoPoolWrapper<WallCorner>> (new WallTypeComparer ());
        string wallsGroupName = "Walls";
        //Cache wall prefabs
        WallCorner preRegularWallLU = Resources.Load<WallCorner> ("Prefabs/Walls/RoundedPanelLU");
        WallCorner preRegularWallRD = Resources.Load<WallCorner> ("Prefabs/Walls/RoundedPanelRD");

        //Create pools
        WallObjectPools[WallType.RegularLU] = new MonoPoolWrapper<WallCorner> (preRegularWallLU, 10, WallPoolItemSpawn, WallPoolItemDespawn, wallsGroupName);
        WallObjectPools[WallType.RegularRD] = new MonoPoolWrapper<WallCorner> (preRegularWallRD, 10, WallPoolItemSpawn, WallPoolItemDespawn, wallsGroupName);

        WallCorner prePostLR = Resources.Load<WallCorner> ("Prefabs/Walls/RoundedCornerLR");
        WallCorner prePostUD = Resources.Load<WallCorner> ("Prefabs/Walls/RoundedCornerUD");

        //Create pools
        WallObjectPools[WallType.CornerLR] = new MonoPoolWrapper<WallCorner> (prePostLR, 10, WallPoolItemSpawn, WallPoolItemDespawn, wallsGroupName);
        WallObjectPools[WallType.CornerUD] = new MonoPoolWrapper<WallCorner> (prePostUD, 10, WallPoolItemSpawn, WallPoolItemDespawn, wallsGroupName);

        WallCorner preT = Resources.Load<WallCorner> ("Prefabs/Walls/TInter");
        WallCorner preTFlip = Resources.Load<WallCorner> ("Prefabs/Walls/TInterFlip");
        WallCorner preTDark = Resources.Load<WallCorner> ("Prefabs/Walls/TInterDark");
        WallCorner preTDarkFlip = Resources.Load<WallCorner> ("Prefabs/Walls/TInterDarkFlip");

        //Create pools
        WallObjectPools[WallType.T] = new MonoPoolWrapper<WallCorner> (preT, 2, WallPoolItemSpawn, WallPoolItemDespawn, wallsGroupName);
        WallObjectPools[WallType.TFlip] = new MonoPoolWrapper<WallCorner> (preTFlip, 2, WallPoolItemSpawn, WallPoolItemDespawn, wallsGroupName);
        WallObjectPools[WallType.TDark] = new MonoPoolWrapper<WallCorner> (preTDark, 2, WallPoolItemSpawn, WallPoolItemDespawn, wallsGroupName);
        WallObjectPools[WallType.TDarkFlip] = new MonoPoolWrapper<WallCorner> (preTDarkFlip, 2, WallPoolItemSpawn, WallPoolItemDespawn, wallsGroupName);

        WallCorner preCross = Resources.Load<WallCorner> ("Prefabs/Walls/Cross");
        WallCorner preCrossDark = Resources.Load<WallCorner> ("Prefabs/Walls/CrossDark");

        //Create pools
        WallObjectPools[WallType.Cross] = new MonoPoolWrapper<WallCorner> (preCross, 2, WallPoolItemSpawn, WallPoolItemDespawn, wallsGroupName);
        WallObjectPools[WallType.CrossDark] = new MonoPoolWrapper<WallCorner> (preCrossDark, 2, WallPoolItemSpawn, WallPoolItemDespawn, wallsGroupName);

        WallCorner preDoor = Resources.Load<WallCorner> ("Prefabs/Walls/Door");
        //Create pools
        WallObjectPools[WallType.Door] = new MonoPoolWrapper<WallCorner> (preDoor, 10, WallPoolItemSpawn, WallPoolItemDespawn, wallsGroupName);

        CreatedWalls = new Dictionary<uint, WallCorner> ();
        WallsPerRoom = new Dictionary<long, List<WallCorner>> ();
    }

    /// <summary>
    /// Clear all of wall structures' data from dictionaries.
    /// </summary>
    public static void ClearRoomWalls () {

        //Clear all of the wall structures' data (each group of cells are processed as a single unit)
        if (CreatedWalls != null) {
            CreatedWalls.Clear ();
        }

        if (WallsPerRoom != null) {
            WallsPerRoom.Clear ();
        }

        //Destroy all wall corners
        if (!HossimSettings.IsTesting) {
            if (WallObjectPools != null) {
                foreach (WallType key in WallObjectPools.Keys) {
                    if (WallObjectPools[key] == null) {
                        return;
                    }
                    WallObjectPools[key].ClearPool ();
                }

                WallObjectPools.Clear ();
            }
        }
    }

    /// <summary>
    /// Checks if a new wall structure has to be created for each passed room.
    /// </summary>
    /// <param name="roomsToModify">List of rooms whose walls are to be checked.</param>
    public static void RebuildRoomWalls (List<Room> roomsToModify) {

        if (!ShouldBuildRoomWalls ()) {
            return;
        }

        //We are given a list of rooms that were modified
        if (roomsToModify == null) {
            return;
        } else if (roomsToModify.Count == 0) {
            return;
        }

        //Foreach room, the room on it's upper right should be checked for a room wall,
        //that would be just above!

        //Remove all created walls on affected rooms
        for (int j = 0; j < roomsToModify.Count; j++) {
            List<GridCellWrapper[,]> groups = GetRoomWallGroups (roomsToModify[j]);
            if (groups != null) {
                for (int i = 0; i < groups.Count; i++) {
                    if (groups[i] != null) {
                        uint key = GetWallDictKey (groups[i]);

                        //The wall has a different matrix of owner rooms now, because one of it's owning rooms has been modified
                        //So, recreate this wall in a loop below
                        CreatedWalls.Remove (key);
                    }
                }
            }
        }

        //Iterate through groups again and recreate walls
        for (int k = 0; k < roomsToModify.Count; k++) {
            HandleRoomWalls (roomsToModify[k]);
            HandleRoomDoor (roomsToModify[k]);
        }
    }

    public static void HandleRoomWalls (Room room) {

        if (room == null) {
            return;
        }

        //Destroy all walls belonging to this room
        DestroyRoomWalls (room);

        //Handle room walls
        if (!WallsPerRoom.ContainsKey (room.ItemId)) {
            WallsPerRoom[room.ItemId] = new List<WallCorner> ();
        }
        List<GridCellWrapper[,]> groups = GetRoomWallGroups (room);

        if (groups == null) {
            return;
        }

        //We now have all of the cell groups that create up a perimeter around a passed room
        for (int i = 0; i < groups.Count; i++) {
            //Wall can be null if one already exists on this corner in the scene
            if (groups[i] != null) {
                WallCorner tempWall = HandleGridMatrix (groups[i]);
                WallsPerRoom[room.ItemId].Add (tempWall);
            }
        }
    }

    public static void UpdateRoomId (long oldId, long newId) {
        if (WallsPerRoom != null && WallsPerRoom.ContainsKey (oldId)) {
            WallsPerRoom[newId] = new List<WallCorner> ();
            WallsPerRoom[newId].AddRange (WallsPerRoom[oldId]);
            WallsPerRoom.Remove (oldId);
        }
    }

    public static void DestroyRoomWalls (Room room) {

        if (!ShouldBuildRoomWalls ()) {
            return;
        }

        if (room == null) {
            return;
        }

        //Nothing to destroy
        if (!WallsPerRoom.ContainsKey (room.ItemId)) {
            return;
        }

        List<WallCorner> destructionTargets = WallsPerRoom[room.ItemId];
        //Destroy our walls
        for (int j = 0; j < destructionTargets.Count; j++) {
            if (destructionTargets[j] != null) {
                destructionTargets[j].ReturnToPool ();
            }
        }
        //Clear the list
        WallsPerRoom[room.ItemId].Clear ();
    }

    public static void HandleRoomDoor (Room room) {

        if (room == null ||
            room.RoomEntrance == null ||
            room.RoomExit == null ||
            room.RoomType == RoomType.Reception) {
            return;
        }

        Vector3 doorPos = GridManagerInstance.MidpointBetweenCells (new GridCell[] { room.RoomEntrance, room.RoomExit });

        WallCorner door = GetWallFromPool (WallType.Door);
        if (door == null) {
            return;
        }

        door.Init (WallType.Door);

        door.transform.position = doorPos;

        switch (room.CurrentItemRotation) {
            case ItemRotation.UP:
                door.transform.rotation = Quaternion.Euler (0f, 90f, 0f);
                ToggleDarkDoorPanel (door, false);
                break;
            case ItemRotation.RIGHT:
                door.transform.rotation = Quaternion.Euler (0f, 180f, 0f);
                ToggleDarkDoorPanel (door, false);
                break;
            case ItemRotation.DOWN:
                door.transform.rotation = Quaternion.Euler (0f, -90f, 0f);
                ToggleDarkDoorPanel (door, true);
                break;
            case ItemRotation.LEFT:
                door.transform.rotation = Quaternion.Euler (0f, 0f, 0f);
                ToggleDarkDoorPanel (door, false);
                break;
        }

        WallsPerRoom[room.ItemId].Add (door.GetComponent<WallCorner> ());

        room.SetDoor (door.gameObject);
    }

    private static void ToggleDarkDoorPanel (MonoBehaviour door, bool isDark) {
        if (door == null) {
            return;
        }

        Transform lightPanel = door.transform.FindDeepChild ("door panel");
        Transform darkPanel = door.transform.FindDeepChild ("door panel dark");
        if (lightPanel != null) {
            lightPanel.gameObject.SetActive (!isDark);
        }
        if (darkPanel != null) {
            darkPanel.gameObject.SetActive (isDark);
        }
    }

    private static List<GridCellWrapper[,]> GetRoomWallGroups (Room room) {
        if (room == null) {
            return null;
        }

        List<GridCellWrapper[,]> regularCells = new List<GridCellWrapper[,]> ();

        int startX = room.CenterCell.GridX - room.CellWidth / 2;
        int endX = room.CenterCell.GridX + room.CellWidth / 2;

        int startY = room.CenterCell.GridY - room.CellHeight / 2;
        int endY = room.CenterCell.GridY + room.CellHeight / 2;

        //Go bottom to the right
        for (int x = startX; x < endX + 1; x++) {
            Vector2 bottomRight = new Vector2 (x, startY);
            GridCellWrapper[,] wrapper = GetGridCellGroupWrapper (bottomRight);
            regularCells.Add (wrapper);
        }
        //Go up right
        for (int y = startY; y < endY + 1; y++) {
            Vector2 topRight = new Vector2 (endX, y + 1);
            GridCellWrapper[,] wrapper = GetGridCellGroupWrapper (topRight);
            regularCells.Add (wrapper);
        }
        //Go left to up
        for (int x = startX - 1; x < endX; x++) {
            Vector2 topLeft = new Vector2 (x, endY + 1);
            GridCellWrapper[,] wrapper = GetGridCellGroupWrapper (topLeft);
            regularCells.Add (wrapper);
        }
        //Go down to the left
        for (int y = startY - 1; y < endY; y++) {
            Vector2 bottomLeft = new Vector2 (startX - 1, y + 1);
            GridCellWrapper[,] wrapper = GetGridCellGroupWrapper (bottomLeft);
            regularCells.Add (wrapper);
        }

        RemoveEntranceGroups (regularCells);

        return regularCells;
    }

    public static GridCellWrapper[,] GetGridCellGroupWrapper (Vector2 upperRight) {
        GridCellWrapper[,] cells = {
            { new GridCellWrapper (upperRight), new GridCellWrapper (upperRight + new Vector2 (1, 0)) },
            { new GridCellWrapper (upperRight + new Vector2 (0, -1)),new GridCellWrapper (upperRight + new Vector2 (1, -1)) }
        };

        return cells;
    }

    public class GridCellWrapper {
        public Vector2 GridCoords;
        GridCell cell;
        public GridCellWrapper (Vector2 coords) {
            GridCoords = coords;
        }

        public GridCell Cell {
            get { if (cell == null) { cell = GridManagerInstance.GetGridCell (GridCoords); } return cell; }
        }

        public override int GetHashCode () {
            if (Cell != null) {
                return Cell.GetHashCode ();
            }
            return 0;
        }

        public bool IsRoomEntrance () {
            if (Cell != null) {
                return Cell.IsRoomEntrance;
            }
            return false;
        }
    }

    private static void RemoveEntranceGroups (List<GridCellWrapper[,]> regularCells) {
        for (int i = regularCells.Count - 1; i >= 0; i--) {
            for (int x = 0; x < 2; x++) {
                bool shouldContinue = false;
                for (int y = 0; y < 2; y++) {
                    GridCellWrapper wrapped = regularCells[i] [x, y];
                    if (wrapped.IsRoomEntrance ()) {
                        //Remove this group of cells
                        regularCells.RemoveAt (i);
                        shouldContinue = true;
                        break;
                    }
                }
                if (shouldContinue) {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Takes a group of 4 cells and turns them into a single wall element.
    /// Stores references to cells and to wall objects.
    /// </summary>
    /// <param name="cells"></param>
    static WallCorner HandleGridMatrix (GridCellWrapper[,] cells) {

        if (cells == null) {
            return null;
        }

        int[,] mappedGroup = MapGridMatrix (cells);

        //The corner position for this group
        Vector3 cornerPos = GridManager.Instance.MidpointBetweenCells (new Vector2 [] { cells[0, 0].GridCoords, cells[1, 1].GridCoords });

        //Check if this wall group has already been added to dictionary
        uint key = GetWallDictKey (cells);
        if (CreatedWalls.ContainsKey (key)) {
            if (CreatedWalls[key] != null) {
                return null;
            }
        }

        //Else, create a new wall
        WallCorner wall = HandleMappedGroup (mappedGroup, cornerPos);

        if (wall != null) {
            //Add to dictionary
            CreatedWalls[key] = wall;
        }

        return wall;
    }

    /// <summary>
    /// Takes 4 cells and returns a mapped grid matrix. 
    /// If value is zero, cell is not owned by any room.
    /// Else, if value is a room index (>0) cell IS owned. 
    /// Array index is room index - 1 (cause room index starts from 1 and array index from 0).
    /// </summary>
    /// <param name="cells"></param>
    /// <returns></returns>
    static int[,] MapGridMatrix (GridCellWrapper[,] cells) {

        if (cells == null) {
            return null;
        }

        //Remember order of room owners
        List<long> indexRemember = new List<long> (4);

        for (int x = 0; x < 2; x++) {
            for (int y = 0; y < 2; y++) {
                GridCell cell = cells[x, y].Cell;
                if (cell == null) {
                    continue;
                }

                if (IsCellOwned (cell)) {
                    //Add owner id to the list if it's not present
                    if (!indexRemember.Contains (cell.OwningRoomId)) {
                        indexRemember.Add (cell.OwningRoomId);
                    }
                }
            }
        }

        //The new grid matrix of owning rooms
        int[,] mapped = new int[2, 2];

        //Then, loop through again and set owner index in the mapped array
        for (int x = 0; x < 2; x++) {
            for (int y = 0; y < 2; y++) {
                GridCell cell = cells[x, y].Cell;
                
                if (IsCellOwned (cell)) {
                    //The owner index is one bigger than the matrix index (e.g. owner id 1 -> mapped matrix index 0)
                    mapped[x, y] = indexRemember.IndexOf (cell.OwningRoomId) + 1;
                } else {
                    mapped[x, y] = 0;
                }
            }
        }

        return mapped;
    }

    static bool IsCellOwned (GridCell cell) {
        if (cell == null) {
            return false;
        }

        if (!cell.IsRoomOwned) {
            return false;
        }

        Room owningRoom = RoomManager.GetRoomById (cell.OwningRoomId, true);

        if (owningRoom == null) {
            //This happens when we try to delete a room without first clicking on it and assigning CurrentRoom var in the GameController
            if (GameController.Instance.CurrentRoom != null && GameController.Instance.CurrentRoom.ItemId == cell.OwningRoomId) {
                owningRoom = GameController.Instance.CurrentRoom;
            } else {
                Debug.LogError ("Cell is owned, but its owning room couldn't be found! Room id: " + cell.OwningRoomId);
                return true;
            }
        }

        if (owningRoom.RoomType == RoomType.Reception) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Checks a mapped group and spawns a new wall (if appropriate wall exists in the wall cases).
    /// </summary>
    /// <param name="mappedGroup"></param>
    /// <param name="cornerPos"></param>
    public static WallCorner HandleMappedGroup (int[,] mappedGroup, Vector3 cornerPos) {
        RoomWallCase foundCase = RoomWallCase.GetWallCaseFromCellGroup (mappedGroup);
        return CreateWall (foundCase, cornerPos);
    }

    private static WallCorner CreateWall (RoomWallCase wallCase, Vector3 cornerPos) {
        if (wallCase == null) {
            return null;
        }

        WallCorner wall = GetWallFromPool (wallCase.WallType);
        if (wall == null) {
            return null;
        }

        wall.Init (wallCase.WallType);

        wall.transform.position = cornerPos;
        wall.transform.rotation = Quaternion.Euler (wallCase.PrefabRotation);

        //Parent under the WallParent
        if (wall != null && GameController.Instance.WallParent != null) {
            wall.transform.parent = GameController.Instance.WallParent.transform;
        }

        if (HossimSettings.ShouldLowerWalls) {
            wall.transform.position += HossimSettings.WallLowerOffset;
        }

        return wall;
    }

    public static uint GetWallDictKey (GridCellWrapper[,] cells) {

        if (cells == null) {
            return 0;
        }

        uint hash = hasher.GetHash (cells[0, 0].GetHashCode (), cells[0, 1].GetHashCode (), cells[1, 0].GetHashCode (), cells[1, 1].GetHashCode ());

        return hash;
    }

    public static bool ShouldBuildRoomWalls () {
        return !HossimSettings.IsTesting && GameLoopController.ShouldRunUpdate ();
    }
}
