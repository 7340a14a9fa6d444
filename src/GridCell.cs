/*
 * Models one floor tile of the hospital grid and the state that game systems read and change on
 * it: position, grid coordinates, owning block, room ownership, placed prop, exits, filth and
 * per-cell modifiers. A cell gets its identity from a shared static counter when Init runs, and
 * equality and hashing use only that ID, so Init has to run before the cell goes into a hash-based
 * set. Setting Filth clamps the value and reports to FilthManager, which supplies pooled filth
 * graphics. Neighbour lists come from GridManager on first request and are then cached, with any
 * elevator link added.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using WorldUI;

public class GridCell
{
    /// <summary>
    /// Stays -1 until AssignCellID runs, so every cell without an ID hashes to -1 and compares
    /// equal to every other such cell.
    /// </summary>
    private int cellId = -1;
    public int CellId
    {
        get { return cellId; }
    }

    /// <summary>
    /// Shared by all cells and never reset here. It starts at 1, so assigned IDs are positive and
    /// increase by one per call.
    /// </summary>
    public static int IdGenerator = 1;

    public void AssignCellID()
    {
        // Post-increment: with the counter at 1, this cell gets 1 and the counter becomes 2.
        cellId = IdGenerator++;
    }

    // Need these for the hash to work so we can put it in a HashSet
    public override int GetHashCode()
    {
        return CellId;
    }

    public override bool Equals(object obj)
    {
        if (obj is GridCell)
        {
            return CellId == (obj as GridCell).CellId;
        }
        return false;
    }

    public Vector3 Position;
    public int GridX;
    public int GridY;
    private bool isCurrentlyReachable;
    public bool IsCurrentlyReachable
    {
        get { return isCurrentlyReachable; }
        set { isCurrentlyReachable = value; }
    }
    private bool isCorridor;
    public bool IsCorridor
    {
        get { return isCorridor; }
        set { isCorridor = value; }
    }

    private bool isOutside;
    public bool IsOutside
    {
        get { return isOutside; }
        set { isOutside = value; }
    }
    
    public bool isLobby;

    public bool IsLobby
    {
        get { return isLobby; }
        set { isLobby = value; }
    }

    /// <summary>
    /// Corridors and lobbies should not be blocked by windows, but rooms should.
    /// </summary>
    public bool IsOpen { get; set; }

    /// <summary>
    /// -1000 marks the value as not yet computed. Elevation fills it on first read and keeps the
    /// result after that.
    /// </summary>
    public int elevation = -1000;
    public int Elevation {
        get
        {
            // The computed value is cached, so later changes to IsLobby or OwningBlock have no
            // effect unless something assigns -1000 through the setter to force a new lookup.
            if (elevation == -1000)
            {
                if (IsLobby)
                {
                    elevation = (int)HossimSettings.LobbyBlockElevation;
                }
                else
                {
                    // A cell with no owning block gets elevation 0.
                    elevation = OwningBlock != null ? OwningBlock.Elevation : 0;
                }
            }
            return elevation;
        }
        set { elevation = value; }
    }
    private bool isWalkForbidden;
    public bool IsWalkForbidden {
        get { return isWalkForbidden; }
        set { isWalkForbidden = value; }
    }
    private bool isBeingOverlapped;
    public bool IsBeingOverlapped {
        get { return isBeingOverlapped; }
        set { isBeingOverlapped = value; }
    }

    public GridCell ElevatorNeighbour;
    public bool IsElevator { get { return ElevatorNeighbour != null; } }

    /// <summary>
    /// Room placement needs a cell that is unowned, prop-free, open, not an exit of any kind, and
    /// not corridor, lobby or outside.
    /// </summary>
    public bool IsRoomAvailable { get { return !IsRoomOwned && IsPropFree && !IsRoomExit && !IsRoomWideExit && !IsCorridor && IsOpen && !IsLobby && !IsOutside; } }
    /// <summary>
    /// Differs from IsRoomAvailable: room-owned cells and room-wide exits still qualify, but room
    /// entrances do not.
    /// </summary>
    public bool IsPropAvailable { get { return IsPropFree && !IsRoomExit && !IsRoomEntrance && !IsCorridor && IsOpen && !IsLobby && !IsOutside; } }

    private long owningRoomId = -1;
    public long OwningRoomId { get { return owningRoomId; } set { owningRoomId = value; } }
    public bool IsRoomOwned { get { return owningRoomId != -1; } }

    /// <summary>
    /// Clears only ownership, corner and entrance. Room exits, the wide-exit flag and any prop stay
    /// on the cell.
    /// </summary>
    public void FreeFromRoomOwnership()
    {
        OwningRoomId = -1;
        IsRoomCorner = false;
        IsRoomEntrance = false;
    }

    private bool isRoomCorner;
    public bool IsRoomCorner { get { return isRoomCorner; } set { isRoomCorner = value; } }

    public bool CanGetFilthy
    {
        get
        {
            // Filth collects only on unowned, prop-free cells outside corridors, lobbies and the
            // outside area.
            if (IsRoomOwned || IsCorridor || IsOutside || IsLobby || !IsPropFree) return false;
            return true;
        }
    }

    private int blockId = -1;
    /// <summary>
    /// The getter takes the ID from the owning block and gives -1 when there is none. The value
    /// passed to the setter is stored in blockId, which the getter never reads.
    /// </summary>
    public int BlockId { get { return owningBlock != null ? owningBlock.BlockId : -1; } set { blockId = value; } }

    private GridBlock owningBlock;
    public GridBlock OwningBlock { get { return owningBlock; } set { owningBlock = value; } }

    public int BlockRegion { get { return OwningBlock != null ? OwningBlock.BlockRegion : -1; } }

    private long propId = -1;
    public long PropId { 
        get { return propId; } 
        set { 
            propId = value;
            // The lookup searches PropManager's placed props, so the prop has to be registered
            // there before PropId is set. If no placed prop has this ID, PlacedProp becomes null.
            PlacedProp = PropManager.GetPropById(propId);
        }
    }
    /// <summary>
    /// Occupancy comes from PlacedProp, not from PropId.
    /// </summary>
    public bool IsPropFree { get { return PlacedProp == null; } }

    public void FreeFromProp()
    {
        // Setting -1 also runs the lookup. The next line then clears PlacedProp explicitly,
        // whatever that lookup found.
        PropId = -1;
        PlacedProp = null;
    }

    public Prop PlacedProp { get; set;  }

    private List<long> roomsExiting;
    public List<long> RoomsExiting { get { return roomsExiting; } }
    /// <summary>
    /// The list is created on first AddRoomExit. A null list and an empty list both mean the cell
    /// is not an exit.
    /// </summary>
    public bool IsRoomExit { get { return roomsExiting != null && roomsExiting.Count > 0; } }

    private bool isRoomWideExit;
    public bool IsRoomWideExit { get { return isRoomWideExit; } set { isRoomWideExit = value; } }

    /// <summary>
    /// A cell can be the exit of several rooms. Duplicate room IDs are ignored, and removing an ID
    /// that is absent does nothing.
    /// </summary>
    public void AddRoomExit(long roomId)
    {
        if (roomsExiting == null)
        {
            roomsExiting = new List<long>(2);
        }
        if (!roomsExiting.Contains(roomId))
        {
            roomsExiting.Add(roomId);
        }
    }
    public void RemoveRoomExit(long roomId)
    {
        if (roomsExiting == null) return;
        roomsExiting.Remove(roomId);
    }
    
    private bool isRoomEntrance;
    public bool IsRoomEntrance { get { return isRoomEntrance; } set { isRoomEntrance = value; } }

    private int filth;
    public int Filth
    {
        get { return filth; }
        set 
        {
            // Every assignment runs UpdateFilth, even when the clamped value is unchanged.
            filth = Mathf.Clamp(value, HossimSettings.MinCellFilth, HossimSettings.MaxCellFilth);
            UpdateFilth();
        }
    }

    /// <summary>
    /// Uses two thresholds. At or above MediumCellFilth, the cell is reported filthy on every set
    /// and its graphic is created or updated. At exactly MinCellFilth, it is reported clean and the
    /// graphic goes back to the pool. Values in between change nothing, so the graphic stays until
    /// filth reaches the minimum.
    /// </summary>
    private void UpdateFilth()
    {
        if (filth >= HossimSettings.MediumCellFilth)
        {
            FilthManager.CellBecameFilthy(this);

            CreateFilthGraphic();
            if (FilthObject != null)
            {
                FilthObject.SetFilth(filth);
            }
        }
        else if (filth == HossimSettings.MinCellFilth)
        {
            FilthManager.CellCleaned(this);
            PatientThoughtManager.Instance.CellCleaned(this);
            DestroyFilthGraphic();
        }
    }

    /// <summary>
    /// Create visual representation of level of filth in 
    /// </summary>
    private void CreateFilthGraphic()
    {
        // Test runs skip graphics. If the pool returns null, FilthObject stays null and the next
        // filthy update tries again.
        if (FilthObject == null && !HossimSettings.IsTesting)
        {
            FilthObject = FilthManager.GetFilthFromPool();
            if (FilthObject != null)
            {
                FilthObject.Init(this);
            }
        }
    }

    private void DestroyFilthGraphic()
    {
        if (FilthObject != null && !HossimSettings.IsTesting)
        {
            FilthObject.ReturnToPool();
            FilthObject = null;
        }
    }

    /// <summary>
    /// Convenience method for determining if the cell is filthy enough to affect people
    /// </summary>
    public bool IsReallyFilthy
    {
        get { return filth >= HossimSettings.MediumCellFilth; }
    }

    public GridCellFilth FilthObject;

    private List<Prop> binsInRange;
    private void CheckBinsList()
    {
        if (binsInRange == null)
        {
            binsInRange = new List<Prop>();
        }
    }
    public void AddBinInRange(Prop bin)
    {
        CheckBinsList();
        if (binsInRange.Contains(bin)) return;
        binsInRange.Add(bin);
    }

    public void RemoveBinInRange(Prop bin)
    {
        CheckBinsList();
        if (!binsInRange.Contains(bin)) return;
        binsInRange.Remove(bin);
    }

    /// <summary>
    /// Chooses the bin with the largest EmptySpace, and ties keep the earlier bin. For spaces 3, 5,
    /// 5 it picks index 1. The whole amount is added to that bin. It returns false when there are
    /// no bins or when the best space is not above zero.
    /// </summary>
    public bool AddFilthToBin(int amount)
    {
        int bestSpace = -1;
        int indexBestSpace = -1;
        CheckBinsList();
        for (int i = 0; i < binsInRange.Count; i++)
        {
            if (binsInRange[i].EmptySpace() > bestSpace)
            {
                bestSpace = binsInRange[i].EmptySpace();
                indexBestSpace = i;
            }
        }
        if (indexBestSpace >= 0 && bestSpace > 0)
        {
            binsInRange[indexBestSpace].StoredFilth += amount;
            return true;
        }
        return false;
    }
    
    private int happinessModifier;
    public int HappinessModifier
    {
        // The raw value is stored without limits and clamped only when read. With a maximum of 10,
        // a raw 15 reads 10, and an increase of -6 is needed to read 9.
        get { return Mathf.Clamp(happinessModifier, HossimSettings.MinCellHappinessModifier, HossimSettings.MaxCellHappinessModifier); }
    }

    public void SetHappinessModifier(int newValue)
    {
        happinessModifier = newValue;
    }

    public void IncreaseHappinessModifier(int increaseValue)
    {
        happinessModifier += increaseValue;
    }


    private int healthLossModifier;
    public int HealthLossModifier
    {
        get { return Mathf.Clamp(healthLossModifier, HossimSettings.MinCellHealthLossReductionModifier, HossimSettings.MaxCellHealthLossReductionModifier); }
    }

    public void SetHealthLossModifier(int newValue)
    {
        healthLossModifier = newValue;
    }

    public void IncreaseHealthLossModifier(int increaseValue)
    {
        healthLossModifier += increaseValue;
    }

    private int filthModifier;
    public int FilthModifier
    {
        get { return Mathf.Clamp(filthModifier, HossimSettings.MinCellFilthModifier, HossimSettings.MaxCellFilthModifier); }
    }

    public void SetFilthModifier(int newValue)
    {
        filthModifier = newValue;
    }

    public void IncreaseFilthModifier(int increaseValue)
    {
        filthModifier += increaseValue;
    }

    public float FilthProtectedTime = 0f;
    /// <summary>
    /// Only a handyman has any effect here. It sets filth to the minimum, which fires the clean
    /// notifications, and it stamps Time.time plus the protection period.
    /// </summary>
    public void WalkedOver(PersonType personType)
    {
        if (personType == PersonType.Handyman)
        {
            Filth = HossimSettings.MinCellFilth;
            FilthProtectedTime = Time.time + HossimSettings.CellFilthProtectionTime;
        }
    }

    #region HossimPathFinding

    /// <summary>
    /// This assigns the cell's ID, so it must run before the cell is hashed or compared.
    /// </summary>
    public void Init(Vector3 cellPos, int x, int y, GridBlock block)
    {
        Position = cellPos;
        GridX = x;
        GridY = y;
        OwningBlock = block;

        IsCurrentlyReachable = false;

        AssignCellID();
    }

    private List<GridCell> neighbours;
    private List<GridCell> diagonalNeighbours;
    /// <summary>
    /// Diagonal and orthogonal lists are cached separately on their first call. An
    /// ElevatorNeighbour set after that call is never added. Callers get the cached list itself, so
    /// changing it changes the cache.
    /// </summary>
    public List<GridCell> GetCellNeighbours(bool diagonal = false)
    {
        if (diagonal)
        {
            if (diagonalNeighbours == null)
            {
                diagonalNeighbours = GridManager.Instance.GetCellNeighbours(this, diagonal);
                if (IsElevator)
                {
                    diagonalNeighbours.Add(ElevatorNeighbour);
                }
            }
            return diagonalNeighbours;
        }

        if (neighbours == null)
        {
            neighbours = GridManager.Instance.GetCellNeighbours(this, diagonal);
            if (IsElevator)
            {
                neighbours.Add(ElevatorNeighbour);
            }
        }
        return neighbours;
    }

    /// <summary>
    /// Gets neighbours that are not in the same room as this cell.
    /// </summary>
    public List<GridCell> GetOuterHospitalCellNeighbours()
    {
        // Gives null, not an empty list, for cells that belong to no room. It compares orthogonal
        // neighbours only, and cells outside any room (ID -1) count as outer.
        if (OwningRoomId == -1) return null;

        List<GridCell> neighbours = GetCellNeighbours();
        if (neighbours == null) return null;

        List<GridCell> outsideNeighbours = new List<GridCell>();
        for (int i = 0; i < neighbours.Count; i++)
        {
            if(neighbours[i] != null && neighbours[i].OwningRoomId != OwningRoomId)
            {
                outsideNeighbours.Add(neighbours[i]);
            }
        }

        return outsideNeighbours;
    }

    public int GridDistance(GridCell other)
    {
        return GridManager.Instance.GridDistance(this, other);
    }

    public float EuclideanDistance(GridCell other)
    {
        return GridManager.Instance.EuclideanDistance(this, other);
    }

    #endregion

    public override string ToString()
    {
        return "GridCell #" + CellId + " (" + GridX + "," + GridY + ")";
    }
}
