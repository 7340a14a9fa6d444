/*
 * An abstract base for every simulated person. Each frame, UpdateStep dispatches on the current
 * state. Setting a destination asks PathManager for a path, stores it as a queue of cells, and
 * switches to Walking. WalkingStep consumes that queue by moving toward the head cell, or during
 * time simulation skips whole cells at once. Arriving hands off to the prop interaction flow or to
 * the subclass's room handling. Subclasses define the person type, maximum happiness,
 * descriptions, entering the hospital, and reactions when their room or prop moves or is removed.
 * Ids come lazily from a shared static counter, and equality compares ids.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class Person : IInfoObject
{
    protected PersonState currentPersonState = PersonState.Idle;

    public PersonGender Gender;
    public string Name;
    public int[] Info;
    
    public abstract PersonType PersonType { get; }

    /// <summary>
    /// Shared by every Person: the next person without an id takes its value, and it then advances
    /// by one.
    /// </summary>
    public static long IdGenerator = 1;

    private long personId = -1;

    /// <summary>
    /// -1 means no id yet. The first read assigns one, so with IdGenerator at 5 that person gets 5
    /// and the counter moves to 6. The setter lets a stored id be applied without moving the
    /// counter.
    /// </summary>
    public long PersonId
    {
        get
        {
            if (personId == -1)
            {
                AssignId();
            }

            return personId;
        }
        set
        {
            personId = value;
        }
    }

    private void AssignId()
    {
        personId = IdGenerator++;
    }

    public PersonState CurrentPersonState
    {
        get { return currentPersonState; }
        set
        {
            SetPersonState(value);
        }
    }

    private float happiness;
    public float Happiness
    {
        get
        {
            return happiness;
        }
        set
        {
            // The minimum comes from HossimSettings and the maximum from the subclass.
            happiness = Mathf.Clamp(value, HossimSettings.MinPersonHappiness, MaxHappiness);
        }
    }

    public abstract float MaxHappiness { get; }

    private Prop currentTargetProp;
    public Prop CurrentTargetProp { get { return currentTargetProp; } set { currentTargetProp = value; } }

    private Room currentTargetRoom;
    public Room CurrentTargetRoom { get { return currentTargetRoom; } set { currentTargetRoom = value; } }

    public RoomTreatmentSlot CurrentRoomSlot;

    public float UpdateDeltaTime;

    private IPersonModelController modelController;
    /// <summary>
    /// Init is called on the assigned controller, so the value must be non-null.
    /// </summary>
    public IPersonModelController ModelController
    {
        get { return modelController; }
        set
        {
            modelController = value;
            modelController.Init(this);
        }
    }

    private WorldUI.IPersonUIController uiController;

    public WorldUI.IPersonUIController PersonUIController
    {
        get { return uiController; }
        set { uiController = value;

            uiController.Init(this);
        }
    }

    /// <summary>
    /// Only stores the state, with no side effects; the step functions react on the next
    /// UpdateStep.
    /// </summary>
    public void SetPersonState(PersonState newState)
    {
        currentPersonState = newState;
    }

    private Vector3 position;
    public Vector3 Position {
        get { return position; }
        set
        {
            position = value;
            if (ModelController != null)
            {
                ModelController.SetRootPosition(position);
            }
        }
    }

    private float movementSpeed;
    public float MovementSpeed
    {
        get { return movementSpeed; }
        set { movementSpeed = value; }
    }

    protected Queue<GridCell> currentPath;
    protected GridCell currentCell;

    protected GridCell currentDestination;

    public Queue<GridCell> CurrentPath
    {
        get { return currentPath; }
        set { currentPath = value; }
    }

    /// <summary>
    /// Assigning a cell snaps Position onto it, while null leaves Position alone. Several methods
    /// below write the currentCell field directly to skip that snap.
    /// </summary>
    public GridCell CurrentCell
    {
        get { return currentCell; }
        set
        {
            currentCell = value;

            if (currentCell != null)
            {
                Position = currentCell.Position;
            }
        }
    }

    public GridCell CurrentDestination
    {
        get { return currentDestination; }
        set
        {
            SetDestination(value);
        }
    }

    /// <summary>
    /// With calculatePath false, only the target is recorded. A null target clears the path and
    /// idles. A target with no path (null from PathTo) also idles, while any path, even an empty
    /// one, switches to Walking.
    /// </summary>
    public void SetDestination(GridCell cell, bool calculatePath = true)
    {
        currentDestination = cell;

        if (!calculatePath)
        {
            return;
        }

        if (currentDestination != null)
        {
            CurrentPath = PathTo(currentDestination);

            if (CurrentPath != null)
            {
                if (!IsStandingUp && CurrentPath.Count > 0)
                {
                    ModelController.RotateModelTowards(currentPath.Peek().Position);
                }
                CurrentPersonState = PersonState.Walking;
            }
            else
            {
                CurrentPersonState = PersonState.Idle;
            }
        }
        else
        {
            if (currentPath != null)
            {
                currentPath.Clear();
            }
            CurrentPersonState = PersonState.Idle;
        }
    }

    private bool isStandingUp;
    /// <summary>
    /// During hospital load/save or time simulation, the flag is forced false so that
    /// ShouldStandstill never holds the person still.
    /// </summary>
    public bool IsStandingUp
    {
        get
        {
            return isStandingUp;
        }
        set
        {
            if (GameStateManager.IsLoadingSavingHospital ||
                GameStateManager.IsSimulatingTime)
            {
                isStandingUp = false;
                return;
            }

            isStandingUp = value;
        }
    }

    protected bool isInteractingWithProp;

    public virtual void DeletePerson()
    {
        ModelController.Destroy();
        PersonUIController.Destroy();

        if (GameController.Instance.CurrentPerson == this)
        {
            GameController.Instance.CurrentPerson = null;
        }
    }

    public virtual void UpdateStep(float deltaTime)
    {
        UpdateDeltaTime = deltaTime;
        PersonStateStep();
    }

    protected void PersonStateStep()
    {
        switch (CurrentPersonState)
        {
            case PersonState.Idle:
                IdleStep();
                break;
            case PersonState.Walking:
                WalkingStep();
                break;
            case PersonState.PropInteracting:
                PropInteractingStep();
                break;
            case PersonState.RoomInteracting:
                RoomInteractingStep();
                break;
            default:
                break;
        }
    }

    protected virtual void IdleStep()
    {
    }

    /// <summary>
    /// Order matters: a frozen person does nothing at all, arrival is checked before the path is
    /// used, and time simulation skips whole cells instead of moving smoothly.
    /// </summary>
    protected virtual void WalkingStep()
    {
        if (ShouldStandstill())
        {
            return;
        }
        
        if (HasArrivedAtDestination())
        {
            ArrivedAtDestination();
            return;
        }

        if (currentPath == null)
        {
            CurrentPersonState = PersonState.Idle;
            return;
        }

        if (GameStateManager.IsSimulatingTime)
        {
            SimulatePath(UpdateDeltaTime);
            return;
        }
        
        //If we are still moving, invoke the walk function
        if (this.CurrentPath != null && this.CurrentPath.Count > 0)
        {
            if (ShouldRemakePath())
            {
                RemakePath();
                return;
            }

            GridCell nextCell = this.CurrentPath.Peek();

            if (nextCell != null)
            {
                Vector3 destination = Vector3.zero;

                // When the next cell is an elevator and its partner lies further along the path,
                // the person jumps straight to the partner's position. The first two queued cells
                // are removed, and the normal movement step is skipped.
                if (nextCell.IsElevator && this.currentPath.Count > 1)
                {
                    GridCell otherSide = nextCell.ElevatorNeighbour;
                    if (otherSide != null && this.CurrentPath.Contains(otherSide))
                    {
                        destination = otherSide.Position;
                        this.CurrentPath.Dequeue();
                        this.CurrentPath.Dequeue();
                    }
                }

                if (destination == Vector3.zero)
                {
                    float speedModifer = this.MovementSpeed * this.ModelController.GetMovementSpeedModifier();
                    // Distance is time times adjusted speed. For example, speed 2 with modifier
                    // 1.5 over 0.1 seconds moves 0.3 units toward the next cell.
                    float dist = UpdateDeltaTime * speedModifer;
                    destination = Vector3.MoveTowards(Position, nextCell.Position, dist);
                }

                this.Position = destination;

                // Check if the person has moved to the next cell yet and remove it from the currentPath.
                if (ShouldMove())
                {
                    // The field is written directly because Position is already set this frame.
                    // The room check below then compares this new cell with the next one to detect
                    // a door crossing.
                    currentCell = nextCell;
                    this.CurrentPath.Dequeue();

                    CellWalkedOver(currentCell);
                    

                    Room r = CurrentlyMovingThroughRoom();
                    if (r != null)
                    {
                        r.AnimateSlidingDoor();
                    }
                }

                if (this.currentPath.Count > 0)
                {
                    this.ModelController.RotateModelTowards(currentPath.Peek().Position);
                }
            }
        }
    }

    /// <summary>
    /// Patients stay frozen while the tutorial forbids movement. A standing-up person holds
    /// position, except during load/save or simulation, where the flag is cleared and walking
    /// continues.
    /// </summary>
    private bool ShouldStandstill()
    {
        if (this.PersonType == PersonType.Patient && 
            !TutorialActionManager.CanPatientsMove())
        {
            return true;
        }

        if (!IsStandingUp)
        {
            return false;
        }

        if (GameStateManager.IsLoadingSavingHospital ||
            GameStateManager.IsSimulatingTime)
        {
            IsStandingUp = false;
            return false;
        }

        return true;
    }
    
    /// <summary>
    /// Having no destination counts as arrived. Otherwise the path must be used up and the current
    /// cell must be the destination.
    /// </summary>
    private bool HasArrivedAtDestination()
    {
        if (this.CurrentDestination == null)
        {
            return true;
        }

        return  this.CurrentPath != null && 
                this.CurrentPath.Count == 0 &&
                this.CurrentDestination == this.CurrentCell;
    }

    public virtual bool ShouldMove()
    {
        // If we have no path, there is nothing that we can do.
        if (this.CurrentPath == null || this.CurrentPath.Count == 0)
        {
            return false;
        }

        GridCell nextCell = this.CurrentPath.Peek();
        float dist = GetShouldMoveDistance(nextCell);
        // This compares a squared distance, so reaching the cell means being within about 0.316
        // units of its center.
        return dist < 0.1f;
    }
    
    protected float GetShouldMoveDistance(GridCell nextCell) 
    {
        if (nextCell != null)
        {
            float d = ((nextCell.Position - this.Position).sqrMagnitude);
            return d;
        }

        // A null cell gets a large distance so that it never passes the 0.1 threshold.
        return 1000f;
    }

    /// <summary>
    /// Read once when the class is first used; later changes to the setting are not picked up.
    /// </summary>
    private static float timeToWalkCell = HossimSettings.TimeToCrossSingleCell;
    
    /// <summary>
    /// Skips floor(time / timeToWalkCell) cells: with 2.5 seconds and 1 second per cell, two cells
    /// are walked over and the remainder is discarded. If the last skipped cell is an elevator
    /// whose partner is queued, the person lands on the partner and the queue loses one more cell.
    /// </summary>
    public void SimulatePath(float time)
    {
        GridCell previous = null;
        int removedCount = 0;

        if (this.currentPath != null && this.CurrentPath.Count > 0)
        {
            // Find how many cells we could have walked over in this time
            int numToRemove = (int)(time / timeToWalkCell);
            numToRemove = Mathf.Min(numToRemove, this.CurrentPath.Count);

            // Remove those cells from the path and apply any business logic like the cell walking
            while (numToRemove-- > 0 && this.CurrentPath.Count > 0)
            {
                removedCount++;
                previous = this.CurrentPath.Dequeue();

                CellWalkedOver(previous);
            }

            //Teleport to the correct position
            if (previous != null)
            {
                //If what we just traveled from is a elevator, then we should effectively (teleport via the elevator)
                if (previous.ElevatorNeighbour != null && 
                    this.CurrentPath.Contains(previous.ElevatorNeighbour))
                {
                    this.CurrentCell = previous.ElevatorNeighbour;
                    this.CurrentPath.Dequeue();
                }
                else
                {
                    this.CurrentCell = previous;
                }
            }
        }
    }

    /// <summary>
    /// Inside a room, a new path is needed when the room is not the target room. When no room is
    /// targeted, it is needed unless the cell is that room's entrance, or when the room is not
    /// found but a prop is the target. Outside rooms, a new path is needed when a prop blocks the
    /// cell.
    /// </summary>
    public virtual bool ShouldRemakePath()
    {
        bool havePath = this.CurrentPath != null && 
                        this.CurrentPath.Count > 0 &&
                        this.CurrentDestination != null;

        if (!havePath)
        {
            return false;
        }

        GridCell nextCell = this.CurrentPath.Peek();

        if (nextCell == null)
        {
            return false;
        }

        bool shouldRemake = false;
        if (nextCell.IsRoomOwned)
        {
            Room nextRoom = RoomManager.GetRoomById(nextCell.OwningRoomId, true);

            if (CurrentTargetRoom != null)
            {
                if (nextCell.OwningRoomId != CurrentTargetRoom.ItemId)
                {
                    shouldRemake = true;
                }
            }
            else 
            {
                if (nextRoom != null)
                {
                    shouldRemake = nextCell != nextRoom.RoomEntrance;
                }
                else if (CurrentTargetProp != null)
                {
                    shouldRemake = true;
                }
            }
        }
        else
        {
            if (!nextCell.IsPropFree)
            {
                shouldRemake = true;
            }
        }

        return shouldRemake;
    }

    /// <summary>
    /// Moves to the nearest reachable cell first, so the new path starts from a cell the pathfinder
    /// can use.
    /// </summary>
    public virtual void RemakePath()
    {
        ScatterToNearestCell();
        SetDestination(CurrentDestination);
    }

    public virtual bool ScatterFromItem(GridItem gridItem)
    {
        if (gridItem == null)
        {
            return false;
        }

        if (!ShouldScatter(gridItem))
        {
            return false;
        }

        ScatterToNearestCell();
        return true;
    }

    /// <summary>
    /// Scatter when standing inside the given room, unless already interacting in it as the target
    /// room. Also scatter when standing on the given prop, unless sitting on it as the target prop.
    /// </summary>
    public bool ShouldScatter(GridItem item)
    {
        if (item == null || CurrentCell == null)
        {
            return false;
        }

        Room room = item as Room;
        Prop prop = item as Prop;
        if (room != null)
        {
            if (CurrentCell.IsRoomOwned && CurrentCell.OwningRoomId == room.ItemId)
            {
                if (currentPersonState == PersonState.RoomInteracting && 
                    currentTargetRoom == room)
                {
                    // We are in a valid state inside of our current target room.
                    // Do not scatter
                    return false;
                }

                return true;
            }
        }
        else if (prop != null )
        {
            if (prop == CurrentTargetProp &&
                IsSittingDown())
            {
                //We are sitting on this current target prop, ignore!
                return false;
            }

            if (this.CurrentCell.PlacedProp == prop)
            {
                return true;
            }
        }

        return false;
    }

    public void ScatterToNearestCell()
    {
        // If no reachable cell exists, the person is placed at the hospital entrance.
        GridCell searchCell = GridManager.Instance.GetNearestReachableCell(CurrentCell);
        if (searchCell == null)
        {
            CurrentCell = Hospital.Instance.HospitalEntrance;
            return;
        }

        CurrentCell = searchCell;
    }

    public virtual void CellWalkedOver(GridCell cell)
    {
        cell.WalkedOver(PersonType);
    }

    public virtual void ArrivedAtDestination() 
    {
        // Assigning null also clears the path and sets Idle. The prop and room handlers below can
        // then change the state again, with the prop taking priority.
        CurrentDestination = null;
        if (CurrentTargetProp != null)
        {
            ArrivedAtProp();
            return;
        }

        if (CurrentTargetRoom != null)
        {
            ArrivedAtTreatmentRoom();
            return;
        }

        CurrentPersonState = PersonState.Idle;
    }

    public virtual void LeftTheHospital()
    {
        DeletePerson();
    }

    /// <summary>
    /// CurrentTargetRoom must be set, because it is used without a check to leave the room's queue.
    /// </summary>
    public virtual void BeginRoomInteraction()
    {
        if (CurrentRoomSlot != null)
        {
            CurrentRoomSlot.BeginTreatment();
        }

        CurrentTargetRoom.DequeuePerson(this);

        CurrentPersonState = PersonState.RoomInteracting;

        PositionModelForRoomInteraction();
    }

    public void PositionModelForRoomInteraction()
    {
        if (CurrentTargetRoom == null)
        {
            return;
        }

        Vector3 interactionPos = GetCurrentRoomInteractionPosition();
        // A zero vector is what GetCurrentRoomInteractionPosition returns when there is no room,
        // so it means no position to apply.
        if (interactionPos != default(Vector3)
            && ModelController != null)
        {
            ModelController.SetModelPosition(interactionPos);
        }

        Quaternion interRot = GetCurrentRoomInteractionRotation();
        if (ModelController != null)
        {
            ModelController.SetModelRotation(interRot);
        }
    }

    private Vector3 GetCurrentRoomInteractionPosition()
    {
        if (CurrentTargetRoom == null)
        {
            return default(Vector3);
        }

        int index = GetIndexInRoomInteraction();

        if (this.PersonType == PersonType.Patient)
        {
            return CurrentTargetRoom.GetPatientInteractionPosition(index);
        }

        return CurrentTargetRoom.GetStaffInteractionPosition(index);
    }

    private Quaternion GetCurrentRoomInteractionRotation()
    {
        if (CurrentTargetRoom == null)
        {
            return Quaternion.identity;
        }

        int index = GetIndexInRoomInteraction();

        if (this.PersonType == PersonType.Patient)
        {
            return CurrentTargetRoom.GetPatientInteractionRotation(index);
        }

        return CurrentTargetRoom.GetStaffInteractionRotation(index);
    }

    /// <summary>
    /// Patients use their treatment slot's index, or 0 with no slot. Staff use a slot index only in
    /// a staff room, and 0 everywhere else.
    /// </summary>
    private int GetIndexInRoomInteraction()
    {
        if (CurrentTargetRoom == null)
        {
            return 0;
        }

        if (this.PersonType == PersonType.Patient)
        {
            if (CurrentRoomSlot != null)
            {
                int pos = CurrentTargetRoom.TreatmentSlots.IndexOf(CurrentRoomSlot);
                return pos;
            }
            else
            {
                return 0;
            }
        }
        
        int position = 0;

        if (CurrentTargetRoom.RoomType == RoomType.StaffRoom)
        {
            position = CurrentTargetRoom.TreatmentSlots.IndexOf(CurrentRoomSlot);
        }

        return position;
    }

    protected virtual void RoomInteractingStep()
    {
    }

    /// <summary>
    /// Puts the model back to its normal position, leaves the room queue and frees the slot, then
    /// forgets the room.
    /// </summary>
    public virtual void FinishRoomInteraction()
    {
        this.CurrentPersonState = PersonState.Idle;
        this.ModelController.ResetModelPosition();

        if (CurrentTargetRoom != null)
        {
            this.CurrentTargetRoom.DequeuePerson(this);
        }

        if (CurrentRoomSlot != null)
        {
            CurrentRoomSlot.ClearSlot();
        }

        CurrentRoomSlot = null;
        CurrentTargetRoom = null;
    }

    public virtual void CurrentRoomStoppedWorking()
    {
    }

    public virtual void FinishedQueuingForRoom(Room room)
    {
        if (room == null)
        {
            return;
        }
    }

    /// <summary>
    /// Called only with a target prop. Interaction starts only when the prop is not being moved and
    /// has recorded this person as its interacting person; otherwise the person just idles.
    /// </summary>
    public virtual void ArrivedAtProp()
    {
        if (!CurrentTargetProp.IsBeingRelocated &&
            CurrentTargetProp.InteractingPerson == this)
        {
            BeginPropInteraction();
        }
        else
        {
            CurrentPersonState = PersonState.Idle;
        }
    }

    public virtual void FinishedQueuingForProp(Prop prop)
    {
        if (prop == null)
        {
            return;
        }
    }

    protected virtual void PropInteractingStep()
    {
    }

    protected abstract void ArrivedAtTreatmentRoom();

    public virtual void BeginPropInteraction()
    {
        if (CurrentTargetProp == null)
        {
            return;
        }

        this.CurrentPersonState = PersonState.PropInteracting;
        CurrentTargetProp.BeginPersonInteraction(this);
        isInteractingWithProp = true;

        if (CurrentTargetProp.IsBench)
        {
            // Sitting on a bench moves the logical cell to the bench center without moving
            // Position.
            currentCell = CurrentTargetProp.CenterCell;
        }
    }

    public virtual void FinishPropInteraction()
    {
        if (CurrentTargetProp == null)
        {
            return;
        }

        // A prop that was targeted but never begun is released through the cancel path.
        if (!isInteractingWithProp)
        {
            CancelPropInteraction();
            return;
        }
        
        if (CurrentTargetProp.IsBench)
        {
            // Getting off a bench returns the person to the interaction cell and sets the
            // standing-up flag, which keeps ShouldStandstill holding them in place.
            currentCell = CurrentTargetProp.CurrentInteractionCell;

            this.IsStandingUp = true;
        }
        
        this.CurrentPersonState = PersonState.Idle;
        InteractedWithProp(CurrentTargetProp);
        CurrentTargetProp.FinishPersonInteraction(this);

        isInteractingWithProp = false;

        CurrentTargetProp = null;
    }

    protected virtual void CancelPropInteraction()
    {
        if (CurrentTargetProp != null)
        {
            CurrentTargetProp.FinishPersonInteraction(this);
        }

        CurrentTargetProp = null;
        CurrentPersonState = PersonState.Idle;
    }
    
    public virtual void InteractedWithProp(Prop prop)
    {
        if (prop == null)
        {
            return;
        }

        prop.PropUsed();
    }

    /// <summary>
    /// Only counts once a bench interaction has actually begun, not while walking to the bench.
    /// </summary>
    public bool IsSittingDown()
    {
        return CurrentTargetProp != null &&
               CurrentTargetProp.IsBench &&
               isInteractingWithProp;
    }

    public Queue<GridCell> PathTo(GridCell destination)
    {
        if (destination == null)
        {
            return null;
        }

        // The path starts from currentCell, so a stale current cell produces a path from the wrong
        // place. Queue order follows the list, so the first list entry is the first cell walked.
        List<GridCell> path = PathManager.Instance.GetPath(this.currentCell, destination, PersonType, PathfinderStrategy.Auto);
        if (path == null)
        {
            return null;
        }

        Queue<GridCell> queue = new Queue<GridCell>(path);
        return queue;
    }

    public void GoToProp(Prop targetProp)
    {
        if (targetProp == null)
        {
            return;
        }

        CurrentTargetProp = targetProp;
        // The prop is told about the walk before the destination is set, so it can record this
        // person on arrival.
        CurrentTargetProp.PersonBegunWalkToInteract(this);

        if (targetProp.IsBin)
        {
            CurrentDestination = targetProp.GetBinInteractionCell();
        }
        else
        {
            CurrentDestination = targetProp.CurrentInteractionCell;
        }
    }

    public abstract void EnterHospital();

    /// <summary>
    /// Needs a non-null currentCell. A room id of -1 means no room. When the next cell is in a
    /// different room from the current one, this returns the room being entered, or the room being
    /// left when stepping outside. It returns null when both cells share a room id.
    /// </summary>
    public Room CurrentlyMovingThroughRoom()
    {
        if (this.currentPath == null || currentPath.Count == 0)
        {
            return null;
        }

        GridCell nextCell = currentPath.Peek();
        if (nextCell.OwningRoomId != currentCell.OwningRoomId)
        {
            if (nextCell.OwningRoomId != -1)
            {
                return RoomManager.GetRoomById(nextCell.OwningRoomId, false);
            }
            else
            {
                return RoomManager.GetRoomById(currentCell.OwningRoomId, false);
            }
        }

        return null;
    }

    public GridItem GetGridItem()
    {
        return null;
    }

    public Person GetPerson()
    {
        return this;
    }

    public virtual string GetName()
    {
        return this.Name;
    }

    /// <summary>
    /// Builds the first letter of the first word, then ". ", then the second word, so "A B" gives
    /// "A. B". Name needs at least two space-separated words, and the result is cached even if Name
    /// changes later.
    /// </summary>
    public virtual string GetShortName()
    {
        if (shortName == null)
        {
            string[] n = Name.Split(' ');
            shortName = n[0][0] + ". " + n[1];
        }

        return shortName;
    }

    protected string shortName;

    /// <summary>
    /// Reading PersonId here can assign an id to a person who has none yet.
    /// </summary>
    public string GetDebugDesc()
    {
        return PersonType + ", " + GetName() + ", #" + PersonId;
    }

    public abstract string GetShortDescription();

    public abstract string GetLongDescription();

    public Vector3 GetPosition()
    {
        return Position;
    }

    public virtual int GetPortraitIndex()
    {
        return 0;
    }

    public virtual Sprite GetPortrait()
    {
        return null;
    }
    
    /// <summary>
    /// While interacting in a room that shows a money notification, a click collects that money and
    /// returns false instead of opening the details. Handymen are never treated this way.
    /// </summary>
    public virtual bool DetailsSelected()
    {
        if (ShouldClaimFromCurrentRoom())
        {
            if (CurrentTargetRoom != null)
            {
                CurrentTargetRoom.CollectMoney();
            }

            return false;
        }

        AudioManager.Instance.PlayRandomPersonSelectionSound(Gender, Position);
        TutorialActionManager.PersonSelected(this);

        return true;
    }

    private bool ShouldClaimFromCurrentRoom()
    {
        if (CurrentTargetRoom == null ||
            PersonType == PersonType.Handyman)
        {
            return false;
        }

        return CurrentPersonState == PersonState.RoomInteracting &&
               CurrentTargetRoom.ShouldDisplayMoneyNotification();
    }

    public void DetailsDeselected()
    {
    }

    public abstract void CurrentRoomMoved();

    public abstract void CurrentRoomRemoved();

    public abstract void CurrentPropMoved();

    public abstract void CurrentPropRemoved();

    //C# Methods
    public override bool Equals(object obj)
    {
        // Compares only ids, so two Person objects with the same id are equal. Reading PersonId
        // may assign ids to either object.
        if (obj is Person)
        {
            return this.PersonId.Equals((obj as Person).PersonId);
        }

        return base.Equals(obj);
    }

    public override int GetHashCode()
    {
        // The long id is truncated to int, which matches Equals for ids that fit in an int.
        return (int)PersonId;
    }

    public enum PersonState
    {
        Idle,
        Walking,
        PropInteracting,
        RoomInteracting
    }
}
