using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The patient groups shown on the city map once ambulances are unlocked: a new group of patients
/// with one of the illnesses the hospital can cure turns up whenever the group timer runs out, up to
/// MaxGroups. Sending an ambulance for a group takes it off the map and restarts the timer.
/// </summary>
public class CityPatientGroupManager
{
    private const int MaxGroups = 3;
    private const int MinGroupCount = 3;
    private const int MaxGroupCount = 6;
    private const float NewGroupInterval = 1800f;

    private static CityPatientGroupManager instance = null;

    public static CityPatientGroupManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new CityPatientGroupManager();
            }
            return instance;
        }
    }

    private List<CityPatientGroup> patientGroups = new List<CityPatientGroup>();

    // null until the first group turns up
    private TimeObject newGroupTimer;

    public void Init()
    {
        patientGroups.Clear();
        newGroupTimer = null;
    }

    public void UpdateStep()
    {
        if (PlayerProfile.CurrentPlayer.Level < HossimSettings.AmbulanceUnlockLevel || GameStateManager.IsVisitingHospital)
        {
            return;
        }
        if (patientGroups.Count >= MaxGroups || (newGroupTimer != null && !newGroupTimer.HasFinished))
        {
            return;
        }

        List<IllnessType> illnesses = IllnessManager.GetFullyTreatableIllnesses();
        if (illnesses == null || illnesses.Count == 0)
        {
            return;
        }

        int count = Random.Range(MinGroupCount, MaxGroupCount + 1);
        patientGroups.Add(new CityPatientGroup(count, new List<IllnessType> { illnesses.Choose() }));
        InitNewPatientGroupTimer();
    }

    public void InitNewPatientGroupTimer()
    {
        newGroupTimer = new TimeObject(TimeManager.Now, TimeManager.GetFutureDateTime(NewGroupInterval));
    }

    /// <summary>
    /// The group at the map index, taken off the map when remove is set.
    /// </summary>
    public CityPatientGroup GetPatientGroup(int index, bool remove = false)
    {
        if (index < 0 || index >= patientGroups.Count)
        {
            return null;
        }

        CityPatientGroup group = patientGroups[index];
        if (remove)
        {
            patientGroups.RemoveAt(index);
        }
        return group;
    }
}
