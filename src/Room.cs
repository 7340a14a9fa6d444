/*
 * Models one hospital room on the placement grid: Init fills its stats, treatment and staff slots
 * and two permanent equipment slots from RoomDefinition by room type, and the rest of the class
 * carries the room through construction, placement, relocation, upgrades, breakdowns and
 * treatment. UpdateStep drives each tick: a construction timer, an upgrade timer or a handyman
 * call, then calling queued people into free treatment slots and advancing the active ones.
 * Placement code keeps grid cells in step with the room, covering ownership, corner, entrance and
 * exit flags, walls and walkability, and relocation keeps the old entrance so a cancelled move can
 * restore the room. Each finished treatment combines doctor checks, global and beauty multipliers
 * and equipment bonuses into patient health and happiness, adds income to stored money and lowers
 * room condition.
 */
using AlleTro.Analytics;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WorldUI;

public class Room : GridItem
{
    public static int IdGenerator = 0x1;
    public RoomType RoomType;
    /// <summary>
    /// Returned by GetName; filled once in Init from the room definition.
    /// </summary>
    private string roomName;
    private string description;
    public bool IsRoomOpen;
    public float BaseTreatmentTime;
    /// <summary>
    /// Treatment capacity; Init creates this many treatment slots, and ApplyLevelUpgrade adds slots
    /// when it grows.
    /// </summary>
    private int allowedPeople;
    private int treatmentCost;
    /// <summary>
    /// Kept in the range 0 to HossimSettings.MaxRoomCondition by the RoomCondition setter; 0 means
    /// broken down.
    /// </summary>
    private int roomCondition;
    public bool IsBrokenDown;
    public Handyman FixingHandyman;
    private IRoomController roomController;
    private IRoomUIController roomUIController;
    public List<Prop> RoomProps = new List<Prop>();
    /// <summary>
    /// Half of CellWidth and CellHeight, set by SetSize; they are the offsets from the center cell
    /// to the room's edges and corners.
    /// </summary>
    private int centerToTopCellX;
    private int centerToTopCellY;
    /// <summary>
    /// Entrance remembered at the start of a relocation; while it is set, CanRevertRelocation is
    /// true and CancelRelocation can rebuild the door cells from it.
    /// </summary>
    private GridCell oldRoomEntrance;
    private GridCell roomEntrance;
    private GridCell roomExit;
    /// <summary>
    /// Cache written each time the DesiredExit getter runs.
    /// </summary>
    private GridCell desiredExit;
    public List<RoomTreatmentSlot> TreatmentSlots;
    /// <summary>
    /// Set when relocation starts; the elapsed time is added to the slot end times when relocation
    /// ends.
    /// </summary>
    private DateTime relocationStartTime;
    public bool RequiresDoctor;
    public bool DoctorIsNurse;
    public List<RoomStaffSlot> StaffSlots;
    public TimeObject UpgradeTimer;
    public bool IsBeingUpgraded;
    public TimeObject ConstructionTimer;
    public bool IsUnderConstruction;
    public bool ArePropsPlaced;
    public List<IEquipmentSlot> PermanentEquipment;

    public Room()
    {
    }

    /// <summary>
    /// Ownership records still carry the old id, so the exit cell, the owned cells and the wall
    /// manager are switched over before base.ChangeItemId replaces the id; removing the exit uses
    /// the old itemId, which would no longer match after the base call.
    /// </summary>
    public override void ChangeItemId(long newVal)
    {
        if (null != this.RoomExit)
        {
            this.RoomExit.RemoveRoomExit(this.itemId);
            this.RoomExit.AddRoomExit(newVal);
        }

        if (null != this.OverlappingCells)
        {
            for (int i = 0; i < this.OverlappingCells.Count; i++)
            {
                this.OverlappingCells[i].OwningRoomId = newVal;
            }
        }

        RoomWallManager.UpdateRoomId(this.itemId, newVal);

        base.ChangeItemId(newVal);
    }

    /// <summary>
    /// True only when the room is open and, if it needs staff, at least one staff slot holds
    /// someone; rooms without a staff need count as active as soon as they are open.
    /// </summary>
    public bool IsRoomActive
    {
        get
        {
            if (!this.IsRoomOpen)
            {
                return false;
            }

            if (!this.RequiresStaff)
            {
                return true;
            }

            for (int i = 0; i < this.StaffSlots.Count; i++)
            {
                if (this.StaffSlots[i].Staff != null)
                {
                    return true;
                }
            }

            return false;
        }
    }

    public int AllowedPeople
    {
        get
        {
            return this.allowedPeople;
        }
        set
        {
            this.allowedPeople = value;
        }
    }

    public int BaseTreatmentIncome
    {
        get
        {
            return this.treatmentCost;
        }
        set
        {
            this.treatmentCost = value;
        }
    }

    /// <summary>
    /// Setting the value does not always store it: below the handyman unlock level the room cannot
    /// break, so any value resets condition to the maximum.
    /// </summary>
    public int RoomCondition
    {
        get
        {
            return this.roomCondition;
        }
        set
        {
            if (!CanBreakDown())
            {
                this.roomCondition = HossimSettings.MaxRoomCondition;
                return;
            }

            // Clamped before the breakdown check. With a maximum of 100, setting -5 stores 0 and
            // marks the room broken, while setting 30 clears IsBrokenDown.
            this.roomCondition = Mathf.Clamp(value, 0, HossimSettings.MaxRoomCondition);
            if (this.roomCondition == 0)
            {
                this.IsBrokenDown = true;
            }
            else
            {
                this.IsBrokenDown = false;
            }
        }
    }

    /// <summary>
    /// Breakdowns start only once the player has reached the level at which the handyman closet
    /// unlocks.
    /// </summary>
    public bool CanBreakDown()
    {
        int handymanUnlockLevel = RoomDefinition.GetRoomUnlockLevel(RoomType.HandymanCloset);
        if (PlayerProfile.CurrentPlayer.Level < handymanUnlockLevel)
        {
            return false;
        }

        return true;
    }

    public bool HandymanSummoned
    {
        get
        {
            return this.FixingHandyman != null;
        }
    }

    /// <summary>
    /// Goes through the RoomCondition setter, so it also clears IsBrokenDown, and then restores
    /// each equipped permanent slot to full durability.
    /// </summary>
    public void RoomFixed()
    {
        this.RoomCondition = HossimSettings.MaxRoomCondition;

		// permanent equipment should be fixed as well
		for( int i = 0; i < this.PermanentEquipment.Count; ++i )
		{
			IEquipmentSlot equipmentSlot = this.PermanentEquipment[i];
			if( equipmentSlot != null && equipmentSlot.HasEquipment() )
			{
				equipmentSlot.SetDurability( equipmentSlot.GetMaxDurability() );
			}
		}
    }

    /// <summary>
    /// Assigning a controller initialises it with this room; assigning null only clears the
    /// reference.
    /// </summary>
    public IRoomController RoomController
    {
        get
        {
            return this.roomController;
        }
        set
        {
            this.roomController = value;
            if (this.roomController != null)
            {
                this.roomController.Init(this);
            }
        }
    }

    public IRoomUIController RoomUIController
    {
        get
        {
            return this.roomUIController;
        }
        set
        {
            this.roomUIController = value;
            if (this.roomUIController != null)
            {
                this.roomUIController.Init(this);
            }
        }
    }

    /// <summary>
    /// Loads type-specific values from RoomDefinition and resets the runtime state to a closed,
    /// undamaged, empty room.
    /// </summary>
    public virtual void Init(RoomType roomType)
    {
        this.IsRoomOpen = false;
        this.RoomType = roomType;
        this.treatmentCost = RoomDefinition.GetRoomTreatmentCost(roomType);
        this.MaxStoredMoney = RoomDefinition.GetRoomMaxStoredMoney(roomType);
        this.BaseTreatmentTime = RoomDefinition.GetRoomTreatmentSpeed(roomType);
        this.AllowedPeople = RoomDefinition.GetRoomAllowedPeople(roomType);
        this.roomName = RoomDefinition.GetRoomName(roomType);
        this.description = RoomDefinition.GetRoomDescription(roomType);
        this.TreatmentSlots = new List<RoomTreatmentSlot>();
        // Treatment slots must be created after AllowedPeople is loaded, one slot per allowed
        // person.
        for (int i = 0; i < this.AllowedPeople; i++)
        {
            this.TreatmentSlots.Add(new RoomTreatmentSlot(this));
        }
        // RequiresDoctor has to be set before RequiresStaff is read below, since RequiresStaff
        // depends on it.
        this.RequiresDoctor = RoomDefinition.GetDoesRoomRequireDoctor(roomType);
        this.DoctorIsNurse = RoomDefinition.GetIsRoomDoctorNurse(roomType);
        this.StaffSlots = new List<RoomStaffSlot>();
        if (this.RequiresStaff)
        {
            this.StaffSlots.Add(new RoomStaffSlot(this));
        }
        this.StoredMoney = 0;
        // Goes through the setter, which checks the player's level through CanBreakDown.
        this.RoomCondition = HossimSettings.MaxRoomCondition;
        this.FixingHandyman = null;

        this.PermanentEquipment = new List<IEquipmentSlot>();
        // Every room gets two permanent equipment slots, which the equipment bonus methods read.
        for (int i = 0; i < 2; i++)
        {
		    EquipmentSlot permanentEquipment = new EquipmentSlot();
		    permanentEquipment.Init( EquipmentSlotType.RoomPermanent );
		    this.PermanentEquipment.Add( permanentEquipment );
        }

        // Rooms are square: one definition size is used for both width and height.
        int roomSize = RoomDefinition.GetRoomSize(this.RoomType);
        this.SetSize(roomSize, roomSize);
    }

    /// <summary>
    /// The else-if chain means a room under construction never runs the upgrade check or summons a
    /// handyman in the same tick.
    /// </summary>
    public override void UpdateStep(float deltaTime)
    {
        base.UpdateStep(deltaTime);
        if (this.IsUnderConstruction)
        {
            this.UpdateConstruction();
        }
        else if (this.IsBeingUpgraded)    // else ifs added because when opening up a room hospital, this would be true and call other methods.
        {
            if (this.ShouldFinishUpgrade())
            {
                this.FinishUpgrade();
            }
        }
        else if (this.IsBrokenDown && !this.HandymanSummoned && !this.IsCurrentlyTreatingPatient)
        {
            StaffManager.Instance.SummonHandymanToFixRoom(this);
        }

        // Queue handling, slot timers and doctor rest are all paused while the room is being
        // relocated.
        if (!this.IsBeingRelocated)
        {
            if (this.ShouldHandleQueue())
            {
                this.CallInNextPerson();
            }

            if (this.IsCurrentlyTreatingPatient)
            {
                // Slots are advanced by UpdateDeltaTime from the base item, not by the deltaTime
                // argument.
                this.UpdateRoomSlots(this.UpdateDeltaTime);
            }

            if (this.CurrentDoctor != null && this.CurrentDoctor.ShouldRest && !this.CurrentDoctor.IsResting && this.CurrentDoctor.CanRest())
            {
                this.CurrentDoctor.GoToRest();
            }
        }
    }

    /// <summary>
    /// Claims every overlapped cell for this room and flags its corners before the base class fixes
    /// the position.
    /// </summary>
    public override void FixPosition()
    {
        for (int i = 0; i < this.overlappingCells.Count; i++)
        {
            GridCell cell = this.overlappingCells[i];
            cell.OwningRoomId = this.GetCellOwningId();

            // A cell is a corner when it is half a width and half a height from the center. For a
            // 3x3 room centered at (5,5), cell (6,4) has differences 1 and 1, which equal 3/2, so
            // it is a corner.
            int diffX = Mathf.Abs(this.CenterCell.GridX - cell.GridX);
            int diffY = Mathf.Abs(this.CenterCell.GridY - cell.GridY);
            cell.IsRoomCorner = diffX == this.CellWidth / 2 && diffY == this.CellHeight / 2;
        }
        // Sets entrance and exit from the cell in front of the room, as long as exactly one outer
        // hospital cell lies next to it.
        if (this.DesiredEntrance != null)
        {
            this.MarkDoorPassageCells(this.DesiredEntrance);
        }

        base.FixPosition();

        // Walls are rebuilt with this room included, since the argument says it was not removed.
        this.UpdateWalls(false);

        this.RoomUIController.RoomDeselected();
    }

    private long GetCellOwningId()
    {
        return this.ItemId;
    }

    /// <summary>
    /// Relocation time is not counted as treatment time.
    /// </summary>
    public override void SetIsBeingRelocated(bool value)
    {
        base.SetIsBeingRelocated(value);
        if (value)
        {
            this.SetRelocationStartTime(TimeManager.Now);
        }
        else
        {
            // Elapsed seconds since relocation started. A 12.5 second move pushes the end time of
            // every treatment slot back by 12.5 seconds.
            float relocateTime = (float)TimeManager.Now.Subtract(this.relocationStartTime).TotalSeconds;
            this.DelaySlotsEndTime(relocateTime);
        }
    }

    /// <summary>
    /// Completes placement: updates walkability, reapplies level bonuses when needed, shows or
    /// places props, makes the room clickable and opens it.
    /// </summary>
    public virtual void FinishRoomPlacement()
    {
        this.UpdateWalkableCells();

        // When the placement is not a revertible relocation, the level is replayed from 0 so each
        // level definition is applied again. A level 2 room is reset to 0 and then upgraded one
        // level twice. After a cancelled relocation oldRoomEntrance is still set, so this replay
        // is skipped.
        if (this.Level > 0 && !this.CanRevertRelocation())
        {
            int numLevels = this.Level;
            this.Level = 0;
            while (this.Level < numLevels)
            {
                this.UpgradeItemOneLevel();
            }
        }
        // Props are auto-placed only the first time; on later placements the existing props are
        // shown again.
        if (!this.ArePropsPlaced)
        {
            this.PlaceProps();
        }
        else
        {
            this.ToggleProps(true);
        }
        this.SetLayer(LayerManager.GetClickableObjectsLayer());
        this.RoomController.RotatePropModels();

        this.OpenRoom();
    }

    /// <summary>
    /// Does nothing once props are placed, which stops props being added twice.
    /// </summary>
    private void PlaceProps()
    {
        if (this.ArePropsPlaced)
        {
            return;
        }
        this.RoomProps.Clear();
        RoomManager.AutoPlaceProps(this);
        this.ArePropsPlaced = true;
    }

    private void RemoveProps()
    {
        // Goes from the end so entries can be removed from the list while it is being walked.
        for (int i=this.RoomProps.Count - 1; i >= 0; i--)
        {
            this.RoomProps[i].RemoveItem();
            this.RoomProps[i].GridItemController.Destroy();
        }
        this.ArePropsPlaced = false;
        this.RoomProps.Clear();
    }

    private void PlaceConstructionSiteProp()
    {
        if (!this.IsUnderConstruction)
        {
            return;
        }

        // Picks the construction site prop variant by room width: 3 gives 0, 5 gives 1 and any
        // other width gives 2.
        int idx = (this.CellWidth == 3) ? 0 : (this.CellWidth == 5) ? 1 : 2;
        RoomManager.PlacePropInRoom(this, PropType.ConstructionSite, this.CenterCell, idx);
    }

    /// <summary>
    /// Only changes visibility; the props stay in RoomProps and keep their grid items.
    /// </summary>
    private void ToggleProps(bool show)
    {
        if (!this.ArePropsPlaced)
        {
            return;
        }
        for (int i = this.RoomProps.Count - 1; i >= 0; i--)
        {
            GameObject propObject = this.RoomProps[i].GridItemController.GetGameObject();
            if (propObject != null)
            {
                propObject.SetActive(show);
            }
        }
    }

    /// <summary>
    /// Rebuilds walls for all rooms near this one, because adjacent rooms share wall segments.
    /// </summary>
    public void UpdateWalls(bool roomRemoved)
    {
        if (roomRemoved)
        {
            RoomWallManager.DestroyRoomWalls(this);
        }

        List<Room> cellRooms = new List<Room>();
        // With a center cell only rooms in the same block region are rebuilt; without one, every
        // placed room and construction site is used.
        if (this.CenterCell != null)
        {
            cellRooms.AddRange(RoomManager.GetPlacedRoomsInRegion(this.CenterCell.BlockRegion, true));
        }
        else
        {
            cellRooms.AddRange(RoomManager.PlacedRooms);
            cellRooms.AddRange(RoomManager.ConstructionSites);
        }
        // A removed room is left out so its walls are not rebuilt, while a placed room is always
        // included even if the region lookup missed it.
        if (!cellRooms.Contains(this) && !roomRemoved)
        {
            cellRooms.Add(this);
        }

        RoomWallManager.RebuildRoomWalls(cellRooms);
    }

    /// <summary>
    /// Tells everyone tied to the room that it moved: the doctor, a fixing handyman, people in
    /// occupied slots and everyone queuing.
    /// </summary>
    public override void ItemMoved()
    {
        if (this.CurrentDoctor != null)
        {
            this.CurrentDoctor.CurrentRoomMoved();
        }
        if (this.FixingHandyman != null)
        {
            this.FixingHandyman.CurrentRoomMoved();
        }
        if (this.TreatmentSlots != null)
        {
            for (int i = 0; i < this.TreatmentSlots.Count; i++)
            {
                // Available slots have no person assigned, so they are skipped.
                if (TreatmentSlots[i].IsAvailable)
                {
                    continue;
                }
                Person person = this.TreatmentSlots[i].CurrentPerson;
                if (person != null)
                {
                    person.CurrentRoomMoved();
                }
            }
        }
        if (this.PersonQueue != null)
        {
            for (int i = 0; i < this.PersonQueue.Count; i++)
            {
                Person queuedPerson = this.PersonQueue[i];
                if (queuedPerson != null)
                {
                    queuedPerson.CurrentRoomMoved();
                }
            }
        }
    }

    /// <summary>
    /// Closes the room and detaches everything from it before deletion: props, staff, the fixing
    /// handyman, treated patients and the queue.
    /// </summary>
    public override void ItemDeleted()
    {
		this.IsRoomOpen = false;
        this.RemoveProps();

        if (this.StaffSlots != null)
        {
            for (int i = 0; i < this.StaffSlots.Count; i++)
            {
                Staff staff = this.StaffSlots[i].Staff;
                if (staff != null)
                {
                    // A resting staff member has the rest ended with false before being made
                    // inactive and taken out of the room.
                    if (staff.IsResting)
                    {
                        staff.RestComplete(false);
                    }
                    staff.BecomeInactive();
                    staff.RemoveFromRoom(true);
                }
                this.StaffSlots[i].DeleteSlot();
            }
        }
        if (this.FixingHandyman != null) 
        {
            this.FixingHandyman.CurrentRoomRemoved();
        }
        if (this.TreatmentSlots != null)
        {
            for (int i = 0; i < this.TreatmentSlots.Count; i++)
            {
                // Only people in active slots are told the room is gone; every slot is deleted
                // whether active or not.
                if (TreatmentSlots[i].IsActive)
                {
                    Person person = this.TreatmentSlots[i].CurrentPerson;
                    if (person != null)
                    {
                        person.CurrentRoomRemoved();
                    }
                }
                this.TreatmentSlots[i].DeleteSlot();
            }
        }
        if (this.PersonQueue != null)
        {
            // Walked backwards so that, if a notified person leaves the queue, the indices still
            // to be visited stay valid.
            for (int i = this.PersonQueue.Count - 1; i >= 0; i--)
            {
                Person queuedPerson = this.PersonQueue[i];
                if (queuedPerson != null)
                {
                    queuedPerson.CurrentRoomRemoved();
                }
            }
        }
    }

    public void AnimateSlidingDoor()
    {
        if (this.RoomController != null)
        {
            this.RoomController.AnimateRoomDoors();
        }
    }

    public void SetDoor(GameObject door)
    {
        if (this.RoomController != null)
        {
            this.RoomController.SetRoomDoor(door);
        }
    }

    public int MaxStoredMoney { get; set; }

    public override int GetMaxStoredMoney()
    {
        return this.MaxStoredMoney;
    }

    /// <summary>
    /// Rooms with no treatment income never offer money collection, whatever the base class allows.
    /// </summary>
    public override bool CanCollectMoney()
    {
        if (this.BaseTreatmentIncome <= 0)
        {
            return false;
        }
        return this.IsRoomOpen && base.CanCollectMoney();
    }

    public override bool ShouldDisplayMoneyNotification()
    {
        if (this.BaseTreatmentIncome <= 0)
        {
            return false;
        }

        // Threshold for the money icon: income per treatment times the configured number of
        // treatments, capped at storage. With income 20, a count of 5 and storage 80, the icon
        // appears at 80 rather than 100.
        int cost = this.BaseTreatmentIncome * HossimSettings.RoomMoneyDisplayTreatmentsNum;
        cost = Mathf.Min(cost, this.MaxStoredMoney);

        return this.IsRoomOpen && this.StoredMoney >= cost;
    }

    /// <summary>
    /// Blocks walking on every cell of the room and then reopens the entrance cell; it logs an
    /// error and changes nothing when the room has no entrance.
    /// </summary>
    private void UpdateWalkableCells()
    {
        var queue = new List<GridCell>();

        if (this.RoomEntrance == null)
        {
            Debug.LogError("Cannot update walkable cells for room " + this.GetDebugDesc() + ": room entrance is null!");
            return;
        }

        for (int i = 0; i < this.OverlappingCells.Count; i++)
        {
            this.OverlappingCells[i].IsWalkForbidden = true;
        }

        queue.Add(this.RoomEntrance);

        for (int i = 0; i < queue.Count; i++)
        {
            if (queue[i] != null)
            {
                queue[i].IsWalkForbidden = false;
            }
        }
    }

    public int CellWidth { get; set; }

    public int CellHeight { get; set; }

    public bool HasWideExit
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Registers this room's id on the exit cell and flags the wide exit cells; the previous exit
    /// and its flags are cleared first.
    /// </summary>
    public GridCell RoomExit
    {
        get
        {
            return this.roomExit;
        }
        set
        {
            // Computed once before roomExit changes. WideExit prefers DesiredExit, and only falls
            // back to the stored exit when there is no desired exit.
            List<GridCell> wideExits = this.WideExit();
            if (this.roomExit != null)
            {
                this.roomExit.RemoveRoomExit(this.ItemId);

                if (wideExits != null)
                {
                    for (int i = 0; i < wideExits.Count; i++)
                    {
                        wideExits[i].IsRoomWideExit = false;
                    }
                }
            }

            this.roomExit = value;

            if (this.roomExit != null)
            {
                this.roomExit.AddRoomExit(this.ItemId);

                if (wideExits != null)
                {
                    for (int i = 0; i < wideExits.Count; i++)
                    {
                        wideExits[i].IsRoomWideExit = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Keeps the IsRoomEntrance flag on exactly the assigned cell, clearing it on the previous one.
    /// </summary>
    public GridCell RoomEntrance
    {
        get
        {
            return this.roomEntrance;
        }
        set
        {
            if (this.roomEntrance != null)
            {
                this.roomEntrance.IsRoomEntrance = false;
            }

            this.roomEntrance = value;
            if (this.roomEntrance != null)
            {
                this.roomEntrance.IsRoomEntrance = true;
            }
        }
    }

    /// <summary>
    /// The edge cell of the room facing the current rotation, where the door sits; null while the
    /// room has no center cell.
    /// </summary>
    public GridCell DesiredEntrance
    {
        get
        {
            if (this.CenterCell == null)
            {
                return null;
            }

            GridCell desiredEntrance = this.GetGridCellInDirectionForRotation(this.CurrentItemRotation);
            return desiredEntrance;
        }
    }

    /// <summary>
    /// One cell further out from the door edge, in the rotation direction, so it lies just outside
    /// the room.
    /// </summary>
    public GridCell DesiredExit
    {
        get
        {
            GridCell desiredEntrance = this.DesiredEntrance;
            if (desiredEntrance == null)
            {
                return null;
            }

            Vector2 directionVector = GridItem.RotationDirectionVectors[this.CurrentItemRotation];
            GridCell desiredExit = GridManager.Instance.GetGridCell(desiredEntrance.GridX + (int)directionVector.x, desiredEntrance.GridY + (int)directionVector.y);
            this.desiredExit = desiredExit;
            return this.desiredExit;
        }
    }

    public GridCell PatientTargetCell
    {
        get
        {
            return this.RoomEntrance;
        }
    }

    public GridCell DoctorTargetCell
    {
        get
        {
            return this.RoomEntrance;
        }
    }
    
    /// <summary>
    /// Half sizes use integer division, so a 5 wide room has 2 cells on each side of its center.
    /// </summary>
    public void SetSize(int width, int height)
    {
        this.CellWidth = width;
        this.CellHeight = height;

        this.centerToTopCellX = this.CellWidth / 2;
        this.centerToTopCellY = this.CellHeight / 2;
    }

    /// <summary>
    /// Lists the cells under the room when it is centered on centerCell, starting at the top-left
    /// corner (x minus half width, y plus half height) and moving right in x and down in y. For a
    /// 3x3 room at (5,5) that is x 4 to 6 and y 6 down to 4. Cells outside the grid are skipped,
    /// and an empty list is returned if the top-left cell does not exist.
    /// </summary>
    public override List<GridCell> GetShapeOverlap(GridCell centerCell)
    {
        List<GridCell> cells = new List<GridCell>();

        GridCell topLeftCell = GridManager.Instance.GetGridCell(centerCell.GridX - this.centerToTopCellX, centerCell.GridY + this.centerToTopCellY);

        if (topLeftCell == null)
        {
            return cells;
        }

        for (int i = 0; i < this.CellWidth; i++)
        {
            for (int j = 0; j < this.CellHeight; j++)
            {
                int gridX = topLeftCell.GridX + i;
                int gridY = topLeftCell.GridY - j;
                GridCell cell = GridManager.Instance.GetGridCell(gridX, gridY);
                if (cell == null)
                {
                    continue;
                }
                cells.Add(cell);
            }
        }
        return cells;
    }

    /// <summary>
    /// After the base overlap check, the position stays valid only if the cell in front of the door
    /// can be an exit and both wide exit side cells are usable.
    /// </summary>
    protected override void OverlapCells()
    {
        base.OverlapCells();
        if (!this.positionValid)
        {
            return;
        }

        this.positionValid = this.IsCellValidForExit(this.DesiredExit);

        if (!this.positionValid)
        {
            return;
        }

        // if room has a wide exit, check if the extra 2 cells are valid too
        if (this.HasWideExit)
        {
            List<GridCell> extraCells = this.WideExit();
            // Fewer than two side cells, which happens at the grid edge, makes the position
            // invalid.
            if (extraCells == null || this.WideExit().Count < 2 || !this.IsCellValidForWideExit(extraCells[0]) || !this.IsCellValidForWideExit(extraCells[1]))
            {
                this.positionValid = false;
            }
        }
    }

    public override void PaintItem(ItemPlacementState state)
    {
        base.PaintItem(state);
    }

    /// <summary>
    /// Returns the two cells beside the exit cell, not the exit itself, using DesiredExit first and
    /// RoomExit second; the list is empty when neither exists.
    /// </summary>
    public List<GridCell> WideExit()
    {
        // a wide exit is made out of the exit cell and 2 extra cells
        List<GridCell> extraCells = new List<GridCell>();

        if (!this.HasWideExit)
        {
            return extraCells;
        }

        GridCell cell;
        if (this.DesiredExit != null)
        {
            cell = this.DesiredExit;
        }
        else if (this.RoomExit != null)
        {
            cell = this.RoomExit;
        }
        else
        {
            return extraCells;
        }

        // For LEFT and RIGHT rotations the side cells sit above and below in y and are sorted by
        // descending y; for the other rotations they sit left and right in x and are sorted by
        // ascending x, so index order is stable.
        if (this.CurrentItemRotation == ItemRotation.RIGHT || this.CurrentItemRotation == ItemRotation.LEFT)
        {
            GridCell topNeighbour = GridManager.Instance.GetGridCell(cell.GridX, cell.GridY - 1);
            if (topNeighbour != null)
            {
                extraCells.Add(topNeighbour);
            }
            GridCell bottomNeighbour = GridManager.Instance.GetGridCell(cell.GridX, cell.GridY + 1);
            if (bottomNeighbour != null)
            {
                extraCells.Add(bottomNeighbour);
            }
            extraCells.Sort((GridCell c1, GridCell c2) => c2.GridY.CompareTo(c1.GridY));
        }
        else
        {
            GridCell topNeighbour = GridManager.Instance.GetGridCell(cell.GridX + 1, cell.GridY);
            if (topNeighbour != null)
            {
                extraCells.Add(topNeighbour);
            }
            GridCell bottomNeighbour = GridManager.Instance.GetGridCell(cell.GridX - 1, cell.GridY);
            if (bottomNeighbour != null)
            {
                extraCells.Add(bottomNeighbour);
            }
            extraCells.Sort((GridCell c1, GridCell c2) => c1.GridX.CompareTo(c2.GridX));
        }
        return extraCells;
    }

    /// <summary>
    /// Repaints the current cells as free before rotating, then moves to the same center so the
    /// overlap and validity are worked out again for the new rotation.
    /// </summary>
    public void RotateRoomOnce()
    {
        this.PaintItem(ItemPlacementState.Free);
        this.CurrentItemRotation = EnumUtil.Next(this.CurrentItemRotation);
        this.MoveToCell(this.CenterCell, true);
    }

    public void SetRoomRotation(ItemRotation rotation)
    {
        this.CurrentItemRotation = rotation;
    }

    /// <summary>
    /// Sets exit and entrance only when the inner door cell touches exactly one outer hospital
    /// cell; with none or several, both stay unchanged.
    /// </summary>
    private void MarkDoorPassageCells(GridCell innerDoorCell)
    {
        if (innerDoorCell == null)
        {
            return;
        }
        List<GridCell> outsideCells = innerDoorCell.GetOuterHospitalCellNeighbours();

        if (outsideCells == null || outsideCells.Count > 1 || outsideCells.Count == 0)
        {
            return;
        }

        var outsideCell = outsideCells[0];
        if (outsideCells != null)
        {
            this.RoomExit = outsideCell;
            this.RoomEntrance = innerDoorCell;
        }
    }

    public override GridCell GetGridCellInDirectionForRotation(ItemRotation rotation)
    {
        Vector2 directionVector = GridItem.RotationDirectionVectors[rotation];
        // Offset from the center to the edge in the rotation direction. For a 5 wide room centered
        // at (10,10) with direction (1,0), the result is cell (12,10).
        Vector2 offsetValue = new Vector2(directionVector.x * Mathf.Floor(this.CellWidth / 2), directionVector.y * Mathf.Floor(this.CellHeight / 2));
        return GridManager.Instance.GetGridCell((int)(this.CenterCell.GridX + offsetValue.x), (int)(this.CenterCell.GridY + offsetValue.y));
    }

    /// <summary>
    /// Finds distinct rooms that share a border with this one by checking the neighbours of each of
    /// this room's edge cells.
    /// </summary>
    public List<Room> GetNeighbouringRooms()
    {
        List<Room> neighbours = new List<Room>();

        for (int i = 0; i < this.overlappingCells.Count; i++)
        {
            GridCell overlappingCell = this.overlappingCells[i];

            int diffX = Mathf.Abs(this.CenterCell.GridX - overlappingCell.GridX);
            int diffY = Mathf.Abs(this.CenterCell.GridY - overlappingCell.GridY);
            // A cell is on the edge when it is half a width away in x or half a height away in y;
            // inner cells are skipped.
            if (diffX != this.CellWidth / 2 && diffY != this.CellHeight / 2)
            {
                continue;
            }

            // accentuate this room's outer coordinates and search for neighbouring cells
            List<GridCell> neighbouringCells = overlappingCell.GetCellNeighbours();
            if (neighbouringCells == null || neighbouringCells.Count == 0)
            {
                continue;
            }

            for (int j = 0; j < neighbouringCells.Count; j++)
            {
                if (neighbouringCells[j] != null && neighbouringCells[j].IsRoomOwned)
                {
                    // Cells owned by this room are ignored, so the room never lists itself.
                    if (neighbouringCells[j].OwningRoomId == this.ItemId)
                    {
                        continue;
                    }

                    Room neighbouringRoom = RoomManager.GetRoomById(neighbouringCells[j].OwningRoomId);
                    if (neighbouringRoom != null && !neighbours.Contains(neighbouringRoom))
                    {
                        neighbours.Add(neighbouringRoom);
                    }
                }
            }
        }
        return neighbours;
    }

    /// <summary>
    /// An exit cell must be free of props, walkable, inside the hospital and currently reachable.
    /// </summary>
    private bool IsCellValidForExit(GridCell cell)
    {
        return cell != null && cell.IsPropFree && !cell.IsWalkForbidden && !cell.IsOutside && cell.IsCurrentlyReachable;
    }

    /// <summary>
    /// Wide exit side cells have looser rules than the exit: they need not be reachable or free of
    /// props, but must not belong to a room.
    /// </summary>
    private bool IsCellValidForWideExit(GridCell cell)
    {
        return cell != null && !cell.IsRoomOwned && !cell.IsWalkForbidden && !cell.IsOutside;
    }

    /// <summary>
    /// Detaches the room from the grid and managers; clearing exit and entrance through their
    /// setters also removes the exit registration and the entrance flag.
    /// </summary>
    public override void RemoveItem()
    {
        base.RemoveItem();
        this.RoomExit = null;
        this.RoomEntrance = null;

        this.ToggleProps(false);
        // Passing true destroys this room's walls and rebuilds the neighbours without it.
        this.UpdateWalls(true);
        RoomManager.RemoveRoom(this);
        RoomManager.RemoveConstructionSite(this);
    }

    /// <summary>
    /// Frees only cells that this room still owns, so cells already claimed by another room keep
    /// their owner.
    /// </summary>
    public override void ClearOverlappedCells()
    {
        if (this.overlappingCells != null)
        {
            for (int i = 0; i < this.overlappingCells.Count; i++)
            {
                if (this.overlappingCells[i].OwningRoomId == this.ItemId)
                {
                    this.overlappingCells[i].FreeFromRoomOwnership();
                    this.overlappingCells[i].IsWalkForbidden = false;
                }
            }
            this.overlappingCells.Clear();
        }
    }

    /// <summary>
    /// The entrance is saved before RemoveItem clears it, so a cancelled move can restore the door.
    /// </summary>
    public override void BeginRelocation()
    {
        base.BeginRelocation();
        this.oldRoomEntrance = this.RoomEntrance;
        this.RemoveItem();
        this.OverlapCells();
        this.PaintItem(ItemPlacementState.ValidPlacement);
        this.RoomUIController.RoomDeselected();
    }

    /// <summary>
    /// Only the four corners are tested: each must exist and lie inside the hospital.
    /// </summary>
    public override bool CanFitOntoCell(GridCell centerCell)
    {
        if (centerCell == null)
        {
            return false;
        }

        List<GridCell> corners = new List<GridCell>()
        {
            GridManager.Instance.GetGridCell(centerCell.GridX - this.centerToTopCellX, centerCell.GridY + this.centerToTopCellY),
            GridManager.Instance.GetGridCell(centerCell.GridX - this.centerToTopCellX, centerCell.GridY - this.centerToTopCellY),
            GridManager.Instance.GetGridCell(centerCell.GridX + this.centerToTopCellX, centerCell.GridY - this.centerToTopCellY),
            GridManager.Instance.GetGridCell(centerCell.GridX + this.centerToTopCellX, centerCell.GridY + this.centerToTopCellY)
        };

        for (int i = 0; i < corners.Count; i++)
        {
            if (corners[i] == null || corners[i].IsOutside)
            {
                return false;
            }
        }

        return true;
    }

    public override bool IsGridCellValid(GridCell cell)
    {
        return cell.IsRoomAvailable;
    }

    /// <summary>
    /// Rooms under construction or not yet opened cannot be moved.
    /// </summary>
    public override bool CanBeMoved()
    {
        if (this.IsUnderConstruction || !this.IsRoomOpen)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Restores the room where it was: the base cancel comes after RemoveItem, then the saved
    /// entrance rebuilds the door cells. Because oldRoomEntrance is still set during
    /// FinishRoomPlacement, the level replay there is skipped, and it is cleared only afterwards.
    /// </summary>
    public override void CancelRelocation()
    {
        this.RemoveItem();
        base.CancelRelocation();

        this.MarkDoorPassageCells(this.oldRoomEntrance);
        this.FinishRoomPlacement();
        this.oldRoomEntrance = null;
    }

    public override bool CanRevertRelocation()
    {
        return this.oldRoomEntrance != null;
    }

    /// <summary>
    /// Uses the interaction helper of the room's single prop; with no helper the room's center
    /// position is used.
    /// </summary>
    public Vector3 GetPatientInteractionPosition(int interactionIndex)
    {
        GameObject helper = this.GetPatientHelper(interactionIndex);

        if (helper == null)
        {
            return this.CenterCell.Position;
        }
        return helper.transform.position;
    }

    public Quaternion GetPatientInteractionRotation(int interactionIndex)
    {
        GameObject helper = this.GetPatientHelper(interactionIndex);

        if (helper == null)
        {
            return Quaternion.identity;
        }

        Vector3 euler = helper.transform.rotation.eulerAngles;
        // Side-facing rotations add Constants.Rotation180 to the helper's angles.
        if (this.CurrentItemRotation == ItemRotation.LEFT || this.CurrentItemRotation == ItemRotation.RIGHT)
        {
            euler += Constants.Rotation180;
        }
        return Quaternion.Euler(euler);
    }

    public Vector3 GetStaffInteractionPosition(int interactionIndex)
    {
        GameObject helper = this.GetStaffHelper(interactionIndex);

        if (helper == null)
        {
            return this.CenterCell.Position;
        }
        return helper.transform.position;
    }

    public Quaternion GetStaffInteractionRotation(int interactionIndex)
    {
        GameObject helper = this.GetStaffHelper(interactionIndex);

        if (helper == null)
        {
            return Quaternion.identity;
        }

        Quaternion targetRotation = helper.transform.rotation;

        Vector3 euler = targetRotation.eulerAngles;
        if (this.CurrentItemRotation == ItemRotation.LEFT || this.CurrentItemRotation == ItemRotation.RIGHT)
        {
            euler += Constants.Rotation180;
        }
        return Quaternion.Euler(euler);
    }

    /// <summary>
    /// Helpers are read only when the room holds exactly one prop; any other count, or a negative
    /// index, gives null.
    /// </summary>
    public GameObject GetPatientHelper(int index)
    {
        if (this.RoomProps == null || this.RoomProps.Count != 1 || this.RoomProps[0] == null)
        {
            return null;
        }
        if (index < 0)
        {
            return null;
        }

        GameObject helper = this.RoomProps[0].PropController.GetPatientHelper(index);
        return helper;
    }

    public GameObject GetStaffHelper(int index)
    {
        if (this.RoomProps == null || this.RoomProps.Count != 1 || this.RoomProps[0] == null)
        {
            return null;
        }
        if (index < 0)
        {
            return null;
        }

        GameObject helper = this.RoomProps[0].PropController.GetStaffHelper(index);
        return helper;
    }

    /// <summary>
    /// Counts slots that are neither free nor active, meaning a person has been assigned but
    /// treatment has not started.
    /// </summary>
    public int PersonsWalkingToRoom
    {
        get
        {
            if (this.TreatmentSlots == null)
            {
                return 0;
            }
            int waitingPeople = 0;
            for (int i = 0; i < this.TreatmentSlots.Count; i++)
            {
                if (this.TreatmentSlots[i] != null && !this.TreatmentSlots[i].IsActive && !this.TreatmentSlots[i].IsAvailable)
                {
                    waitingPeople++;
                }
            }
            return waitingPeople;
        }
    }

    public bool IsCurrentlyTreatingPatient
    {
        get
        {
            if (this.TreatmentSlots == null || this.TreatmentSlots.Count == 0)
            {
                return false;
            }

            for (int i = 0; i < this.TreatmentSlots.Count; i++)
            {
                if (this.TreatmentSlots[i] != null && this.TreatmentSlots[i].IsActive)
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Shortest remaining time among active slots, or 0 when no slot is active or there are no
    /// slots.
    /// </summary>
    public float SlotsMinRemainingTime
    {
        get
        {
            if (this.TreatmentSlots.Count == 0)
            {
                return 0f;
            }

            RoomTreatmentSlot closestSlot = null;
            float minTime = float.MaxValue;

            for (int i = 0; i < this.TreatmentSlots.Count; i++)
            {
                if (this.TreatmentSlots[i].IsActive && this.TreatmentSlots[i].GetRemainingTime() < minTime)
                {
                    closestSlot = this.TreatmentSlots[i];
                    minTime = closestSlot.GetRemainingTime();
                }
            }

            if (closestSlot != null)
            {
                return closestSlot.GetRemainingTime();
            }

            return 0f;
        }
    }

    /// <summary>
    /// The queue is served only while the room is open and active, its doctor is not resting, and a
    /// treatment slot can take another person.
    /// </summary>
    public override bool ShouldHandleQueue()
    {
        if (!base.ShouldHandleQueue())
        {
            return false;
        }

        if (!this.IsRoomOpen || !this.IsRoomActive)
        {
            return false;
        }

        if (this.RequiresDoctor && this.IsStaffMemberResting())
        {
            return false;
        }

        if (!this.HasSlotRoom())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The first PersonsWalkingToRoom queue entries are treated as already called, so the next
    /// person is at that index. With one person walking and three queued, the person at index 1 is
    /// called.
    /// </summary>
    public void CallInNextPerson()
    {
        if (this.PersonsWalkingToRoom >= this.PersonQueue.Count)
        {
            return;
        }

        Person person = this.PersonQueue[this.PersonsWalkingToRoom];
        if (person != null)
        {
            person.FinishedQueuingForRoom(this);

            RoomTreatmentSlot nextAvailableSlot = this.NextAvailableSlot();

            if (nextAvailableSlot == null)
            {
                Debug.LogError("Cannot begin treating " + person.GetName() + " in room " + this.GetDebugDesc() + ", because no available slot could be found!");
                return;
            }

            nextAvailableSlot.InitSlot(person);
        }
        else
        {
            this.PersonQueue.RemoveAt(this.PersonsWalkingToRoom);
        }
    }

    public RoomTreatmentSlot NextAvailableSlot()
    {
        for (int i = 0; i < this.TreatmentSlots.Count; i++)
        {
            if (this.TreatmentSlots[i] != null && this.TreatmentSlots[i].IsAvailable)
            {
                return this.TreatmentSlots[i];
            }
        }
        return null;
    }

    /// <summary>
    /// The doctor counts as resting when due for rest, already resting, or in any state other than
    /// InTreatment; rooms with no doctor in slot 0 return false.
    /// </summary>
    public bool IsStaffMemberResting()
    {
        if (this.CurrentDoctor == null)
        {
            return false;
        }

        if (this.CurrentDoctor.ShouldRest || this.CurrentDoctor.CurrentDoctorState != Doctor.DoctorState.InTreatment || this.CurrentDoctor.IsResting)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Rest time is reported only for rooms that need a doctor and whose doctor is resting with a
    /// timer.
    /// </summary>
    public float GetRemainingStaffRestTime()
    {
        if (this.RequiresDoctor && this.CurrentDoctor != null && this.CurrentDoctor.IsResting && this.CurrentDoctor.RestTimer != null)
        {
            return this.CurrentDoctor.RestTimer.TimeRemaining;
        }
        return 0f;
    }

    public void SetRelocationStartTime(DateTime startTime)
    {
        this.relocationStartTime = startTime;
    }

    public void DelaySlotsEndTime(float time)
    {
        if (this.TreatmentSlots != null)
        {
            for (int i = 0; i < this.TreatmentSlots.Count; i++)
            {
                this.TreatmentSlots[i].IncreaseSlotTime(time);
            }
        }
    }

    public void UpdateRoomSlots(float time)
    {
        for (int i = 0; i < this.TreatmentSlots.Count; i++)
        {
            this.TreatmentSlots[i].Update(time);
        }
    }

    /// <summary>
    /// Cancels treatment in every occupied slot, and if the room is no longer active also tells
    /// each queued person, walking from the end so removals do not shift the remaining entries.
    /// </summary>
    public void CancelPeopleRoomInteraction()
    {
        for (int i = 0; i < this.TreatmentSlots.Count; i++)
        {
            if(TreatmentSlots[i].CurrentPerson != null)
                TreatmentSlots[i].CancelTreatment();
        }
        if (!this.IsRoomActive)
        {
            for (int i = this.PersonQueue.Count - 1; i >= 0 ; i--)
            {
                if (this.PersonQueue[i] != null)
                {
                    this.PersonQueue[i].CurrentRoomStoppedWorking();
                }
            }
        }
    }

    /// <summary>
    /// Sends staff and patients to their own handlers; the tutorial is notified whatever the person
    /// type.
    /// </summary>
    public void TreatPersonAtRoom(Person person, float timeSkipped = 0f)
    {
        if (person == null)
        {
            return;
        }

        if (person is Staff)
        {
            this.TreatStaffAtRoom(person as Staff);
        }
        else if (person is Patient)
        {
            this.TreatPatientAtRoom(person as Patient, timeSkipped);
        }

        TutorialActionManager.TreatmentFinished(this, person, timeSkipped);
    }

    private void TreatStaffAtRoom(Staff staff)
    {
        if (staff == null)
        {
            return;
        }
        // Staff are treated only in the staff room; elsewhere nothing changes.
        if (this.RoomType != RoomType.StaffRoom)
        {
            return;
        }

        staff.RestComplete(true);
        // Gives back 7% of the missing happiness, measured after RestComplete. With a maximum of
        // 100 and happiness 60, staff gain 2.8 and end at 62.8.
        float consumedHappiness = staff.MaxHappiness - staff.Happiness;
        float bonusHappiness = consumedHappiness * 0.07f;
        staff.Happiness += bonusHappiness;
    }

    /// <summary>
    /// Applies one finished treatment: patient health and happiness bonuses, an extra bonus for
    /// skipped time, income added to storage, lower room condition and floating text effects.
    /// </summary>
    private void TreatPatientAtRoom(Patient patient, float timeSkipped = 0f)
    {
        if (patient == null)
        {
            return;
        }

        // Earlier values are kept so the popups can show how much actually changed.
        float oldHealth = patient.Health;
        float oldHappiness = patient.Happiness;

        if (this.CurrentDoctor != null)
        {
            this.CurrentDoctor.TreatedPatientAtRoom();
        }

        float treatmentHealth = this.GetTotalTreatmentHealthBonus();
        patient.Health += treatmentHealth;

        float treatmentHappiness = this.GetTotalTreatmentHappinessBonus();
        patient.Happiness += treatmentHappiness;

        if (timeSkipped > 0f)
        {
            this.GrantInstantTreatmentBonusToPatient(patient, timeSkipped);
        }

        patient.TreatedAtRoom(this.RoomType);
        
        this.StoredMoney += this.GetTotalIncomePerTreatment();      
        // Goes through the RoomCondition setter, so a treatment can drop the room to 0 and break
        // it down.
        this.ReduceConditionAfterTreatment();

        int patientHealthDiff = (int)(patient.Health - oldHealth);
        int patientHappinessDiff = (int)(patient.Happiness - oldHappiness);
        // When the stored value did not rise, for example because it was already at its cap, the
        // popup shows the computed bonus instead; casts to int drop fractions.
        if (patientHealthDiff <= 0)
        {
            patientHealthDiff = (int)this.GetTotalTreatmentHealthBonus();
        }
        if (patientHappinessDiff <= 0)
        {
            patientHappinessDiff = (int)this.GetTotalTreatmentHappinessBonus();
        }

        VFXManager.Instance.CreateWorldTextParticles(patient.Position + new Vector3(-0.3f, 0.5f, 0.3f), WorldVFXType.WorldHealthUp, patientHealthDiff, 0, 1.25f);
        VFXManager.Instance.CreateWorldTextParticlesAtObject(patient, WorldVFXType.WorldHappinessUp, patientHappinessDiff, 1f);
    }

    /// <summary>
    /// Both stats rise by one more than the instant treatment cost for the skipped time; a cost of
    /// 3 adds 4 health and 4 happiness.
    /// </summary>
    private void GrantInstantTreatmentBonusToPatient(Patient patient, float timeSkipped)
    {
        if (patient == null)
        {
            return;
        }

        int instantBonus = PersonManager.GetInstantTreatmentCost(timeSkipped);
        float bonusHappiness = 1 + instantBonus;
        float bonusHealth = 1 + instantBonus;
        patient.Happiness += bonusHappiness;
        patient.Health += bonusHealth;
    }

    private void ReduceConditionAfterTreatment()
    {
        this.RoomCondition -= HossimSettings.ConditionCostPerPatient;
    }

    /// <summary>
    /// Anyone who is not a patient may queue only at the staff room and only while a slot is free;
    /// patients must really be Patient instances.
    /// </summary>
    public override bool CanEnqueuePerson(Person person)
    {
        if (!this.IsRoomOpen)
        {
            return false;
        }

        if (person == null)
        {
            return false;
        }

        if (!this.IsRoomActive)
        {
            return false;
        }

        if (person.PersonType != PersonType.Patient)
        {
            if (this.RoomType != RoomType.StaffRoom)
            {
                return false;
            }
            if (!this.HasSlotRoom())
            {
                return false;
            }
        }
        else
        {
            Patient patient = person as Patient;
            if (patient == null)
            {
                return false;
            }
        }

        return base.CanEnqueuePerson(person);
    }

    /// <summary>
    /// During the guided tutorial, VIP patients go to the head of the queue.
    /// </summary>
    public override void EnqueuePerson(Person person, int position = -1)
    {
        if (!this.CanEnqueuePerson(person))
        {
            return;
        }

		if( TutorialManager.Instance.IsGuidedTutorialActive )
		{
			Patient patient = person as Patient;
			if( patient != null && patient.PatientClass == PatientClass.Vip )
			{
				Debug.Log( "enqueuing VIP patient at head of queue during tutorial!" );
				position = 0;
			}
		}

        base.EnqueuePerson(person, position);
        // The staff room calls in the next person at once instead of waiting for the next update.
        if (this.RoomType == RoomType.StaffRoom)
        {
            this.CallInNextPerson();
        }
    }

    /// <summary>
    /// Capacity counts both active slots and people still walking in. With AllowedPeople 2, one
    /// active slot and one person walking, no room is left.
    /// </summary>
    public bool HasSlotRoom()
    {
        if (this.TreatmentSlots == null || this.TreatmentSlots.Count == 0)
        {
            return false;
        }

        int treatmentSlotsUsed = 0;
        for (int i = 0; i < this.TreatmentSlots.Count; i++)
        {
            if (this.TreatmentSlots[i] != null && this.TreatmentSlots[i].IsActive)
            {
                treatmentSlotsUsed++;
            }
        }

        if ((treatmentSlotsUsed + this.PersonsWalkingToRoom) >= this.AllowedPeople)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Every room type except the cafe and the toilet allows instant treatment.
    /// </summary>
    public bool CanTreatmentBeInstant()
    {
        return this.RoomType != RoomType.Cafe && this.RoomType != RoomType.Toilet;
    }

    /// <summary>
    /// True for rooms that need a doctor and for the handyman closet; Init creates a staff slot
    /// only when this is true.
    /// </summary>
    public bool RequiresStaff
    {
        get
        {
            return this.RequiresDoctor || this.RoomType == RoomType.HandymanCloset;
        }
    }

    /// <summary>
    /// Slot 0 holds the room's doctor; if its staff member is not a Doctor, such as a handyman,
    /// this is null.
    /// </summary>
    public Doctor CurrentDoctor
    {
        get
        {
            if (this.StaffSlots.Count > 0)
            {
                return this.StaffSlots[0].Staff as Doctor;
            }
            return null;
        }
    }

    /// <summary>
    /// Tries the requested slot first, if it belongs to this room and accepts the staff member,
    /// then falls back to the first slot that accepts them.
    /// </summary>
    public virtual bool StaffAssigned(Staff staff, RoomStaffSlot slot = null)
    {
        if (slot != null && this.StaffSlots.Contains(slot) && slot.CanAssignStaff(staff))
        {
            slot.AssignStaff(staff);
            return true;
        }

        for (int i = 0; i < this.StaffSlots.Count; i++)
        {
            if (this.StaffSlots[i] != null && this.StaffSlots[i].CanAssignStaff(staff))
            {
                this.StaffSlots[i].AssignStaff(staff);
                return true;
            }
        }

        return false;
    }

    public virtual void StaffRemoved(Staff staff)
    {
        for (int i = 0; i < this.StaffSlots.Count; i++)
        {
            if (this.StaffSlots[i] != null && this.StaffSlots[i].Staff == staff)
            {
                this.StaffSlots[i].RemoveStaff(staff);
            }
        }
    }

    public Staff GetStaffAt(int index)
    {
        RoomStaffSlot slot = this.GetStaffSlotAt(index);
        if (slot == null)
        {
            return null;
        }
        return slot.Staff;
    }

    /// <summary>
    /// Out-of-range indexes give null instead of throwing.
    /// </summary>
    public RoomStaffSlot GetStaffSlotAt(int index)
    {
        if (index >= 0 && index < this.StaffSlots.Count)
        {
            return this.StaffSlots[index];
        }
        return null;
    }

    /// <summary>
    /// Equipment income is added before the beauty multiplier, so it is scaled too, and the result
    /// is truncated. Base 50 plus equipment 10 with a 0.1 beauty bonus gives 66.
    /// </summary>
    public int GetTotalIncomePerTreatment()
    {
        float income = this.BaseTreatmentIncome;

        income += this.GetEquipmentIncomeBonus();

        BeautyQualityLevel beautyLevel = AestheticsNeedManager.Instance.GetCurrentBeautyQualityLevel();
        if (beautyLevel != null)
        {
            income += income * beautyLevel.TreatmentIncomeBonus;
        }

        return (int)income;
    }

    public float GetTotalTreatmentTime()
    {
        float totalTime = this.BaseTreatmentTime;

        // Equipment lowers the base time by whole units, and nothing stops the result going below
        // zero.
        totalTime -= this.GetTreatmentTimeBonus();

        return totalTime;
    }

    /// <summary>
    /// Equipment bonuses are added after the base bonus, so global and beauty multipliers do not
    /// scale them.
    /// </summary>
    public float GetTotalTreatmentHealthBonus()
    {
        float totalHealth = 0f;

        // base bonus from doctor and global effects
        totalHealth += this.GetBaseTreatmentHealthBonus();

        // bonus from permanent room equipment
        totalHealth += this.GetEquipmentHealthBonus();

        return totalHealth;
    }

    public float GetBaseTreatmentHealthBonus()
    {
        float totalHealth = 0f;

        // bonus from doctor
        if (this.CurrentDoctor != null)
        {
            // The doctor's skill check is the only base source; without a doctor the total stays
            // 0, since the boosts below only multiply it.
            int doctorSkillCheck = this.CurrentDoctor.SkillCheck();
            totalHealth += doctorSkillCheck;
        }

        // bonus from global effects
        totalHealth += totalHealth * HospitalGlobalEffects.Instance.PatientHealthBoost;

        // bonus from global beauty level
        BeautyQualityLevel beautyLevel = AestheticsNeedManager.Instance.GetCurrentBeautyQualityLevel();
        if (beautyLevel != null)
        {
            totalHealth += totalHealth * beautyLevel.TreatmentHealthBonus;
        }

        return totalHealth;
    }

    public float GetTotalTreatmentHappinessBonus()
    {
        float totalHappiness = 0f;

        // base bonus from doctor and global effects
        totalHappiness += this.GetBaseTreatmentHappinessBonus();

        // bonus from permanent room equipment
        totalHappiness += this.GetEquipmentHappinessBonus();

        return totalHappiness;
    }

    public float GetBaseTreatmentHappinessBonus()
    {
        float totalHappiness = 0f;

        // bonus from doctor
        if (this.CurrentDoctor != null)
        {
            // Happiness uses the doctor's charisma check and then the same stacked multipliers as
            // health.
            int doctorSkillCheck = this.CurrentDoctor.CharismaCheck();
            totalHappiness += doctorSkillCheck;
        }

        // bonus from global effects
        totalHappiness += totalHappiness * HospitalGlobalEffects.Instance.PatientHappinessBoost;

        // bonus from global beauty level
        BeautyQualityLevel beautyLevel = AestheticsNeedManager.Instance.GetCurrentBeautyQualityLevel();
        if (beautyLevel != null)
        {
            totalHappiness += totalHappiness * beautyLevel.TreatmentHappinessBonus;
        }

        return totalHappiness;
    }

    /// <summary>
    /// Only slots whose equipment can be used count; the per-item values come from
    /// WarehouseItemDefinition.
    /// </summary>
    public int GetEquipmentHealthBonus()
    {
        int totalHealth = 0;

        for (int i = 0; i < this.PermanentEquipment.Count; i++)
        {
            if (this.PermanentEquipment[i].CanBeUsed())
            {
                totalHealth += WarehouseItemDefinition.GetItemRoomHealthBonus(this.PermanentEquipment[i].GetCurrentEquipment());
            }
        }

        return totalHealth;
    }

    public int GetEquipmentHappinessBonus()
    {
        int totalHappiness = 0;

        for (int i = 0; i < this.PermanentEquipment.Count; i++)
        {
            if (this.PermanentEquipment[i].CanBeUsed())
            {
                totalHappiness += WarehouseItemDefinition.GetItemRoomHappinessBonus(this.PermanentEquipment[i].GetCurrentEquipment());
            }
        }

        return totalHappiness;
    }

    public int GetEquipmentIncomeBonus()
    {
        int totalIncome = 0;

        for (int i = 0; i < this.PermanentEquipment.Count; i++)
        {
            if (this.PermanentEquipment[i].CanBeUsed())
            {
                totalIncome += WarehouseItemDefinition.GetItemRoomIncomeBonus(this.PermanentEquipment[i].GetCurrentEquipment());
            }
        }

        return totalIncome;
    }

    public int GetTreatmentTimeBonus()
    {
        int totalTimeReduction = 0;

        for (int i = 0; i < this.PermanentEquipment.Count; i++)
        {
            if (this.PermanentEquipment[i].CanBeUsed())
            {
                totalTimeReduction += WarehouseItemDefinition.GetItemRoomTimeBonus(this.PermanentEquipment[i].GetCurrentEquipment());
            }
        }

        return totalTimeReduction;
    }

    /// <summary>
    /// Starts a timer whose length depends on the current level; UpdateStep finishes the upgrade
    /// once the timer has run out.
    /// </summary>
    public void StartUpgrade(RoomDefinition.RoomLevelDefinition upgrade)
    {
        float upgradeTime = RoomManager.GetRoomUpgradeTime(Level);
        DateTime finishTime = TimeManager.GetFutureDateTime(upgradeTime);
        this.UpgradeTimer = new TimeObject(TimeManager.Now, finishTime);
        this.IsBeingUpgraded = true;
    }

    /// <summary>
    /// Clears the upgrade state first, then applies the next level definition, updates prop visuals
    /// and controller, and refreshes which illnesses the hospital can cure.
    /// </summary>
    public void FinishUpgrade()
    {
        this.IsBeingUpgraded = false;
        this.UpgradeTimer = null;
        this.UpgradeItemOneLevel();
        this.RoomUpgraded();
        IllnessManager.UpdateHospitalCurableIllnesses();
    }

    public bool ShouldFinishUpgrade()
    {
        return this.IsBeingUpgraded && this.UpgradeTimer != null && this.UpgradeTimer.HasFinished;
    }

    public override bool CanBeUpgraded()
    {
        if (!this.IsUpgradePossible())
        {
            return false;
        }

        return this.CanAffordUpgrade();
    }

    /// <summary>
    /// An upgrade needs an open room that is not under construction or already upgrading, base
    /// approval, a next level definition and a high enough player level.
    /// </summary>
    public bool IsUpgradePossible()
    {
        if (this.IsUnderConstruction || !this.IsRoomOpen)
        {
            return false;
        }

        if (this.IsBeingUpgraded)
        {
            return false;
        }

        if (!base.CanBeUpgraded())
        {
            return false;
        }

        RoomDefinition.RoomLevelDefinition nextUpgrade = this.GetNextUpgradeLevel();
        if (nextUpgrade == null)
        {
            return false;
        }

        if (PlayerProfile.CurrentPlayer.Level < nextUpgrade.GetRequiredLevel(this.RoomType))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Needs enough blueprints in the warehouse and enough regular currency for the next level.
    /// </summary>
    public bool CanAffordUpgrade()
    {
        // blueprint cost
        int blueprintCost = this.GetUpgradeBlueprintCost();
        if (Warehouse.PlayerWarehouse.GetItemStocks(WarehouseItemType.Misc_Blueprint) < blueprintCost)
        {
            return false;
        }

        // money cost
        int goldCost = this.GetUpgradeCost();
        return PlayerProfile.CurrentPlayer.CanPay(goldCost, Currency.Regular);
    }

    /// <summary>
    /// With payCosts false both the affordability check and the payment are skipped and the timer
    /// starts at once.
    /// </summary>
    public override bool Upgrade(bool payCosts = true)
    {
        if (!this.IsUpgradePossible())
        {
            return false;
        }

        if (payCosts && !this.CanAffordUpgrade())
        {
            return false;
        }

        RoomDefinition.RoomLevelDefinition upgrade = this.GetNextUpgradeLevel();

        if (payCosts)
        {
            // money cost
            int goldCost = this.GetUpgradeCost();
            // Money is taken first; if that payment fails, no blueprints are removed.
            if (!PlayerProfile.CurrentPlayer.Pay(goldCost, Currency.Regular))
            {
                return false;
            }

            // blueprint cost
            int blueprintCost = this.GetUpgradeBlueprintCost();
            Warehouse.PlayerWarehouse.RemoveItem(WarehouseItemType.Misc_Blueprint, blueprintCost);

            var argsWarehouse = EventDefinitions.GetWarehouseItemParams(new Dictionary<WarehouseItemType, int> { { WarehouseItemType.Misc_Blueprint, blueprintCost } });
            var moneyParams =  argsWarehouse.Concat(EventDefinitions.GetMoneyParams(goldCost));
            var purchaseParams = EventDefinitions.CreatePurchaseParams("Construction", "RoomUpgrade", string.Empty, moneyParams.ToArray());

            AnalyticsManager.SendAlleTroBalanceChangeEvent(purchaseParams);
        }

        this.StartUpgrade(upgrade);
        return true;
    }

    /// <summary>
    /// Applies the next level's definition before the base class raises the level, so
    /// GetNextUpgradeLevel still sees the current level.
    /// </summary>
    public override void UpgradeItemOneLevel()
    {
        RoomDefinition.RoomLevelDefinition nextUpgrade = this.GetNextUpgradeLevel();
        if (nextUpgrade == null)
        {
            Debug.LogWarning("Couldn't find next level for room " + this.RoomType + " at level " + this.Level);
            return;
        }

        ApplyLevelUpgrade(nextUpgrade);
        base.UpgradeItemOneLevel();
    }

    public virtual void ApplyLevelUpgrade(RoomDefinition.RoomLevelDefinition levelHolder)
    {
        if (levelHolder == null)
        {
            return;
        }

        // apply the new level features
        if (levelHolder.IncomeBonus > 0)
        {
            this.BaseTreatmentIncome += levelHolder.IncomeBonus;
        }
        if (levelHolder.StorageIncrease > 0)
        {
            this.MaxStoredMoney += levelHolder.StorageIncrease;
        }
        if (levelHolder.TimeReduction != 0)
        {
            this.BaseTreatmentTime += levelHolder.TimeReduction;
        }
        // Capacity is set, not added, and slots are only ever added to reach it, so a lower value
        // leaves extra slots in the list.
        this.AllowedPeople = levelHolder.AllowedPatients;
        for (int i = this.TreatmentSlots.Count; i < this.AllowedPeople; i++)
        {
            this.TreatmentSlots.Add(new RoomTreatmentSlot(this));
        }
    }

    public override bool IsMaxLevel()
    {
        int maxLevel = RoomDefinition.GetRoomMaxLevel(this.RoomType);
        return this.Level == maxLevel;
    }

    /// <summary>
    /// The base class cost is used when no next level is defined.
    /// </summary>
    public override int GetUpgradeCost()
    {
        RoomDefinition.RoomLevelDefinition nextLevel = this.GetNextUpgradeLevel();

        if (nextLevel == null)
        {
            return base.GetUpgradeCost();
        }

        return nextLevel.UpgradeCost;
    }

    public RoomDefinition.RoomLevelDefinition GetNextUpgradeLevel()
    {
        return RoomDefinition.GetNextRoomLevel(this.RoomType, this.Level);
    }

    public int GetUpgradeBlueprintCost()
    {
        RoomDefinition.RoomLevelDefinition nextLevel = this.GetNextUpgradeLevel();

        if (nextLevel == null)
        {
            return 0;
        }

        return nextLevel.BlueprintCost;
    }

    public void RoomUpgraded()
    {
        for (int i = 0; i < this.RoomProps.Count; i++)
        {
            if (this.RoomProps[i] != null)
            {
                this.RoomProps[i].SetLevel(this.Level);
            }
        }

        this.RoomController.RoomUpgraded();
    }

    /// <summary>
    /// Experience is the upgrade cost times a setting, truncated. A cost of 1000 with a factor of
    /// 0.1 gives 100.
    /// </summary>
    public int GetUpgradeExpReward(RoomDefinition.RoomLevelDefinition upgrade)
    {
        if (upgrade == null)
        {
            return 0;
        }

        int cost = upgrade.UpgradeCost;
        int exp = (int)(cost * HossimSettings.RoomUpgradeExpReward);
        return exp;
    }

    public int GetRankUpExpReward()
    {
        return HossimSettings.RoomRankUpExpReward;
    }

    /// <summary>
    /// ConstructionTimer must be set; the remaining time is truncated to whole seconds before the
    /// cost is looked up.
    /// </summary>
    public int InstantConstructionCost
    {
        get
        {
            return RoomManager.GetRoomInstantConstructionCost((int)this.ConstructionTimer.TimeRemaining);
        }
    }

    /// <summary>
    /// The room is registered as a construction site and stays closed until OpenConstructedRoom or
    /// FinishRoomPlacement opens it.
    /// </summary>
    public void InitConstruction()
    {
        DateTime finishTime = TimeManager.GetFutureDateTime(RoomManager.GetRoomConstructionTime(this.RoomType));
        this.ConstructionTimer = new TimeObject(TimeManager.Now, finishTime);
        this.IsUnderConstruction = true;

        RoomManager.AddConstructionSite(this);
        this.IsRoomOpen = false;
        
        this.PlaceConstructionSiteProp();
    }

    public void UpdateConstruction()
    {
        if (this.ShouldFinishConstruction())
        {
            this.FinishConstruction();
        }
    }

    private bool ShouldFinishConstruction()
    {
        if (this.ConstructionTimer == null)
        {
            return false;
        }
        return this.ConstructionTimer.HasFinished;
    }

    /// <summary>
    /// Returns false without charging when the room is already open or the premium payment fails.
    /// </summary>
    public bool FinishInstantConstruction()
    {
        if (this.IsRoomOpen)
        {
            return false;
        }

        int diamondCost = this.InstantConstructionCost;
        bool paidSuccessfully = PlayerProfile.CurrentPlayer.Pay(diamondCost, Currency.Premium);

        if (paidSuccessfully)
        {
            this.FinishConstruction();
            this.ConstructedRoomSelected();
            UIController.Instance.UpdateUIState();
            UIController.Instance.PlayerReceivedPremiumMoney(-1 * diamondCost);

            AnalyticsManager.SendOnlineAnalytics("D_InstantRoomConstruction", AnalyticsManager.DiamondCostDictionary(diamondCost));

            var purchaseParams = EventDefinitions.CreatePurchaseParams("Construction", "RoomConstructionInstant", this.RoomType.ToString(), EventDefinitions.GetDiamondParams(diamondCost));
            AnalyticsManager.SendAlleTroBalanceChangeEvent(purchaseParams);

            return true;
        }
        return false;
    }

    /// <summary>
    /// The timer is replaced by a zero-length finished one rather than cleared, so CanBeOpened
    /// reads it as done.
    /// </summary>
    public void FinishConstruction()
    {
        this.IsUnderConstruction = false;
        this.ConstructionTimer = new TimeObject(TimeManager.Now, TimeManager.Now);
    }

    /// <summary>
    /// Opens the room only if its real props are not yet placed, so selecting an opened room again
    /// does not rebuild it.
    /// </summary>
    private void ConstructedRoomSelected()
    {
        if (!this.ArePropsPlaced)
        {
            this.OpenConstructedRoom(false);
        }
        TutorialActionManager.RoomConstructed(this);
    }

    /// <summary>
    /// Moves the room from the construction site list to the placed rooms and rechecks room
    /// achievements.
    /// </summary>
    public void OpenRoom()
    {
        this.IsRoomOpen = true;
        RoomManager.AddRoom(this);
        RoomManager.RemoveConstructionSite(this);

        AchievementsManager.Instance.CheckRoomAchievements();
    }

    public void OpenConstructedRoom(bool isStored)
    {
        // Removing the construction props also resets ArePropsPlaced, so FinishRoomPlacement will
        // auto-place the room's own props.
        if (this.RoomProps.Count > 0)
        {
            this.RemoveProps();
        }
        this.ConstructionTimer = null;

        this.FinishRoomPlacement();
        IllnessManager.UpdateHospitalCurableIllnesses();

        PathManager.Instance.UpdateRoomReachableNeighbourhood(this);

        // Rooms opened from storage skip the experience reward and its effects.
        if (!isStored)
        {
            int barnUseExpReward = this.GetPlacementExpReward();
            PlayerProfile.CurrentPlayer.ReceiveExp(barnUseExpReward);
            VFXManager.Instance.CreateClaimParticles(this.Position, ClaimVFXType.Star, barnUseExpReward);
            VFXManager.Instance.CreateWorldTextParticles(this.Position, WorldVFXType.WorldExpStringUp, barnUseExpReward, 0);
            VFXManager.Instance.CreateWorldParticles(this.Position + new Vector3(0f, -4f, 0f), WorldVFXType.FireworksLarge);
        }        
    }

    /// <summary>
    /// A closed room can be opened when it has no construction timer or the timer has finished.
    /// </summary>
    public bool CanBeOpened()
    {
        if (this.IsRoomOpen)
        {
            return false;
        }
        if (this.ConstructionTimer == null)
        {
            return true;
        }
        return this.ConstructionTimer.HasFinished;
    }

    public int GetPlacementExpReward()
    {
        int constructionCost = RoomDefinition.GetRoomPrice(this.RoomType);
        int barnUseExpReward = (int)(constructionCost * HossimSettings.RoomExpReward);
        return barnUseExpReward;
    }

    /// <summary>
    /// Pairs equipment items with slots by index and stops at whichever list is shorter.
    /// </summary>
    public void AddEquipment(List<WarehouseItemType> equipmentItems)
    {
        if (this.PermanentEquipment != null)
        {
            for (int i = 0; i < this.PermanentEquipment.Count; i++)
            {
                if (i >= equipmentItems.Count)
                {
                    return;
                }
                this.PermanentEquipment[i].EquipItem(equipmentItems[i]);
            }
        }
    }

    public bool IsFullyEquipped()
    {
        for (int i = 0; i < this.PermanentEquipment.Count; i++)
        {
            if (!this.PermanentEquipment[i].HasEquipment())
            {
                return false;
            }
        }

        return true;
    }

    public List<WarehouseItemType> GetPermanentEquipmentItems()
    {
        List<WarehouseItemType> itemArray = new List<WarehouseItemType>();

        for (int i = 0; i < this.PermanentEquipment.Count; i++)
        {
            itemArray.Add(this.PermanentEquipment[i].GetCurrentEquipment());
        }

        return itemArray;
    }

    public override string GetName()
    {
        return this.roomName;
    }

    public override string GetLongDescription()
    {
        return this.description;
    }

    /// <summary>
    /// A broken room reports the breakdown and whether a handyman is on the way; otherwise it shows
    /// capacity and who is being treated, with one active slot naming the person and several giving
    /// a count.
    /// </summary>
    public override string GetShortDescription()
    {
        string text = string.Empty;
        if (this.IsBrokenDown)
        {
            text = LocalizationManager.GetText("ROOM_DESC_BROKEN_TEXT");
            text += "\n";
            if (!this.HandymanSummoned)
            {
                text += LocalizationManager.GetText("ROOM_DESC_NOHANDY_TEXT");
            }
            else
            {
                text += LocalizationManager.GetText("ROOM_DESC_HANDYSUMMONED_TEXT");
            }
        }
        else
        {
            if (this.AllowedPeople > 0)
            {
                if (this.AllowedPeople > 1)
                {
                    text = string.Format(LocalizationManager.GetText("ROOM_DESC_CANSERVICE_PLURAL_TEXT"), this.AllowedPeople);
                }
                else
                {
                    text = string.Format(LocalizationManager.GetText("ROOM_DESC_CANSERVICE_SINGULAR_TEXT"));
                }
                text += "\n";
            }

            if (this.TreatmentSlots != null && this.TreatmentSlots.Count > 0)
            {
                List<RoomTreatmentSlot> activeSlots = this.TreatmentSlots.FindAll(delegate(RoomTreatmentSlot slot)
                {
                    return slot != null && slot.IsActive;
                });
                if (activeSlots != null && activeSlots.Count > 0)
                {
                    if (activeSlots.Count == 1)
                    {
                        text = text + string.Format(LocalizationManager.GetText("ROOM_DESC_TREATING_NAME_TEXT"), activeSlots[0].CurrentPerson.GetName());
                    }
                    else
                    {
                        text = text + string.Format(LocalizationManager.GetText("ROOM_DESC_TREATING_XPEOPLE_TEXT"), activeSlots.Count);
                    }
                }
            }
        }

        return text;
    }

    public override string GetDebugDesc()
    {
        return this.RoomType + " #" + this.ItemId;
    }

    public string GetDetails()
    {
        // Levels are stored from 0, so level 0 is shown as 1.
        return string.Format(LocalizationManager.GetText("LEVEL_TEXT"), this.Level + 1);
    }

    /// <summary>
    /// The order matters: opening a finished construction comes first, then collecting money (which
    /// returns false so details are not shown), and only then showing details.
    /// </summary>
    public override bool DetailsSelected()
    {
        // before showing details, check if room is under construction, in that case start room construction
        if (!this.IsRoomOpen && this.CanBeOpened())
        {
            this.ConstructedRoomSelected();
            return true;
        }

        // if there is money to collect, collect it (don't show details)
        if (this.ShouldDisplayMoneyNotification())
        {
            this.CollectMoney();
            return false;
        }

        // display details
        bool success = base.DetailsSelected();

        // play construction sound if we're under construction
        if (success && IsUnderConstruction)
        {
            AudioManager.Instance.PlaySoundFX(AudioManager.SoundFXType.BuildingConstruction);
        }

        if (success)
        {
            this.RoomUIController.RoomSelected();
            TutorialActionManager.RoomDetailsSelected(this);
        }

        return success;
    }

    public override void DetailsDeselected()
    {
        base.DetailsDeselected();

        this.RoomUIController.RoomDeselected();
    }

    /// <summary>
    /// Two rooms are equal when they share an item id and the same center cell.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj == null || !(obj is Room))
        {
            return false;
        }
        Room otherRoom = obj as Room;
        if (otherRoom.ItemId == this.ItemId && otherRoom.CenterCell == this.CenterCell)
        {
            return true;
        }
        return false;
    }

    public override int GetHashCode()
    {
        // Based on the id alone, which stays consistent with Equals because equal rooms share an
        // id.
        return (int)this.ItemId;
    }

    /// <summary>
    /// Medical rooms and patient-need rooms accept queuers while the queue length is at most their
    /// limit, so a queue exactly at the limit still has room; all other room types never do.
    /// </summary>
    public override bool HasQueueRoom()
    {
        if (RoomDefinition.IsRoomDiagnosisRoom(this.RoomType) || RoomDefinition.IsRoomTreatmentRoom(this.RoomType) || RoomDefinition.IsRoomReception(this.RoomType))
        {
            return this.PersonQueue.Count <= HossimSettings.MaxQueuePositionForMedicalRooms;
        }
        if (RoomDefinition.IsRoomPatientNeedsRelated(this.RoomType))
        {
            return this.PersonQueue.Count <= HossimSettings.MaxQueuePositionForNeeds;
        }
        return false;
    }
}
