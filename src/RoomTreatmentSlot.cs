using UnityEngine;

/// <summary>
/// One treatment place of a room. A person is called into it (InitSlot), is treated once inside
/// (BeginTreatment) for the room's treatment time, and the room treats the person when the timer
/// ends. A patient's treatment can be finished at once for diamonds (the slot's time display).
/// </summary>
public class RoomTreatmentSlot : IInstantTimeAction
{
    public Room Room;
    public Person CurrentPerson;
    public TimeObject SlotTimer;
    public bool IsActive;

    private InstantTimeDisplay timeDisplay;

    public RoomTreatmentSlot(Room room)
    {
        Room = room;
    }

    public bool IsAvailable
    {
        get { return CurrentPerson == null; }
    }

    /// <summary>
    /// Where the slot's time display stands: over the room, side by side for each slot.
    /// </summary>
    public Vector3 SlotDisplayPosition
    {
        get
        {
            int index = Room.TreatmentSlots.IndexOf(this);
            return Room.Position + new Vector3(index * 1.5f, 3f, 0f);
        }
    }

    public void InitSlot(Person person)
    {
        CurrentPerson = person;
        IsActive = false;
        person.CurrentRoomSlot = this;
    }

    public void BeginTreatment()
    {
        if (CurrentPerson == null)
        {
            return;
        }

        IsActive = true;
        ResetSlotTimer();
        TutorialActionManager.RoomTreatmentStarted(Room);

        if (!HossimSettings.IsTesting && timeDisplay == null)
        {
            timeDisplay = PooledResourceManager.Instance.GetTimeDisplayObject();
            timeDisplay.Init(this);
            timeDisplay.transform.position = SlotDisplayPosition;
        }
    }

    public void InitSlotTimer(System.DateTime endTime)
    {
        SlotTimer = new TimeObject(TimeManager.Now, endTime);
    }

    public void ResetSlotTimer()
    {
        InitSlotTimer(TimeManager.GetFutureDateTime(Room.GetTotalTreatmentTime()));
    }

    public void IncreaseSlotTime(float time)
    {
        if (IsActive && SlotTimer != null)
        {
            SlotTimer.IncreaseEndTime(time);
        }
    }

    /// <summary>
    /// While the tutorial holds the room timers, the treatment's end moves on with the time passed.
    /// </summary>
    public void Update(float time)
    {
        if (!IsActive || SlotTimer == null)
        {
            return;
        }

        if (!TutorialActionManager.AreRoomTimersEnabled())
        {
            SlotTimer.IncreaseEndTime(time);
            return;
        }

        if (SlotTimer.HasFinished)
        {
            FinishTreatment(0f);
        }
    }

    private void FinishTreatment(float timeSkipped)
    {
        Person person = CurrentPerson;
        Room.TreatPersonAtRoom(person, timeSkipped);

        // the person normally frees the slot when it leaves the room
        if (CurrentPerson == person)
        {
            ClearSlot();
        }
    }

    public void CancelTreatment()
    {
        Person person = CurrentPerson;
        ClearSlot();
        if (person != null)
        {
            person.CurrentRoomStoppedWorking();
        }
    }

    public void ClearSlot()
    {
        CurrentPerson = null;
        IsActive = false;
        SlotTimer = null;

        if (timeDisplay != null)
        {
            timeDisplay.Delete();
            timeDisplay = null;
        }
    }

    public void DeleteSlot()
    {
        ClearSlot();
    }

    #region IInstantTimeAction

    public void ExecuteInstantAction()
    {
        if (!CanBeInstant())
        {
            return;
        }

        int cost = GetInstantActionCost();
        if (PlayerProfile.CurrentPlayer.Pay(cost, Currency.Premium))
        {
            UIController.Instance.PlayerReceivedPremiumMoney(-cost);
            FinishTreatment(GetRemainingTime());
        }
    }

    public Sprite GetDisplayIcon()
    {
        return RoomDefinition.GetRoomIcon(Room.RoomType);
    }

    public int GetInstantActionCost()
    {
        return PersonManager.GetInstantTreatmentCost(GetRemainingTime());
    }

    public float GetRemainingTime()
    {
        return SlotTimer != null ? SlotTimer.TimeRemaining : 0f;
    }

    public float GetTotalTime()
    {
        return SlotTimer != null ? SlotTimer.Duration : Room.GetTotalTreatmentTime();
    }

    public bool CanBeInstant()
    {
        return IsActive && CurrentPerson is Patient && Room.CanTreatmentBeInstant();
    }

    public bool ShouldDisplayUI()
    {
        return IsActive && !Room.IsBeingRelocated;
    }

    #endregion
}
