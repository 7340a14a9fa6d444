/*
 * Tracks the player's part in a timed city event. Server data fills the shared static state, or in
 * local debug play generated dummy data does. While the player is registered and the event is
 * active, cured patients and given items add to the score. Replies for the leaderboard,
 * registration and calendar are stored and passed on to the city events panel. CityEventGoal holds
 * one goal, which targets an illness or a warehouse item, and supplies its name, description and
 * sprite for display. InitFromServer sets CurrentEvent before it applies goal scores and tiers,
 * because both attach to that event.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Newtonsoft.Json;

[System.Serializable]
public class CityEventGoal
{
    /// <summary>
    /// The goal targets an illness when this is not None. Every display method checks it before
    /// TargetItem, so the illness wins if both are set.
    /// </summary>
    public IllnessType TargetIllness;
    public WarehouseItemType TargetItem;
    public int GoalValue;

    /// <summary>
    /// Counts how many times the player has scored this goal. InitFromServer sets it from the
    /// server's per-goal scores.
    /// </summary>
    public int TimesScored;

    /// <summary>
    /// Both targets default to their none values, so a goal built with only a value targets nothing
    /// and the display getters return empty strings or null.
    /// </summary>
    public CityEventGoal(int value, IllnessType illnessType = IllnessType.None, WarehouseItemType itemType = WarehouseItemType.NONE)
    {
        this.GoalValue = value;
        this.TargetIllness = illnessType;
        this.TargetItem = itemType;

        this.TimesScored = 0;
    }

    public bool IsIllnessTargeted(IllnessType illness)
    {
        // A None target never matches, even when the argument is IllnessType.None itself.
        if(this.TargetIllness == IllnessType.None)
        {
            return false;
        }

        return this.TargetIllness == illness;
    }

    public bool IsItemTargeted(WarehouseItemType item)
    {
        // Items follow the same rule: a NONE target matches nothing, including NONE.
        if(this.TargetItem == WarehouseItemType.NONE)
        {
            return false;
        }

        return this.TargetItem == item;
    }

    /// <summary>
    /// Illness goals always return false here. Item goals return true only while the player's
    /// warehouse holds at least one of the target item.
    /// </summary>
    public bool CanPerformGoalAction()
    {
        if(this.TargetIllness != IllnessType.None)
        {
            return false;
        }
        else
        {
            if(this.TargetItem != WarehouseItemType.NONE)
            {
                int stocks = Warehouse.PlayerWarehouse.GetItemStocks(this.TargetItem);
                return (stocks > 0);
            }
        }

        return false;
    }

    /// <summary>
    /// Returns an empty string when the goal targets neither an illness nor an item.
    /// </summary>
    public string GetGoalName()
    {
        string s = string.Empty;

        if(this.TargetIllness != IllnessType.None)
        {
            Illness illnessDef = IllnessManager.GetIllnessByType(this.TargetIllness);
            s = illnessDef.Name;
        }
        else
        {
            if (this.TargetItem != WarehouseItemType.NONE)
            {
                s = WarehouseItemDefinition.GetItemName(this.TargetItem);
            }
        }

        return s;
    }

    public string GetGoalDesc()
    {
        string text = string.Empty;
        string s = string.Empty;

        if (this.TargetIllness != IllnessType.None)
        {
            // The target's display name is placed wherever the localized template has its {0}
            // placeholder.
            text = LocalizationManager.GetText("UI_EVENTS_PATIENTS_TASK_DESC");
            Illness illnessDef = IllnessManager.GetIllnessByType(this.TargetIllness);
            s = string.Format(text, illnessDef.Name);
        }
        else
        {
            if (this.TargetItem != WarehouseItemType.NONE)
            {
                text = LocalizationManager.GetText("UI_EVENTS_ITEMS_TASK_DESC");
                s = string.Format(text, WarehouseItemDefinition.GetItemName(this.TargetItem));
            }
        }

        return s;
    }

    public Sprite GetGoalSprite()
    {
        // Stays null when the goal has no target.
        Sprite s = null;

        if (this.TargetIllness != IllnessType.None)
        {
            s = ResourcesManager.Instance.GetIllnessPortrait(this.TargetIllness);
        }
        else
        {
            if (this.TargetItem != WarehouseItemType.NONE)
            {
                s = WarehouseItemDefinition.GetItemSprite(this.TargetItem);
            }
        }

        return s;
    }
}

/// <summary>
/// Holds all event state in static fields, so the whole game shares one event and Clear is the way
/// to reset it.
/// </summary>
public class CityEventManager
{
    #region static funcs and vars

    public static CityEvent CurrentEvent;
    /// <summary>
    /// Rewards are keyed by an int; the dummy data uses the keys 0, 5, 15 and 25.
    /// </summary>
    public static Dictionary<int, SupportGiftContainer> Rewards;

    public static int CurrentEventScore;
    public static bool IsParticipatingInEvent;
    public static bool CanRegisterForEvent;
    public static int EntryFee;

    public static GetLeaderboardResponseData CurrentEventLeaderboard = null;

    public static GetEventCalendarResponseData EventCalendar = null;

    /// <summary>
    /// Counts down the seconds to the next server request while no event is running. Only
    /// UpdateStep changes it, and it restarts at 30.
    /// </summary>
    private static float eventRefreshTimer;

    public static void Init()
    {
        // Dummy data is used only when playing locally with debug on. Other local play leaves the
        // event state as it is.
        if(GameStateManager.LocalPlay && HossimSettings.IsDebug)
        {
            CreateDummyEvents();

            IsParticipatingInEvent = false;
            CanRegisterForEvent = true;
            EntryFee = 1000;
            CurrentEventScore = 0;

            Rewards = CreateDummyRewards();
        }

        // Starting at 30 makes the first refresh request wait 30 seconds of updates after Init.
        eventRefreshTimer = 30;
    }

    public static void Clear()
    {
        EventCalendar = null;
        CurrentEventLeaderboard = null;
        CurrentEvent = null;
        Rewards = null;

        CurrentEventScore = 0;
        IsParticipatingInEvent = false;
        CanRegisterForEvent = false;
        // EntryFee returns to 1000, the same value the debug Init uses, not to zero.
        EntryFee = 1000;
    }

    public static void InitFromServer(GetCurrentEventResponseData eventData)
    {
        // A null reply leaves every field as it was.
        if(eventData == null)
        {
            return;
        }
        
        // Without an active event the previous CurrentEvent is kept, while the flags and the score
        // below are still overwritten.
        if(eventData.ActiveEvent != null)
        {
            CurrentEvent = eventData.ActiveEvent.CreateEvent();
        }

        IsParticipatingInEvent = eventData.IsParticipatingInEvent;
        CanRegisterForEvent = eventData.CanRegisterForEvent;
        EntryFee = eventData.EntryFee;
        CurrentEventScore = eventData.ActiveEventScore;

        // Set the times scored values for this player.
        if(eventData.GoalScores != null && CurrentEvent != null)
        {
            // Scores are matched to goals by index. Goals beyond the end of the reply's array get
            // zero, and extra array entries are ignored; for example, 4 goals with scores {3, 1}
            // get 3, 1, 0, 0.
            for (int i = 0; i < CurrentEvent.Goals.Count; i++)
            {
                int scored = 0;
                if(i < eventData.GoalScores.Length)
                {
                    scored = eventData.GoalScores[i];
                }
                else
                {
                    scored = 0;
                }

                CurrentEvent.Goals[i].TimesScored = scored;
            }
        }

        // Set the rewards.
        if(eventData.RankingRewards != null)
        {
            // A null rewards field keeps the rewards already held.
            Rewards = eventData.RankingRewards;
        }

        if(eventData.GoalTiers != null)
        {
            // The tiers are dropped when there is no current event to hold them.
            if(CurrentEvent != null)
            {
                CurrentEvent.GoalTiers = eventData.GoalTiers;
            }
        }
    }

    // DEBUG dummy event creator
    public static void CreateDummyEvents()
    {
        // MonFri event to run first 5 days of the week.
        System.DayOfWeek day = TimeManager.Today.DayOfWeek;
        // Moves Today to this week's Monday using DayOfWeek numbers, where Sunday is 0 and Monday
        // is 1. A Wednesday (3) gives 1 - 3 = -2 days, while a Sunday gives +1, the following day.
        DateTime monday = TimeManager.Today.AddDays((int)DayOfWeek.Monday - (int)day);

        // Monday plus 5 days lands on Saturday. That point ends the weekday event and starts the
        // weekend event.
        DateTime friday = monday.AddDays(5);
        // Lies six and a half days after that Monday.
        DateTime endAt = monday.AddDays(6).AddHours(12);

        // Weekday event.
        CityEvent weekdayEvent = new CityEvent();
        weekdayEvent.Title = "MonFri Event";
        weekdayEvent.Description = "This is the description of the event running from monday to friday.\n\nEvent description can be long,and can stretch over several lines.";
        weekdayEvent.EventArtType = CityEventArtType.Accident;

        CityEventGoal patientGoal1 = new CityEventGoal(2, IllnessType.CommonCold, WarehouseItemType.NONE);
        // Random.Range with ints excludes the upper bound, so each dummy goal gets 5 to 9 scores.
        patientGoal1.TimesScored = UnityEngine.Random.Range(5, 10);

        weekdayEvent.Goals.Add(patientGoal1);

        CityEventGoal itemGoal2 = new CityEventGoal(5, IllnessType.None, WarehouseItemType.Booster_Antidepressants);
        itemGoal2.TimesScored = UnityEngine.Random.Range(5, 10);

        weekdayEvent.Goals.Add( itemGoal2);

        // This goal targets an illness, Thrombus, not an item.
        CityEventGoal itemGoal3 = new CityEventGoal(10, IllnessType.Thrombus, WarehouseItemType.NONE);
        itemGoal3.TimesScored = UnityEngine.Random.Range(5, 10);

        weekdayEvent.Goals.Add(itemGoal3);

        CityEventGoal patientGoal4 = new CityEventGoal(10, IllnessType.Paranoia, WarehouseItemType.NONE);
        patientGoal4.TimesScored = UnityEngine.Random.Range(5, 10);

        weekdayEvent.Goals.Add(patientGoal4);

        weekdayEvent.EventTimer = new TimeObject(monday, friday);

        weekdayEvent.GoalTiers = new List<CityEventGoalTierContainer>()
        {
            new CityEventGoalTierContainer(15, 5),
            new CityEventGoalTierContainer(25, 10),
            new CityEventGoalTierContainer(50, 20),
            new CityEventGoalTierContainer(120, 30)
        };

        // Weekend event.
        CityEvent weekendEvent = new CityEvent();
        weekendEvent.Title = "Weekend event";
        weekendEvent.Description = "Weekend event running from saturday to sunday";
        weekendEvent.EventTimer = new TimeObject(friday, endAt);
        weekendEvent.EventArtType = CityEventArtType.Epidemic;

        // On Saturday or Sunday the weekend event becomes current, and the weekday timer moves to
        // the following week's Monday-to-Saturday span.
        if ((day == DayOfWeek.Saturday) || (day == DayOfWeek.Sunday))
        {
            CityEventManager.CurrentEvent = weekendEvent;
            weekdayEvent.EventTimer.InitTimer(monday.AddDays(7), friday.AddDays(7));
        }
        else
        {
            CityEventManager.CurrentEvent = weekdayEvent;
        }

        // Event calendar.
        CityEventManager.EventCalendar = new GetEventCalendarResponseData();
        // The calendar entries start one and two weeks from now, and each lasts one week.
        CityEventManager.EventCalendar.Events = new List<CityEventContainer>();

        CityEventContainer nextEvent1 = new CityEventContainer();
        nextEvent1.Name = "Upcoming event #1";

        nextEvent1.Description = "Upcoming event #1 description goes here";
        nextEvent1.StartDate = TimeManager.Now.AddDays(7);
        nextEvent1.EndDate = TimeManager.Now.AddDays(14);

        CityEventManager.EventCalendar.Events.Add(nextEvent1);

        // With an exclusive int upper bound, the Id falls in 1 to 49 and the art type is cast from
        // 1 to 3.
        nextEvent1.Id = UnityEngine.Random.Range(1, 50);
        nextEvent1.EventDetails.EventArtType = (CityEventArtType)UnityEngine.Random.Range(1,4);



        CityEventContainer nextEvent2 = new CityEventContainer();
        nextEvent2.Name = "Upcoming event #1";

        nextEvent2.Description = "Upcoming event #1 description goes here";
        nextEvent2.StartDate = TimeManager.Now.AddDays(14);
        nextEvent2.EndDate = TimeManager.Now.AddDays(21);

        CityEventManager.EventCalendar.Events.Add(nextEvent2);

        nextEvent2.Id = UnityEngine.Random.Range(1, 50);
        nextEvent2.EventDetails.EventArtType = (CityEventArtType)UnityEngine.Random.Range(1, 4);
    }

    /// <summary>
    /// Builds four reward sets keyed 0, 5, 15 and 25. Only the debug path in Init calls it.
    /// </summary>
    private static Dictionary<int, SupportGiftContainer> CreateDummyRewards()
    {
        SupportGiftContainer first = new SupportGiftContainer();

        first.Exp = 1500;
        first.PremiumMoney = 100;
        first.Reputation = 50;

        // Random boxes.
        first.GiftBoxes = new GiftBoxType[] { GiftBoxType.Epic } ;

        SupportGiftContainer second = new SupportGiftContainer();

        second.Exp = 500;
        second.Money = 1000;
        second.Reputation = 15;

        // Random boxes.
        second.GiftBoxes = new GiftBoxType[] { GiftBoxType.Basic, GiftBoxType.Super };


        SupportGiftContainer third = new SupportGiftContainer();

        third.Money = 500;
        third.Reputation = 20;

        // Random boxes.
        third.GiftBoxes = new GiftBoxType[2];
    
        SupportGiftContainer alltheRest = new SupportGiftContainer();

        alltheRest.Money = 150;
        alltheRest.Reputation = 5;

        // No boxes.
        Dictionary<int, SupportGiftContainer> d = new Dictionary<int, SupportGiftContainer>()
        {
            { 0, first},
            { 5, second},
            { 15, third},
            { 25, alltheRest}
        };

        return d;
    } 

    /// <summary>
    /// Does nothing in local play. Online, it counts down only while there is no event or the
    /// current one has finished, and asks the server for fresh data every 30 seconds. Once a
    /// running event is held, the countdown pauses at whatever value it had.
    /// </summary>
    public static void UpdateStep(float deltaTime)
    {
        if(GameStateManager.LocalPlay)
        {
            return;
        }

        // Should request for updated event info.
        if(CityEventManager.CurrentEvent == null || CityEventManager.CurrentEvent.EventTimer.HasFinished)
        {
            eventRefreshTimer -= deltaTime;

            if(eventRefreshTimer <= 0)
            {
                // Request for updated data from the server.
                ServerCommunicator.Instance.RequestCurrentEventData();

                // Reset the timer.
                eventRefreshTimer = 30;
            }
        }
    }

    /// <summary>
    /// Requires all three: the player is registered, an event exists, and that event reports itself
    /// active. The null check comes before IsActive so a missing event is never dereferenced.
    /// </summary>
    public static bool ShouldRespondToPlayerActions()
    {
        if (CityEventManager.IsParticipatingInEvent == false)
        {
            return false;
        }

        if (CityEventManager.CurrentEvent == null)
        {
            return false;
        }

        if (CityEventManager.CurrentEvent.IsActive == false)
        {
            return false;
        }

        return true;
    }

    public static void PatientCured(Patient patient)
    {
        if (patient == null)
        {
            return;
        }

        if (ShouldRespondToPlayerActions() == false)
        {
            return;
        }
       
        // The score grows by the event's value for the patient's illness, and then
        // PlayerCuredIllness updates the event's own record.
        int v = CityEventManager.CurrentEvent.GetIllnessValue(patient.Illness.IllnessType);

        CurrentEventScore += v;

        CityEventManager.CurrentEvent.PlayerCuredIllness(patient.Illness.IllnessType);
    }

    public static void ItemGiven(WarehouseItemType itemType)
    {
        if (CityEventManager.CurrentEvent == null || ShouldRespondToPlayerActions() == false)
        {
            return;
        }

        // Items follow the same pattern: add the event's value for the item to the score, then
        // report the item to the event.
        int v = CityEventManager.CurrentEvent.GetItemValue(itemType);

        CityEventManager.CurrentEventScore += v;

        CityEventManager.CurrentEvent.PlayerGaveItem(itemType);
    }

    public static void RequestLeaderboard()
    {
        // A cached leaderboard is replayed at once without a new request. LeaderboardDataArrived
        // replaces the cache and Clear empties it.
        if(CurrentEventLeaderboard != null)
        {
            CityEventManager.LeaderboardDataArrived(CurrentEventLeaderboard);
            return;
        }

        if(GameStateManager.LocalPlay)
        {
            // Local play has no server, so the panel receives null.
            CityEventManager.LeaderboardDataArrived(null);
        }
        else
        {
            ServerCommunicator.Instance.RequestGetEventLeaderboard();
        }
    }

    public static void LeaderboardDataArrived(GetLeaderboardResponseData data)
    {
        // Stores the data even when it is null, which empties the cache so the next
        // RequestLeaderboard asks again.
        CurrentEventLeaderboard = data;

        // Update the panel if it's visible.
        if(UIController.Instance.CityEventsPanel != null)
        {
            UIController.Instance.CityEventsPanel.LeaderboardDataArrived(data);
        }
    }

    public static void RequestRegisterAsParticipant()
    {
        if (GameStateManager.LocalPlay)
        {
            // Local play fakes the server reply. Success is reported only for a first
            // registration, but the participation flag is set to true either way.
            RegisterEventParticipantResponseData data = new RegisterEventParticipantResponseData();
            data.IsAlreadyRegistered = CityEventManager.IsParticipatingInEvent;

            CityEventManager.IsParticipatingInEvent = true;

            CityEventManager.EventRegistrationResponseArrived(!(data.IsAlreadyRegistered), data);
        }
        else
        {
            ServerCommunicator.Instance.RequestRegisterEventParticipant();
        }
    }

    public static void EventRegistrationResponseArrived(bool success, RegisterEventParticipantResponseData responseData)
    {
        // On failure the participation flag and the leaderboard stay untouched, yet the panel is
        // still notified.
        if (success)
        {
            CityEventManager.IsParticipatingInEvent = success;

            CityEventManager.LeaderboardDataArrived(responseData.Leaderboard);
        }

        UIController.Instance.CityEventsPanel.PlayerRegisteredAsParticipant();
    }

    public static void CurrentEventDataRefreshed(GetCurrentEventResponseData data)
    {
        CityEventManager.InitFromServer(data);
        // Emptying the calendar after each refresh makes ShouldRequestCalendar report true until
        // new calendar data arrives.
        CityEventManager.EventCalendar = null;

        // Throw the data to the panel if its visible.
        UIController.Instance.CityEventsPanel.RefreshEventDataArrived();
    }

    public static void EventCalendarDataArrived(GetEventCalendarResponseData data)
    {
        EventCalendar = data;
        UIController.Instance.CityEventsPanel.EventCalendarArrived();
    }

    /// <summary>
    /// Returns true only while no calendar is held: after Clear, after each event refresh, and
    /// before the first calendar reply.
    /// </summary>
    public static bool ShouldRequestCalendar()
    {
        if (CityEventManager.EventCalendar == null)
        {
            return true;
        }

        return false;
    }

    #endregion


}
