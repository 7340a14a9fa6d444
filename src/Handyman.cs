/*
 * Drives a hospital handyman as a state machine over HandymanState: the overridden step hooks
 * inherited from Staff (idle, walking, room interacting) check the state and HandymanTimer and
 * move the handyman between wandering, cleaning filthy cells, emptying bins, fixing rooms,
 * resupplying at the assigned closet, resting and leaving. Supplies are the shared budget: a
 * cleaned cell costs one and a bin two, and reaching zero sends the handyman back to the closet,
 * where a timed resupply refills them before wandering resumes. Timed actions set HandymanTimer
 * when they begin, and a later step call completes them once it has finished. Destination choice
 * prefers reachable, really filthy, unclaimed cells in the closet's range, then wandering cells
 * within a distance band.
 */
using System;
using System.Collections.Generic;
using Debug = UnityEngine.Debug;
using UnityEngine;

public class Handyman : Staff {
    /// <summary>
    /// Handyman-specific state kept alongside the inherited PersonState; most overrides below
    /// branch on it, and it decides which timer completion a step call performs.
    /// </summary>
    public HandymanState CurrentHandymanState;
    /// <summary>
    /// One timer is used for whichever timed action is running (resupplying, fixing or cleaning a
    /// cell); each Begin method replaces it with a new one that starts now.
    /// </summary>
    public TimeObject HandymanTimer;

    public override PersonType PersonType {
        get { return PersonType.Handyman; }

    }

    // supplies
    private float supplies;
    /// <summary>
    /// The maximum is recomputed on every assignment.
    /// </summary>
    public float Supplies {
        get { return supplies; }
        set {
            // Clamping keeps the value within 0..GetMaxSupplies(): subtracting 2 from 1 stores 0
            // rather than -1, and assigning more than the maximum stores the maximum.
            supplies = Mathf.Clamp(value, 0, GetMaxSupplies());
        }
    }

    // helper functions
    public int GetMaxSupplies() {
        // The maximum is derived from stamina through StaffManager, so it can change as stamina
        // changes; the stored value is only reclamped on the next assignment.
        int totalStamina = GetTotalStamina();
        int supplies = StaffManager.Instance.GetMaxSupplies(totalStamina);

        return supplies;
    }

    private HandymanCloset assignedCloset {
        // The as cast yields null when there is no assigned room or the assigned room is not a
        // HandymanCloset.
        get { return AssignedRoom as HandymanCloset; } 
    }

    public override int GetPortraitIndex() {
        return HandymanContainer.GetPortraitIndex(Gender, ModelVariation, Name);
    }

    public override string GetShortDescription() {
        string s = string.Empty;
        // Maps the state to a localized status line; Wandering and the two fixing states refine it
        // by the current target, and Inactive is shown in red.
        switch (CurrentHandymanState) {
            case HandymanState.Resupplying:
                s = LocalizationManager.GetText("STAFF_STATUS_HANDY_RESUPPLYING_TEXT");
                break;
            case HandymanState.ReturningToCloset:
                s = LocalizationManager.GetText("STAFF_STATUS_HANDY_RETURNINGRESUP_TEXT");
                break;
            case HandymanState.Wandering:
                // A bin target means a wandering handyman is on a bin errand rather than cleaning
                // floors.
                if (CurrentTargetProp != null && CurrentTargetProp.IsBin) {
                    s = LocalizationManager.GetText("STAFF_STATUS_HANDY_EMPTYTRASH_TEXT");
                } else {
                    s = LocalizationManager.GetText("STAFF_STATUS_HANDY_WANDERCLEAN_TEXT");
                }
                break;
            case HandymanState.WalkingToFix:
                if (CurrentTargetRoom != null) {
                    // The target room's display name fills the format placeholder; without a
                    // target room a generic text is used.
                    s = string.Format(LocalizationManager.GetText("STAFF_STATUS_HANDY_GOINGTOFIX_TEXT"), RoomDefinition.GetRoomName(CurrentTargetRoom.RoomType));
                } else {
                    s = LocalizationManager.GetText("STAFF_STATUS_HANDY_GOINGFIXROOM_TEXT");
                }
                break;
            case HandymanState.Fixing:
                if (CurrentTargetRoom != null) {
                    s = string.Format(LocalizationManager.GetText("STAFF_STATUS_HANDY_FIXING_TEXT"), RoomDefinition.GetRoomName(CurrentTargetRoom.RoomType));
                } else {
                    s = LocalizationManager.GetText("STAFF_STATUS_HANDY_FIXINGROOM_TEXT");
                }
                break;
            case HandymanState.RestingInStaffRoom:
                s = LocalizationManager.GetText("STAFF_STATUS_RESTING_STAFF_TEXT");
                break;
            case HandymanState.RestingByWalking:
                s = LocalizationManager.GetText("STAFF_STATUS_RESTING_WALKING_TEXT");
                break;
            case HandymanState.GoingToStaffRoom:
                s = LocalizationManager.GetText("STAFF_STATUS_GOING_STAFF_TEXT");
                break;
            case HandymanState.CleaningCell:
                s = LocalizationManager.GetText("STAFF_STATUS_HANDY_CLEANINGFLOORS_TEXT");
                break;
            case HandymanState.Inactive:
                s = UIUtil.GetColoredText(Constants.HexColorRed, LocalizationManager.GetText("STAFF_STATUS_HANDY_NOTASSIGNED_TEXT"));
                break;
            default:
                // Leaving is the only HandymanState without its own case, so it is the only state
                // that reaches this generic text.
                s = LocalizationManager.GetText("STAFF_STATUS_WORKING_TEXT");
                break;
        }
        return s;
    }

    protected override void WalkingStep() {
        base.WalkingStep();

        // A walking rest ends here once its timer finishes; RestComplete switches the state to
        // ReturningToCloset before the base rest completion runs.
        if (CurrentHandymanState == HandymanState.RestingByWalking &&
            WalkingRestTimer != null &&
            WalkingRestTimer.HasFinished) {
            RestComplete();
        }
    }

    public override bool ShouldMove() {
        // While wandering, a step is taken only when GetShouldMoveDistance to the next path cell
        // is below 0.02 with a prop target, or below 0.5 without one; a null or empty path means
        // no movement.
        if (CurrentHandymanState == HandymanState.Wandering) {
            if (CurrentPath == null || CurrentPath.Count == 0) {
                return false;
            }
            GridCell cell = CurrentPath.Peek();
            float distanceFromCell = GetShouldMoveDistance(cell);
            if (CurrentTargetProp != null) {
                return distanceFromCell < 0.02f;
            } else {
                return distanceFromCell < 0.5f;
            }
        }
        return base.ShouldMove();
    }

    protected override void IdleStep() {
        base.IdleStep();

        // A cell clean completes on the idle step after the timer ends; FinishCleaningCell spends
        // a supply, which restarts wandering or sends the handyman to the closet.
        if (CurrentHandymanState == HandymanState.CleaningCell &&
            HandymanTimer.HasFinished) {
            FinishCleaningCell(CurrentCell);
        }

        if (CurrentHandymanState == HandymanState.Wandering ||
            CurrentHandymanState == HandymanState.Inactive) {
            if (CurrentHandymanState == HandymanState.Wandering && !GameStateManager.IsSimulatingTime) {
                // hack: when we enter wandering state, let's zero out a timer so we start moving sooner
                WanderingTimer = 0;
            }
            // Inactive handymen wander as well, but GetWanderingInterval and NewRandomDestination
            // give them the base staff behaviour.
            WanderingUpdateStep();
        }
    }

    public override void BecomeInactive() {
        base.BecomeInactive();
        // In this state NewRandomDestination and GetWanderingInterval fall back to the base staff
        // behaviour.
        CurrentHandymanState = HandymanState.Inactive;
    }

    protected override void ArrivedAtTreatmentRoom() {
        // Dispatches arrival near the target room: inside the room's cells the interaction starts;
        // otherwise the destination moves to the entrance (own closet unless it is being
        // relocated, or a room to fix) or to the DoctorTargetCell of a staff room.
        if (CurrentTargetRoom == null) {
            return;
        }

        // Matching the cell's owning room id with the target's ItemId tells whether the handyman
        // already stands inside the room.
        if (CurrentCell.OwningRoomId == CurrentTargetRoom.ItemId) {
            BeginRoomInteraction();
        } else if (CurrentTargetRoom == AssignedRoom) {
            if (!CurrentTargetRoom.IsBeingRelocated) {
                CurrentDestination = CurrentTargetRoom.RoomEntrance;
            }
        } else if (CurrentHandymanState == HandymanState.WalkingToFix) {
            CurrentDestination = CurrentTargetRoom.RoomEntrance;
        } else if (CurrentHandymanState == HandymanState.GoingToStaffRoom) {
            CurrentDestination = CurrentTargetRoom.DoctorTargetCell;
        }
    }

    public override void BeginRoomInteraction() {
        // Only the staff-room case uses the base interaction; the other states start their own
        // timed action. PersonState becomes RoomInteracting in every case, including a state that
        // matches no branch.
        if (CurrentHandymanState == HandymanState.GoingToStaffRoom) {
            base.BeginRoomInteraction();
        } else if (CurrentHandymanState == HandymanState.WalkingToFix) {
            BeginFixingRoom(CurrentTargetRoom);
        } else if (CurrentHandymanState == HandymanState.ReturningToCloset ||
                   CurrentHandymanState == HandymanState.Wandering) {
            // A wandering handyman who ends up inside the closet resupplies as well.
            BeginResupply();
        }
        CurrentPersonState = PersonState.RoomInteracting;
    }

    protected override void RoomInteractingStep() {
        base.RoomInteractingStep();

        // Both timed room actions finish the same way: apply the result, end the interaction, then
        // wander. FinishRoomInteraction runs while the state is still Fixing, so it clears the
        // room's FixingHandyman before BeginWandering changes the state.
        if (CurrentHandymanState == HandymanState.Resupplying &&
            HandymanTimer.HasFinished) {
            ResupplyAtCloset();
            FinishRoomInteraction();
            BeginWandering();
        } else if (CurrentHandymanState == HandymanState.Fixing &&
                   HandymanTimer.HasFinished) {
            FixRoom(CurrentTargetRoom);
            FinishRoomInteraction();
            BeginWandering();
        }
    }

    public override void FinishRoomInteraction() {
        if (CurrentTargetRoom == null) {
            return;
        }

        // FixingHandyman is released in both fixing states, so walking away or finishing frees the
        // room; resupplying leaves it untouched.
        if (CurrentHandymanState == HandymanState.Fixing ||
            CurrentHandymanState == HandymanState.WalkingToFix) {
            CurrentTargetRoom.FixingHandyman = null;
        }

        base.FinishRoomInteraction();
    }

    protected override void CheckHappinessLoss() {
        // A flat loss of one happiness point per check.
        Happiness -= 1;
    }

    #region resupplying
    public void BeginResupply() {
        // IsResting stays true for the whole resupply, which is what lets CanForceBackToWork
        // succeed while supplies are above zero; ResupplyAtCloset clears it.
        CurrentHandymanState = HandymanState.Resupplying;
        // $HARDCODED
        float resupplyTime = StaffManager.Instance.GetResupplyTime();
        HandymanTimer = new TimeObject(TimeManager.Now, TimeManager.GetFutureDateTime(resupplyTime));
        IsResting = true;
    }

    /// <summary>
    /// A full resupply fills to the maximum. A partial one adds the elapsed fraction of the timer
    /// times the maximum and truncates to whole units: max 20, 3 supplies and 40% elapsed give 3 +
    /// 0.4 * 20 = 11.
    /// </summary>
    public void ResupplyAtCloset(bool fullResupply = true) {
        if (fullResupply) {
            Supplies = GetMaxSupplies();
        } else {
            float percentCompleted = 1f;
            // A zero-length timer counts as fully complete, avoiding a division by zero.
            if (HandymanTimer.Duration > 0) {
                percentCompleted = 1f - (HandymanTimer.TimeRemaining / HandymanTimer.Duration);
            }
            int maxSupplies = GetMaxSupplies();
            float newSupplies = Supplies + (percentCompleted * maxSupplies);
            // The Supplies setter clamps again, so the sum never exceeds the maximum.
            Supplies = (int)newSupplies;
        }
        IsResting = false;
    }

    public void ReturnToCloset() {
        // Without an assigned room nothing changes and the state stays as it was; with one,
        // ArrivedAtTreatmentRoom later turns the exit destination into the entrance.
        if (AssignedRoom != null) {
            CurrentHandymanState = HandymanState.ReturningToCloset;
            CurrentDestination = AssignedRoom.RoomExit;
            CurrentTargetRoom = AssignedRoom;
        }
    }
    #endregion

    public override void InteractedWithProp(Prop prop) {
        if (prop == null) {
            return;
        }

        base.InteractedWithProp(prop);

        // Emptying a bin costs two supplies against one for a cell; DecreaseSupplies also picks
        // the next state.
        if (CurrentTargetProp.IsBin) {
            DecreaseSupplies(2);
        }
    }

    #region fixing
    public void BeginFixingRoom(Room room) {
        if (room == null) {
            return;
        }
        CurrentHandymanState = HandymanState.Fixing;
        // $HARDCODED
        float distancePenalty = 0.0f;
        // Fixing time comes from total skill, with the distance penalty fixed at zero.
        float fixingTime = StaffManager.Instance.GetFixingTime(GetTotalSkill(), distancePenalty);
        HandymanTimer = new TimeObject(TimeManager.Now, TimeManager.GetFutureDateTime(fixingTime));
    }

    public void FixRoom(Room room) {
        // FixingHandyman is not touched here; FinishRoomInteraction clears it after this call in
        // RoomInteractingStep.
        if (room != null) {
            room.RoomFixed();
        }
    }

    public override void CellWalkedOver(GridCell cell) {
        // Only a wandering or cleaning handyman without a prop target stops to clean, and only
        // when ShouldCleanCell finds the medium filth level reached.
        if (CurrentHandymanState != HandymanState.Wandering &&
            CurrentHandymanState != HandymanState.CleaningCell) {
            return;
        }

        if (CurrentTargetProp != null) {
            return;
        }

        if (ShouldCleanCell(cell)) {
            BeginCleaningCell(cell);
        }
    }

    public override void ArrivedAtDestination() {
        // After the base handling: an unassigned handyman leaves once at the hospital entrance, a
        // walking rest picks another destination so walking continues until its timer ends, and a
        // leaving handyman exits on arrival.
        base.ArrivedAtDestination();
        if (AssignedRoom == null) {
            if (CurrentCell == Hospital.Instance.HospitalEntrance) {
                LeftTheHospital();
            }
        } else if (CurrentHandymanState == HandymanState.RestingByWalking) {
            CurrentDestination = NewRandomDestination();
        } else if (CurrentHandymanState == HandymanState.Leaving) {
            LeftTheHospital();
        }
    }

    public override void AssignToRoom(Room room, RoomStaffSlot preferredSlot = null) {
        // Only a HandymanCloset is accepted; null or any other room type is ignored and the
        // handyman's assignment and state are unchanged.
        if (room != null && room.RoomType == RoomType.HandymanCloset) {
            base.AssignToRoom(room, preferredSlot);

            // Have the Handyman stock up at the closet upon entering so that the supply numbers look better on screen
            ResupplyAtCloset();
            // Wandering starts straight after the full resupply, without a trip to the closet.
            BeginWandering();
        }
    }

    public override void LeaveRoomAndHospital() {
        // Leaving is set last; IsFired reports it, and ArrivedAtDestination and RemakePath keep
        // the handyman heading for the entrance in this state.
        base.LeaveRoomAndHospital();
        FinishPropInteraction();
        CurrentTargetRoom = null;
        CurrentHandymanState = HandymanState.Leaving;
        CurrentDestination = Hospital.Instance.HospitalEntrance;
    }
    #endregion

    public void GoToFixRoom(Room room) {
        if (room == null) {
            return;
        }
        CurrentTargetRoom = room;
        // The room's exit is the first destination; ArrivedAtTreatmentRoom then redirects to the
        // entrance, and BeginRoomInteraction starts the timed fix once inside.
        CurrentDestination = room.RoomExit;
        CurrentHandymanState = HandymanState.WalkingToFix;
    }

    public void BeginCleaningCell(GridCell cell) {
        if (cell == null) {
            // A null cell only gets a timer that has already finished; state and destination are
            // left as they were.
            HandymanTimer = new TimeObject(TimeManager.Now, TimeManager.Now);
            return;
        }
        // $HARDCODED
        float cleaningTime = StaffManager.Instance.GetCleaningTime(GetTotalSkill(), cell.Filth);
        HandymanTimer = new TimeObject(TimeManager.Now, TimeManager.GetFutureDateTime(cleaningTime));
        CurrentHandymanState = HandymanState.CleaningCell;
        // IdleStep finishes the clean on CurrentCell, so the cell cleaned is wherever the handyman
        // stands when the timer ends.
        CurrentDestination = null;
    }

    public void FinishCleaningCell(GridCell cell) {
        if (cell == null) {
            return;
        }

        // Cleaning is delegated to the cell's walked-over handling with the Handyman person type,
        // then one supply is spent.
        cell.WalkedOver(PersonType.Handyman);
        DecreaseSupplies(1);
    }

    public void DecreaseSupplies(int amount) {
        // Every spend ends the current task: at zero the handyman returns to the closet, otherwise
        // wandering restarts. With 2 left, a bin leaves 0 and triggers ReturnToCloset.
        Supplies -= amount;
        if (Supplies <= 0) {
            ReturnToCloset();
        } else {
            BeginWandering();
        }
    }

    public bool ShouldCleanCell(GridCell cell) {
        if (cell == null) {
            return false;
        }

        float filth = cell.Filth;
        // Cells walked over are cleaned from the medium filth level, while destination choice uses
        // IsReallyFilthy.
        return filth >= HossimSettings.MediumCellFilth;
    }

    #region wandering
    private void BeginWandering() {
        // Setting PersonState to Idle lets IdleStep drive WanderingUpdateStep; the interval is
        // zero outside time simulation, so the next wander comes at once.
        CurrentPersonState = PersonState.Idle;
        CurrentHandymanState = HandymanState.Wandering;
        WanderingTimer = GetWanderingInterval();
    }

    protected override bool ShouldWander() {
        // A handyman with a bin target keeps that target instead of picking a new wander.
        if (CurrentTargetProp != null) {
            return false;
        }

        return base.ShouldWander();
    }

    public override void WanderToNewCell() {
        // Bins take priority over floor wandering, but only when FilthManager grants this bin;
        // otherwise ordinary wandering runs.
        Prop bin = FindBinToClean();
        if (bin != null) {
            if (FilthManager.TryToStartCleaningBin(bin)) {
                GoToProp(bin);
            } else {
                base.WanderToNewCell();
            }
        } else {
            base.WanderToNewCell();
        }
    }

    // called from wandering state.
    private Prop FindBinToClean() {
        // The region comes from the closet's center cell; with no assigned room it is -1.
        Prop bin = FilthManager.GetFilthiestBinInRegion(GetHandyBlockRegion());
        if (bin != null && bin.CanBeEmptied()) {
            return bin;
        }
        return null;
    }

    private int GetHandyBlockRegion() {
        if (AssignedRoom != null) {
            return AssignedRoom.CenterCell.BlockRegion;
        }
        return -1;
    }

    // called during Wandering and CleaningCell states
    public override GridCell NewRandomDestination() {
        // special cases for Handyman
        if (assignedCloset == null || CurrentHandymanState == HandymanState.Inactive) {
            // Without a closet, or while inactive, the handyman wanders like other staff.
            return base.NewRandomDestination();
        }

        // prefer to clean the filthiest thing we see
        GridCell closest = GetNearbyFilthyCell();
        if (closest != null) {
            return closest;
        }

        // check if anything in our cells is particularly filthy, if so, go clean it
        for (int i = 0; i < assignedCloset.CellsInRange.Count; i++) {
            if (IsCellReallyFilthyAndUnclaimed(assignedCloset.CellsInRange[i])) {
                return assignedCloset.CellsInRange[i];
            }
        }

        // During time simulation the handyman stays on its cell rather than picking a wandering
        // cell, and GetNearbyFilthyCell has already returned null.
        if (GameStateManager.IsSimulatingTime) {
            return CurrentCell;
        }

        // if i can't find a super filthy cell, behave like a normal staff member wandering
        List<GridCell> wanderingCells = assignedCloset.GetWanderingCells();
        if (wanderingCells == null || wanderingCells.IsEmpty()) {
            return null;
        }
        // but make sure it's not super far away
        List<GridCell> closerWanderingCells = new List<GridCell>(wanderingCells.Count / 2);
        for (int i = 0; i < wanderingCells.Count; i++) {
            if (wanderingCells[i] == null) {
                continue;
            }
            int distanceFromMe = wanderingCells[i].GridDistance(CurrentCell);
            // Keeps cells more than 2 and fewer than HandymanWanderingRange grid steps away; with
            // a range of 10, distances 3 to 9 qualify.
            if (distanceFromMe > 2 && distanceFromMe < HossimSettings.HandymanWanderingRange) {
                closerWanderingCells.Add(wanderingCells[i]);
            }
        }

        if (closerWanderingCells.Count == 0) {
            // When no cell falls in that band, the closet's exit becomes the destination.
            return assignedCloset.RoomExit;
        }

        return closerWanderingCells.Choose();
    }

    private GridCell GetNearbyFilthyCell() {

        // Returns null during time simulation, so no neighbourhood search runs then.
        if (GameStateManager.IsSimulatingTime) {
            return null;
        }

        int pathLength = HossimSettings.HandymanWanderingRange;
        // Cells reachable within HandymanWanderingRange steps, minus the current one; the first
        // cell in the returned order that passes the checks wins, with no further ranking.
        List<GridCell> reachableCells = AStarPathfinder.ReachableNeighbourhood(CurrentCell, pathLength);
        reachableCells.Remove(CurrentCell);
        if (reachableCells != null && !reachableCells.IsEmpty()) {
            for (int i = 0; i < reachableCells.Count; i++) {
                GridCell cell = reachableCells[i];
                if (cell == null) {
                    continue;
                }

                // must also be in my closet's cells
                if (IsCellReallyFilthyAndUnclaimed(cell) &&
                    assignedCloset != null && assignedCloset.CellsInRange.Contains(cell)) {
                    return cell;
                }
            }
        }
        return null; // nothing nearby is really filthy
    }

    private bool IsCellReallyFilthyAndUnclaimed(GridCell cell) {
        if (cell == null) {
            return false;
        }

        // is this cell filthy, not owned by a room, and not being cleaned by everyone else?
        bool filthyAndUnclaimed = cell.IsReallyFilthy && cell.IsCurrentlyReachable && !cell.IsRoomOwned &&
                                  cell.IsOpen && AStarPathfinder.IsCellWalkable(cell);
        if (!filthyAndUnclaimed) {
            return false;
        }

        if (GameStateManager.IsSimulatingTime) {
            // no need for the overhead, probability is so low we won't care
            return true;
        }

        // is there another handyman cleaning this cell?
        List<Staff> allHandymen = StaffManager.Instance.GetActiveStaffMembersOfType(PersonType.Handyman);
        for (int j = 0; j < allHandymen.Count; j++) {
            Staff staff = allHandymen[j];
            Handyman otherHandyman = staff as Handyman;
            // A cell counts as claimed when another handyman is cleaning on it or wandering toward
            // it as destination.
            if ((otherHandyman.CurrentCell == cell && otherHandyman.CurrentHandymanState == HandymanState.CleaningCell) ||
                (otherHandyman.CurrentDestination == cell && otherHandyman.CurrentHandymanState == HandymanState.Wandering)) {
                return false;
            }
        }

        return true;
    }

    protected override float GetWanderingInterval() {
        // Outside simulation active handymen get a zero interval and pick a new destination as
        // soon as they idle; during simulation the base interval is scaled by
        // HandymanTimeSimulationWanderingMod.
        if (CurrentHandymanState == HandymanState.Inactive) {
            return base.GetWanderingInterval();
        }

        if (GameStateManager.IsSimulatingTime) {
            float interval = base.GetWanderingInterval();
            return interval * HossimSettings.HandymanTimeSimulationWanderingMod;
        }

        return 0;
    }
    #endregion

    #region rest

    public override bool CanGetTired() {
        // Whether handymen tire is one global setting.
        return HossimSettings.HandymenGetTired;
    }

    public override bool CanRest() {
        if (!base.CanRest()) {
            return false;
        }
        // Rest can start only while wandering, heading to the closet or resupplying, so fixing and
        // cleaning a cell are never interrupted by it.
        return CurrentHandymanState == HandymanState.Wandering ||
               CurrentHandymanState == HandymanState.ReturningToCloset ||
               CurrentHandymanState == HandymanState.Resupplying;
    }

    public override void RestComplete(bool fullyRested = true) {
        // The state is set before the base runs, so after any rest the handyman is marked as
        // heading back to the closet.
        CurrentHandymanState = HandymanState.ReturningToCloset;
        base.RestComplete(fullyRested);
    }

    public override void StartedWalkingRest() {
        CurrentHandymanState = HandymanState.RestingByWalking;
    }

    public override void StartedGoingToStaffRoom() {
        CurrentHandymanState = HandymanState.GoingToStaffRoom;
    }

    #endregion

    #region stat change handlers

    public override void ForceRest() {
        // A resting handyman, which includes one resupplying, is left alone. Otherwise
        // interactions end first, and when handymen can't tire a forced rest becomes a trip back
        // to the closet.
        if (IsResting) {
            return;
        }
        FinishRoomInteraction();
        FinishPropInteraction();
        if (!CanGetTired()) {
            ReturnToCloset();
        } else {
            base.ForceRest();
        }
    }

    public override void ForceBackToWork() {
        // Forcing back cuts the resupply short: supplies grow by the elapsed fraction, the
        // interaction ends and wandering starts; happiness then drops by the cost computed from
        // the new supply level.
        if (!CanForceBackToWork()) {
            return;
        }
        ResupplyAtCloset(false);
        FinishRoomInteraction();
        BeginWandering();
        int happinessLoss = GetHappinessLossFromForceBackToWork();
        Happiness -= happinessLoss;
    }

    public override bool CanForceBackToWork() {
        // Only a resting handyman with some supplies left can be forced back.
        if (!IsResting) {
            return false;
        }
        return Supplies > 0;
    }

    public override int GetHappinessLossFromForceBackToWork() {
        // Cost is per missing supply unit: max 20, 11 supplies and 3 happiness per unit give a
        // loss of 27.
        int supplyDifference = GetMaxSupplies() - (int)Supplies;
        int happinessPerEnergy = HossimSettings.ForceWorkHappinessLossPerEnergy;
        return happinessPerEnergy * supplyDifference;
    }

    public override void CurrentRoomMoved() {
        if (CurrentTargetRoom == null) {
            return;
        }

        // When the room moves, a handyman working inside is put at the new entrance, one resting
        // in a staff room at its DoctorTargetCell with no destination, and one walking toward it
        // is re-aimed at the new exit.
        if (CurrentHandymanState == HandymanState.Fixing ||
            CurrentHandymanState == HandymanState.Resupplying) {
            CurrentCell = CurrentTargetRoom.RoomEntrance;
        } else if (CurrentHandymanState == HandymanState.RestingInStaffRoom) {
            CurrentCell = CurrentTargetRoom.DoctorTargetCell;
            CurrentDestination = null;
        } else if (CurrentHandymanState == HandymanState.ReturningToCloset ||
                   CurrentHandymanState == HandymanState.WalkingToFix ||
                   CurrentHandymanState == HandymanState.GoingToStaffRoom) {
            CurrentDestination = CurrentTargetRoom.RoomExit;
        }
    }

    public override void CurrentRoomRemoved() {
        if (CurrentTargetRoom == null) {
            return;
        }

        // Only a removed target other than the own closet resets the target; resting moves on to
        // another rest, and an interrupted fix becomes a return to the assigned closet.
        if (CurrentTargetRoom != AssignedRoom) {
            CurrentDestination = null;
            CurrentTargetRoom = null;

            if (CurrentHandymanState == HandymanState.RestingInStaffRoom ||
                CurrentHandymanState == HandymanState.GoingToStaffRoom) {
                GoToRest();
            } else if (CurrentHandymanState == HandymanState.Fixing ||
                       CurrentHandymanState == HandymanState.WalkingToFix) {
                CurrentDestination = AssignedRoom.RoomExit;
                CurrentTargetRoom = AssignedRoom;
                CurrentHandymanState = HandymanState.ReturningToCloset;
            }
        }
    }

    public override bool ShouldRemakePath() {
        return base.ShouldRemakePath();
    }

    public override void RemakePath() {
        base.RemakePath();

        // States with a fixed target keep their destination, a walking rest picks a new one, and
        // wandering retries its bin or wanders elsewhere.
        if (CurrentHandymanState == HandymanState.GoingToStaffRoom ||
            CurrentHandymanState == HandymanState.WalkingToFix ||
            CurrentHandymanState == HandymanState.ReturningToCloset) {
            // just keep heading towards our destination
            CurrentDestination = CurrentDestination;
        } else if (CurrentHandymanState == HandymanState.RestingByWalking) {
            CurrentDestination = NewRandomDestination();
        } else if (CurrentHandymanState == HandymanState.Wandering ||
                   CurrentHandymanState == HandymanState.Inactive) {
            // A bin is retried only while its interaction cell exists; otherwise FilthManager is
            // told the bin is released before the handyman wanders on.
            if (CurrentTargetProp != null && CurrentTargetProp.IsBin) {
                GridCell binCell = CurrentTargetProp.GetBinInteractionCell();
                if (binCell != null) {
                    GoToProp(CurrentTargetProp);
                } else {
                    // bin not reachable, interaction cancelled
                    FilthManager.InteractingBinMovedOrActionCancelled(GetHandyBlockRegion(), CurrentTargetProp);
                    CancelPropInteraction();
                    WanderToNewCell();
                }
            } else {
                WanderToNewCell();
            }
        } else if (CurrentHandymanState == HandymanState.Leaving) {
            CurrentDestination = Hospital.Instance.HospitalEntrance;
        }
    }

    public override bool IsFired() {
        // Being fired is read from the Leaving state alone.
        return CurrentHandymanState == HandymanState.Leaving;
    }

    public override void CurrentPropMoved() {
        // A bin moved during the interaction is always released with FilthManager and the
        // interaction cancelled.
        if (isInteractingWithProp) {
            FilthManager.InteractingBinMovedOrActionCancelled(GetHandyBlockRegion(), CurrentTargetProp);
            CancelPropInteraction();
        } else {
            // the only time we'd move in here is if we're not interacting and the prop moved,
            // which means that moveitem is doing the pickup / putdown
            // so re-target with new cell if our bin is still in our region
            if (CurrentTargetProp.CenterCell.BlockRegion == GetHandyBlockRegion()) {
                GoToProp(CurrentTargetProp);
            } else {
                FilthManager.InteractingBinMovedOrActionCancelled(GetHandyBlockRegion(), CurrentTargetProp);
                CancelPropInteraction();
            }
        }
    }

    public override void CurrentPropRemoved() {
        // as soon as the filth is removed, make sure the bin system knows we're
        // not cleaning any longer
        FilthManager.BinCleaned(CurrentTargetProp);
        CancelPropInteraction();
    }

    // we want the handyman to keep wandering immediately
    protected override void CancelPropInteraction() {
        base.CancelPropInteraction();
        CurrentPersonState = PersonState.Walking;
        CurrentHandymanState = HandymanState.Wandering;
    }
    #endregion

    /// <summary>
    /// Explicit numeric values keep integers stored or compared for these states tied to the same
    /// members if the order changes.
    /// </summary>
    public enum HandymanState {
        Inactive = 0,
        Resupplying = 1,
        Wandering = 2,
        ReturningToCloset = 3,
        WalkingToFix = 4,
        Fixing = 5,
        RestingByWalking = 6,
        GoingToStaffRoom = 7,
        RestingInStaffRoom = 8,
        CleaningCell = 9,
        Leaving = 10,
    }
}
