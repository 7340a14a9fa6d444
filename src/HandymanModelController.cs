/// <summary>
/// The world model of a handyman: works with its hands while cleaning a floor cell, fixing a room
/// or restocking at its closet, and sits down to rest in a staff room.
/// </summary>
public class HandymanModelController : PersonModelController
{
    protected override PersonAnimState GetAnimationStateFromPerson()
    {
        Handyman handy = Person as Handyman;
        if (handy != null && !handy.IsStandingUp &&
            handy.CurrentPersonState == Person.PersonState.Idle &&
            handy.CurrentHandymanState == Handyman.HandymanState.CleaningCell)
        {
            return oneShotAnimDone ? PersonAnimState.ROOM_INTERACTING_LOOP : PersonAnimState.ROOM_INTERACTING;
        }

        return base.GetAnimationStateFromPerson();
    }

    protected override void InteractWithRoom()
    {
        if (IsRestingInStaffRoom())
        {
            SitDown();
        }
        else
        {
            PlayAnimation("PushButton");
        }
        oneShotAnimDone = true;
    }

    protected override void InteractWithRoomLoop()
    {
        if (IsRestingInStaffRoom())
        {
            SittingDownLoop();
        }
        else if (ShouldPlayAnimation() && !IsPlayingAnimation())
        {
            PlayAnimation("PushButton");
        }
        oneShotAnimDone = true;
    }

    private bool IsRestingInStaffRoom()
    {
        Staff staff = Person as Staff;
        return staff != null && staff.IsInRestRoom();
    }
}
