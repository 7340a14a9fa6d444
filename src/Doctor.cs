/*
 * CurrentDoctorState drives the behaviour. The base class's step and arrival callbacks read it to
 * choose what happens next, and the work and rest methods change it. A typical loop goes
 * GoingToAssignedRoom, then InTreatment, then a rest phase (GoingToStaffRoom and
 * RestingInStaffRoom, or RestingByWalking), then back to GoingToAssignedRoom when RestComplete
 * runs. Room moves, room removals and path rebuilds re-aim the current destination according to
 * the state. Leaving ends at the entrance with LeftTheHospital.
 */
using UnityEngine;

/// <summary>
/// A doctor or a nurse: works in the room it is assigned to, treating the patients that come in,
/// loses energy with every treatment and rests (in a staff room, or walking around) when it runs out.
/// Without a room it wanders around the hospital.
/// </summary>
public class Doctor : Staff
{
    /// <summary>
    /// This decides the reported PersonType and which rooms accept the doctor, since AssignToRoom
    /// requires room.DoctorIsNurse to match it.
    /// </summary>
    public bool IsNurse;

    public DoctorState CurrentDoctorState = DoctorState.Inactive;

    public override PersonType PersonType
    {
        get { return IsNurse ? PersonType.Nurse : PersonType.Doctor; }
    }

    public override int GetPortraitIndex()
    {
        return DoctorContainer.GetPortraitIndex(Gender, IsNurse, ModelVariation, Name);
    }

    public override string GetShortDescription()
    {
        switch (CurrentDoctorState)
        {
            case DoctorState.GoingToAssignedRoom:
                return LocalizationManager.GetText("STAFF_STATUS_DOC_GOINGTOROOM_TEXT");
            case DoctorState.RestingInStaffRoom:
                return LocalizationManager.GetText("STAFF_STATUS_RESTING_STAFF_TEXT");
            case DoctorState.RestingByWalking:
                return LocalizationManager.GetText("STAFF_STATUS_RESTING_WALKING_TEXT");
            case DoctorState.GoingToStaffRoom:
                return LocalizationManager.GetText("STAFF_STATUS_GOING_STAFF_TEXT");
            case DoctorState.Inactive:
                return UIUtil.GetColoredText(Constants.HexColorRed, LocalizationManager.GetText("STAFF_STATUS_DOC_NOTASSIGNED_TEXT"));
            default:
                return LocalizationManager.GetText("STAFF_STATUS_WORKING_TEXT");
        }
    }

    #region work

    /// <summary>
    /// The result of the doctor's skill roll for one treatment: the patient's health gain.
    /// </summary>
    public int SkillCheck()
    {
        int skill = GetTotalSkill();
        // The upper bound of integer Random.Range is exclusive, so skill + 1 keeps the full skill
        // reachable. A skill of 7 rolls 3 to 7; a skill of 0 always rolls 0.
        return Random.Range(skill / 2, skill + 1);
    }

    /// <summary>
    /// The result of the doctor's charisma roll for one treatment: the patient's happiness gain.
    /// </summary>
    public int CharismaCheck()
    {
        int charisma = GetTotalCharisma();
        // Same range rule as SkillCheck: a charisma of 5 rolls 2 to 5.
        return Random.Range(charisma / 2, charisma + 1);
    }

    /// <summary>
    /// Called by the assigned room when a treatment ends: each treatment costs energy and happiness.
    /// </summary>
    public void TreatedPatientAtRoom()
    {
        // Each treatment costs exactly one energy point.
        EnergyGained(-1);
        CheckHappinessLoss();
    }

    protected override void CheckHappinessLoss()
    {
        Happiness -= 1;
    }

    public void GoToAssignedRoom()
    {
        // With no room assigned, the call does nothing and the state stays as it was.
        if (AssignedRoom == null)
        {
            return;
        }

        CurrentDoctorState = DoctorState.GoingToAssignedRoom;
        CurrentTargetRoom = AssignedRoom;
        // The doctor walks to the room's exit first; ArrivedAtTreatmentRoom then sends it on to
        // the room's doctor cell.
        CurrentDestination = AssignedRoom.RoomExit;
    }

    public override void AssignToRoom(Room room, RoomStaffSlot preferredSlot = null)
    {
        // A room that needs no doctor, or needs the other kind of staff, is silently ignored and
        // the old assignment stays.
        if (room != null && room.RequiresDoctor && room.DoctorIsNurse == IsNurse)
        {
            base.AssignToRoom(room, preferredSlot);
            GoToAssignedRoom();
        }
    }

    public override void BecomeInactive()
    {
        base.BecomeInactive();
        // The state is set after the base call, so the doctor ends up Inactive whatever the base
        // call does.
        CurrentDoctorState = DoctorState.Inactive;
    }

    public override void LeaveRoomAndHospital()
    {
        base.LeaveRoomAndHospital();
        FinishPropInteraction();
        CurrentTargetRoom = null;
        // Leaving is the state IsFired reports, and ArrivedAtDestination turns arrival at the
        // entrance into LeftTheHospital.
        CurrentDoctorState = DoctorState.Leaving;
        CurrentDestination = Hospital.Instance.HospitalEntrance;
    }

    public override bool IsFired()
    {
        return CurrentDoctorState == DoctorState.Leaving;
    }

    #endregion

    #region steps

    protected override void IdleStep()
    {
        base.IdleStep();

        if (CurrentDoctorState == DoctorState.Inactive)
        {
            WanderingUpdateStep();
        }
        else if (CurrentDoctorState == DoctorState.GoingToAssignedRoom && CurrentDestination == null)
        {
            GoToAssignedRoom();
        }
        else
        {
            CheckWalkingRestFinished();
        }
    }

    protected override void WalkingStep()
    {
        base.WalkingStep();
        CheckWalkingRestFinished();
    }

    private void CheckWalkingRestFinished()
    {
        // Walking rest ends only when all three conditions hold. RestComplete then switches the
        // doctor back to GoingToAssignedRoom.
        if (CurrentDoctorState == DoctorState.RestingByWalking &&
            WalkingRestTimer != null &&
            WalkingRestTimer.HasFinished)
        {
            RestComplete();
        }
    }

    protected override void ArrivedAtTreatmentRoom()
    {
        if (CurrentTargetRoom == null)
        {
            return;
        }

        // Already standing in one of the target room's cells means the doctor is inside, so the
        // interaction starts right away. Otherwise the doctor is at the exit and is sent on to the
        // doctor cell.
        if (CurrentCell.OwningRoomId == CurrentTargetRoom.ItemId)
        {
            BeginRoomInteraction();
        }
        else if (CurrentTargetRoom == AssignedRoom)
        {
            // While its own room is being relocated, the doctor keeps its current destination and
            // waits.
            if (!CurrentTargetRoom.IsBeingRelocated)
            {
                CurrentDestination = CurrentTargetRoom.DoctorTargetCell;
            }
        }
        else if (CurrentDoctorState == DoctorState.GoingToStaffRoom)
        {
            CurrentDestination = CurrentTargetRoom.DoctorTargetCell;
        }
    }

    public override void BeginRoomInteraction()
    {
        base.BeginRoomInteraction();

        // Arriving in a staff room turns into resting there. Arriving in the assigned room starts
        // treatment. Any other room leaves the state unchanged.
        if (CurrentDoctorState == DoctorState.GoingToStaffRoom)
        {
            CurrentDoctorState = DoctorState.RestingInStaffRoom;
        }
        else if (CurrentTargetRoom == AssignedRoom)
        {
            CurrentDoctorState = DoctorState.InTreatment;
        }
    }

    public override void ArrivedAtDestination()
    {
        base.ArrivedAtDestination();

        if (CurrentDoctorState == DoctorState.Leaving)
        {
            LeftTheHospital();
        }
        else if (CurrentDoctorState == DoctorState.RestingByWalking)
        {
            // A walking rest is a chain of random destinations, one after another, until
            // CheckWalkingRestFinished ends it.
            CurrentDestination = NewRandomDestination();
        }
    }

    #endregion

    #region rest

    /// <summary>
    /// A doctor leaves for rest from work only, once the patients in its room are treated.
    /// </summary>
    public override bool CanRest()
    {
        if (!base.CanRest())
        {
            return false;
        }

        // Only a doctor at work or on its way to work can start a rest. Resting, leaving and
        // unassigned doctors cannot.
        if (CurrentDoctorState != DoctorState.InTreatment && CurrentDoctorState != DoctorState.GoingToAssignedRoom)
        {
            return false;
        }

        // A doctor whose room is mid-treatment must wait for the treatment to end.
        return AssignedRoom == null || !AssignedRoom.IsCurrentlyTreatingPatient;
    }

    public override void RestComplete(bool fullyRested = true)
    {
        // The state is set before the base call, so the base rest logic already sees the doctor
        // heading back to work.
        CurrentDoctorState = DoctorState.GoingToAssignedRoom;
        base.RestComplete(fullyRested);
    }

    public override void StartedWalkingRest()
    {
        CurrentDoctorState = DoctorState.RestingByWalking;
    }

    public override void StartedGoingToStaffRoom()
    {
        CurrentDoctorState = DoctorState.GoingToStaffRoom;
    }

    #endregion

    #region room and prop changes

    public override void CurrentRoomMoved()
    {
        if (CurrentTargetRoom == null)
        {
            return;
        }

        if (CurrentDoctorState == DoctorState.InTreatment ||
            CurrentDoctorState == DoctorState.RestingInStaffRoom)
        {
            // A doctor inside the moved room is put on the room's new doctor cell and reposted
            // there without walking.
            CurrentCell = CurrentTargetRoom.DoctorTargetCell;
            CurrentDestination = null;
            CurrentPersonState = PersonState.RoomInteracting;
            PositionModelForRoomInteraction();
        }
        else if (CurrentDoctorState == DoctorState.GoingToAssignedRoom ||
                 CurrentDoctorState == DoctorState.GoingToStaffRoom)
        {
            // A doctor still on its way is sent to the moved room's new exit.
            CurrentDestination = CurrentTargetRoom.RoomExit;
        }
    }

    public override void CurrentRoomRemoved()
    {
        // Removal of the assigned room is not handled here; only a target such as a staff room is
        // dropped.
        if (CurrentTargetRoom == null || CurrentTargetRoom == AssignedRoom)
        {
            return;
        }

        CurrentDestination = null;
        CurrentTargetRoom = null;

        if (CurrentDoctorState == DoctorState.RestingInStaffRoom ||
            CurrentDoctorState == DoctorState.GoingToStaffRoom)
        {
            // A doctor that lost its staff room looks for a new place to rest.
            GoToRest();
        }
    }

    public override void RemakePath()
    {
        base.RemakePath();

        if (CurrentDoctorState == DoctorState.GoingToAssignedRoom ||
            CurrentDoctorState == DoctorState.GoingToStaffRoom)
        {
            // just keep heading towards our destination
            CurrentDestination = CurrentDestination;
        }
        else if (CurrentDoctorState == DoctorState.RestingByWalking ||
                 CurrentDoctorState == DoctorState.Inactive)
        {
            // A doctor that wanders instead of heading somewhere picks a fresh random target after
            // the path is rebuilt.
            CurrentDestination = NewRandomDestination();
        }
        else if (CurrentDoctorState == DoctorState.Leaving)
        {
            CurrentDestination = Hospital.Instance.HospitalEntrance;
        }
    }

    // doctors use no props
    public override void CurrentPropMoved()
    {
        CancelPropInteraction();
    }

    public override void CurrentPropRemoved()
    {
        CancelPropInteraction();
    }

    #endregion

    public enum DoctorState
    {
        Inactive = 0,
        GoingToAssignedRoom = 1,
        InTreatment = 2,
        GoingToStaffRoom = 3,
        RestingInStaffRoom = 4,
        RestingByWalking = 5,
        /// <summary>
        /// Leaving also means fired, as IsFired shows.
        /// </summary>
        Leaving = 6,
    }
}
