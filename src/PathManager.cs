/*
 * Caches pathfinding results and per-room lookups on the grid. GetPath first looks for a route in
 * SavedPaths, keyed by a combined hash of origin and destination. On a miss it either returns a
 * direct two-cell hop or asks AStarPathfinder for a route, and stores only non-empty A* routes. It
 * also keeps lists keyed by room ItemId (reachable cells near the room exit, benches near the
 * room) and a list of wandering cells keyed by block id. Init must run before anything else,
 * because all four dictionaries start out null. GridStateChanged empties the caches and rebuilds
 * the room data; the getters fill any missing entry lazily.
 */
using System.Collections.Generic;

/// <summary>
/// Manager end point for all pathfinding requests. 
/// Outsourced to AStarPathfinder class.
/// </summary>
public class PathManager
{
    #region SAVED PATHS
    /// <summary>
    /// Saved paths by pathFinding hashcode
    /// </summary>
    public Dictionary<long, SavedPath> SavedPaths;

    /// <summary>
    /// One cached route. Equality compares only the two endpoints, never the cell list.
    /// </summary>
    public class SavedPath
    {
        public GridCell Origin, Destination;
        public List<GridCell> Path;

        public SavedPath(GridCell origin, GridCell destination, List<GridCell> path)
        {
            this.Origin = origin;
            this.Destination = destination;

            // A null path becomes an empty list, so Path is never null.
            if (path == null)
                path = new List<GridCell>();
            this.Path = path;
        }

        public override bool Equals(object obj)
        {
            if (obj is SavedPath)
            {
                SavedPath s = obj as SavedPath;
                return s.Origin.Equals(Origin) && s.Destination.Equals(Destination);
            }
            return base.Equals(obj);
        }

        public long GetPathHashCode()
        {
            return GetHashCode(Origin, Destination);
        }

        /// <summary>
        /// GetSavedPath and SavedPathExists build this same key straight from the two cells,
        /// without creating a SavedPath. MathUtil.PerfectHash turns the two int cell hashes into
        /// the long dictionary key.
        /// </summary>
        public static long GetHashCode(GridCell origin, GridCell destination)
        {
            int oHashCode = origin.GetHashCode();
            int dHashCode = destination.GetHashCode();
            return MathUtil.PerfectHash(oHashCode, dHashCode);
        }
    }
    #endregion

    /// <summary>
    /// Reachable cell targets for each room, without room owned cells
    /// </summary>
    public Dictionary<long, List<GridCell>> RoomReachableNeighbourhoods;

    /// <summary>
    /// List of benches near each room <br/>
    /// key: Room.ItemId
    /// </summary>
    public Dictionary<long, List<Prop>> BenchesNearRooms;

    /// <summary>
    /// Wandering targets for each block for handy men (and others). Key: GridBlock.Id
    /// </summary>
    public Dictionary<int, List<GridCell>> AvailableStaffWanderingTargets;

    #region SINGLETON INSTANCE
    private static PathManager instance = null;

    /// <summary>
    /// The getter creates an instance on first access, and the setter can replace it. Either way,
    /// Init must still be called before the dictionaries are used.
    /// </summary>
    public static PathManager Instance
	{
		get
		{
			if (instance == null)
				instance = new PathManager();

			return instance;
		}
		set {
			instance = value;
		}
	}
    #endregion

    /// <summary>
    /// Creates empty caches and drops any previous contents. Every other instance method reads
    /// these dictionaries, so this must run first.
    /// </summary>
    public void Init()
    {
        RoomReachableNeighbourhoods = new Dictionary<long, List<GridCell>>();
        BenchesNearRooms = new Dictionary<long, List<Prop>>();
        SavedPaths = new Dictionary<long, SavedPath>();
        AvailableStaffWanderingTargets = new Dictionary<int, List<GridCell>>();
    }

    /// <summary>
    /// Call when Room is constructed or destroyed
    /// </summary>
    public void GridStateChanged(int regionId = -1)
    {
        // Saved paths go first, since a room being built or removed can make cached routes wrong.
        ClearSavedPaths();

        // First let's find the PlacedRooms (with or without region filter)
        var rooms = RoomManager.PlacedRooms;
        // -1 means every placed room. Any other value limits the rebuild to rooms in that region.
        if(regionId != -1)
            rooms = RoomManager.GetPlacedRoomsInRegion(regionId, true);

        // Only the listed rooms have their entries rewritten. Entries for other rooms stay as they
        // were.
        UpdateReachableNeighbourhoodForRoomList(rooms);
        UpdateBenchesForRoomList(rooms);
    }

    /// <summary>
    /// Clear path and neighbourhood caches, also when a new room is constructed/destroyed
    /// </summary>
    public void ClearSavedPaths()
    {
        SavedPaths.Clear();
        // Wandering targets are rebuilt lazily per block by GetWanderingDestinationCell after
        // this.
        AvailableStaffWanderingTargets.Clear();

        // also clear available wandering targets for handy men
        List<Room> handymenClosets = RoomManager.GetPlacedRoomsOfType(RoomType.HandymanCloset);
        for (int i = 0; i < handymenClosets.Count; i++)
        {
            // The "as" cast skips any entry that is not a HandymanCloset, rather than throwing.
            HandymanCloset handymanCloset = handymenClosets[i] as HandymanCloset;
            if (handymanCloset != null)
                handymanCloset.ClearWanderingCells();
        }
    }

    #region PATH

    /// <summary>
    /// The order is: null check, cache lookup, strategy choice, then computation. A cached route
    /// wins even when the caller passes Instant. The list returned from the cache is the same
    /// object stored in SavedPaths, so callers that change it change the cached route.
    /// </summary>
    public List<GridCell> GetPath(GridCell origin, GridCell destination, PersonType personType, PathfinderStrategy strategy = PathfinderStrategy.Auto)
    {
        if (origin == null || destination == null)
            return null;

        SavedPath savedPath = GetSavedPath(origin, destination);

        if (savedPath != null)
            return savedPath.Path;

        // assign pathfinder strategy if it's not given
        if (strategy == PathfinderStrategy.Auto)
            strategy = GetBestPathfinderStrategy(origin, destination, personType);

        List<GridCell> path;

        // Instant yields just origin and destination and is not cached, so a later call can still
        // compute and save an A* route.
        if (strategy == PathfinderStrategy.Instant)
            path = new List<GridCell>() { origin, destination };
        else
        {
            path = AStarPathfinder.GetPathToCell(origin, destination);
            // A null or empty A* result is not saved, so the next request for the same pair
            // searches again.
            SavePath(origin, destination, path);
        }

        return path;
    }

    /// <summary>
    /// Get the appropriate pathfinding strategy:<br />
    /// - Always AStar when time simulation isn't running <br />
    /// - By time of day and other conditions when time simulation is running
    /// </summary> 
    public static PathfinderStrategy GetBestPathfinderStrategy(GridCell origin, GridCell destination, PersonType personType)
    {
        // Null endpoints fall back to Instant, matching GetPath's refusal to search without both
        // cells.
        if (origin == null || destination == null)
            return PathfinderStrategy.Instant;

        // if it's a user action, use AStar pathfinding because correct animations apply
        if (!GameStateManager.IsSimulatingTime)
            return PathfinderStrategy.AStar;

        float timeThreshold = 0f;

        // Each person type gets a threshold; Instant is chosen when the seconds left to simulate
        // reach it. Patients use float.MaxValue, so they practically stay on AStar unless they are
        // under 3 cells away. Handymen use 0, so any non-negative value gives Instant. Everyone
        // else switches at 3600: 4000 seconds gives Instant, 1200 gives AStar.
        if (personType == PersonType.Patient)
        {
            // For example, a patient 2 cells from the target moves instantly, while one 3 cells
            // away goes through the threshold check.
            int distance = origin.GridDistance(destination);
            int minDistance = 3;
            if (distance < minDistance)
                return PathfinderStrategy.Instant;

            timeThreshold = float.MaxValue;
        }
        else if (personType == PersonType.Handyman)
            timeThreshold = 0;
        else
            timeThreshold = 3600f;

        var secondsToSimulate = HospitalTimeSimulator.GetSecondsToSimulate();

        if(secondsToSimulate >= timeThreshold)
            return PathfinderStrategy.Instant;

        return PathfinderStrategy.AStar;
    }

    private void SavePath(GridCell origin, GridCell destination, List<GridCell> path)
    {
        if (origin == null || destination == null || path == null || path.IsEmpty())
            return;

        SavedPath savedPath = new SavedPath(origin, destination, path);
        // Dictionary.Add throws on an existing key. GetPath only reaches this call after a cache
        // miss for the same key.
        SavedPaths.Add(savedPath.GetPathHashCode(), savedPath);
    }

    private SavedPath GetSavedPath(GridCell origin, GridCell destination)
    {
        if (origin == null || destination == null)
            return null;

        var pathHashCode = SavedPath.GetHashCode(origin, destination);

        if (SavedPaths.ContainsKey(pathHashCode))
            return SavedPaths[pathHashCode];

        return null;
    }

    public bool SavedPathExists(GridCell origin, GridCell destination)
    {
        if (origin == null || destination == null)
            return false;

        var pathHashCode = SavedPath.GetHashCode(origin, destination);
        return SavedPaths.ContainsKey(pathHashCode);
    }

    #endregion

    #region NEIGHBOURHOOD

    public void UpdateReachableNeighbourhoodForRoomList(List<Room> rooms)
    {
        if (rooms == null || rooms.IsEmpty())
            return;

        for (int i = 0; i < rooms.Count; i++)
            UpdateRoomReachableNeighbourhood(rooms[i]);
    }

    public void UpdateRoomReachableNeighbourhood(Room room)
    {
        if (room == null)
            return;

        int neighbourhoodSize = GetRoomNeighbourhoodSize(room.RoomType);

        // The search starts at the room exit and is limited by the room type's size. A null result
        // leaves any earlier entry for the room untouched.
        List<GridCell> neighbourhood = AStarPathfinder.ReachableNeighbourhood(room.RoomExit, neighbourhoodSize);

        if (neighbourhood == null)
            return;

        // Room-owned cells are dropped, so only corridor-side cells stay as targets for people
        // near the room.
        neighbourhood.RemoveAll(cell => cell.IsRoomOwned); // can be reserved but not full

        // Remove followed by Add replaces the entry without Add throwing on a duplicate key.
        if (RoomReachableNeighbourhoods.ContainsKey(room.ItemId))
            RoomReachableNeighbourhoods.Remove(room.ItemId);

        RoomReachableNeighbourhoods.Add(room.ItemId, neighbourhood);
    }

    /// <summary>
    /// Receptions use the configured patient wait distance; every other room type uses 8.
    /// </summary>
    private static int GetRoomNeighbourhoodSize(RoomType roomType)
    {
        if (roomType == RoomType.Reception)
            return HossimSettings.PatientReceptionWaitDistance;

        return 8;
    }

    public List<GridCell> GetRoomReachableNeighbourhood(Room room)
    {
        if (room == null)
            return null;

        // since we have events for adding and removing rooms,
        // lets update neighbourhood for the room here if it doesn't exist
        if (!RoomReachableNeighbourhoods.ContainsKey(room.ItemId))
            UpdateRoomReachableNeighbourhood(room);

        if (RoomReachableNeighbourhoods.ContainsKey(room.ItemId))
            return RoomReachableNeighbourhoods[room.ItemId];


        return null;
    }

    #endregion

    #region BENCHES
    /// <summary>
    /// Call when Room is constructed or destroyed
    /// </summary>
    public void UpdateBenchesForRoomList(List<Room> rooms)
    {
        if (rooms == null || rooms.IsEmpty())
            return;

        for (int i = 0; i < rooms.Count; i++)
            FindBenchesNearRoom(rooms[i]);
    }

    public List<Prop> GetBenchesNearRoom(Room room)
    {
        if (room == null)
            return null;

        // Same lazy fill as the neighbourhoods. FindBenchesNearRoom always stores a list for a
        // non-null room, so the second check then succeeds.
        if (!BenchesNearRooms.ContainsKey(room.ItemId))
            FindBenchesNearRoom(room);

        if (BenchesNearRooms.ContainsKey(room.ItemId))
            return BenchesNearRooms[room.ItemId];

        return null;
    }

    public void FindBenchesNearRoom(Room room)
    {
        if (room == null)
            return;

        // Scans every corridor prop and keeps benches whose interaction cell is within grid
        // distance 8 of the room exit. A bench at distance 8 is kept; one at 9 is not.
        List<Prop> benchesNearRoom = new List<Prop>();
        var corridorProps = PropManager.GetCorridorProps();
        for (int i = 0; i < corridorProps.Count; i++)
        {
            Prop prop = corridorProps[i];
            if (prop == null)
                continue;

            if (prop.IsBench)
            {
                int distance = GridManager.Instance.GridDistance(prop.CurrentInteractionCell, room.RoomExit);
                if (distance <= 8)
                    benchesNearRoom.Add(prop);
            }
        }

        // The indexer overwrites any earlier list. An empty list is stored when no bench
        // qualifies, so the scan is not repeated.
        BenchesNearRooms[room.ItemId] = benchesNearRoom;
    }
    #endregion

    #region HANDY MEN WANDERING TARGETS

    public GridCell GetWanderingDestinationCell(int blockId)
    {
        List<GridCell> wanderingTargets = null;

        // Block ids not yet in the cache get computed here.
        if (!AvailableStaffWanderingTargets.ContainsKey(blockId))
        {
            // if we don't have block cells for wandering
            CalculateWanderingTargets(blockId);
        }

        // An unknown block stores nothing, so this lookup fails and null is returned; the next
        // call tries again.
        if (!AvailableStaffWanderingTargets.TryGetValue(blockId, out wanderingTargets))
            return null;

        // An empty list stays cached, so this block keeps returning null until ClearSavedPaths
        // runs.
        if(wanderingTargets.IsEmpty())
        {
            return null;
        }

        return wanderingTargets.Choose();
    }

    private void CalculateWanderingTargets(int blockId)
    {
        GridBlock block = BlockManager.Instance.GetBlockById(blockId);
        if(block == null)
        {
            return;
        }

        // The list is sized to the block's cell count, which is the most it can hold.
        List<GridCell> availableTargets = new List<GridCell>(block.Cells.Count);
        for (int i = 0; i < block.Cells.Count; i++)
        {
            GridCell cell = block.Cells[i];
            if (cell == null)
            {
                continue;
            }

            bool isWanderingTarget = IsCellValidWanderingTarget(cell);
            if (isWanderingTarget)
                availableTargets.Add(cell);
        }
        AvailableStaffWanderingTargets[blockId] = availableTargets;
    }

    public static bool IsCellValidWanderingTarget(GridCell cell)
    {
        // A target must be currently reachable, not owned by a room, open, walkable for A*, and
        // not outside.
        return cell != null && cell.IsCurrentlyReachable && !cell.IsRoomOwned && cell.IsOpen && AStarPathfinder.IsCellWalkable(cell) && !cell.IsOutside;
    }

    #endregion
}
