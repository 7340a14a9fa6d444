using UnityEngine;

/// <summary>
/// The world model of a patient: old patients walk slower, a patient walking onto a really filthy
/// cell makes a disgusted face, and in a room he sits down where the doctor sits too.
/// </summary>
public class PatientModelController : PersonModelController
{
    private const float OldPatientSpeedModifier = 0.7f;

    private GridCell lastDisgustedCell;

    public override float GetMovementSpeedModifier()
    {
        Patient patient = Person as Patient;
        if (patient != null && (patient.IsWalkerGrandma() || patient.IsWheelchairGrandpa()))
        {
            return OldPatientSpeedModifier;
        }
        return base.GetMovementSpeedModifier();
    }

    protected override void Walk()
    {
        GridCell cell = Person != null ? Person.CurrentCell : null;
        if (cell != null && cell != lastDisgustedCell && cell.IsReallyFilthy && CharAnimation.GetClip("DisgustedWalk") != null)
        {
            lastDisgustedCell = cell;
            PlayAnimation("DisgustedWalk");
            ChangeAnimationState(PersonAnimState.PATIENT_DISGUSTED_WALK);
            return;
        }
        base.Walk();
    }

    protected override void InteractWithRoom()
    {
        if (IsInSittingDownRoom())
        {
            SitDown();
        }
        oneShotAnimDone = true;
    }

    protected override void InteractWithRoomLoop()
    {
        if (IsInSittingDownRoom())
        {
            SittingDownLoop();
        }
        else
        {
            StandingIdleLoop();
        }
        oneShotAnimDone = true;
    }

    private bool IsInSittingDownRoom()
    {
        return Person != null && Person.CurrentTargetRoom != null
            && DoctorModelController.SittingDownRooms.Contains(Person.CurrentTargetRoom.RoomType);
    }
}
