using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Saved state of a patient: illness and class, health, where he is in his visit (state, rooms
/// visited, queue position), the special illness's manual cure progress, needs, thoughts and VIP
/// data. A patient waiting in the city (special patient generator, ambulance) is a container too:
/// Init readies it for admission, CreatePatientFromContainer makes the patient.
/// </summary>
public class PatientContainer : PersonContainer
{
    private const float StartingHappinessMin = 60f;
    private const float StartingHappinessMax = 80f;
    private const float StartingHealthSpread = 5f;

    [JsonProperty("illness")]
    public IllnessType IllnessType;

    [JsonProperty("class")]
    public PatientClass PatientClass;

    [JsonProperty("subclass")]
    public PatientSubClass PatientSubClass;

    [JsonProperty("health")]
    public float Health;

    [JsonProperty("state")]
    public Patient.PatientState State = Patient.PatientState.AwaitingAdmission;

    [JsonProperty("queue_pos", NullValueHandling = NullValueHandling.Ignore)]
    public int? QueuePosition;

    [JsonProperty("level_admitted", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public int LevelAdmitted;

    [JsonProperty("visited_rooms", NullValueHandling = NullValueHandling.Ignore)]
    public List<RoomType> VisitedRooms;

    [JsonProperty("treatments", NullValueHandling = NullValueHandling.Ignore)]
    public List<TreatmentType> TreatmentsReceived;

    [JsonProperty("symptoms", NullValueHandling = NullValueHandling.Ignore)]
    public List<SpecialSymptomType> SpecialSymptoms;

    [JsonProperty("treatment", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public TreatmentType CurrentTreatment;

    [JsonProperty("cured_ok", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public bool IsCuredSuccessfully;

    [JsonProperty("special_finished", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public bool SpecialPatientFinished;

    [JsonProperty("leave_time", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public long HospitalLeaveTime;

    [JsonProperty("needs", NullValueHandling = NullValueHandling.Ignore)]
    public Dictionary<PatientNeedType, float> Needs;

    [JsonProperty("sated_needs", NullValueHandling = NullValueHandling.Ignore)]
    public List<PatientNeedType> SatedNeeds;

    [JsonProperty("sated_ok_needs", NullValueHandling = NullValueHandling.Ignore)]
    public List<PatientNeedType> SatedSuccessfullyNeeds;

    [JsonProperty("thoughts", NullValueHandling = NullValueHandling.Ignore)]
    public List<ThoughtType> Thoughts;

    [JsonProperty("vip", NullValueHandling = NullValueHandling.Ignore)]
    public PatientVipDataContainer VipData;

    [JsonConstructor]
    public PatientContainer()
    {
    }

    public PatientContainer(Patient patient) : base(patient)
    {
        if (patient == null)
        {
            return;
        }

        Name = patient.Name;
        Gender = patient.Gender;
        IllnessType = patient.Illness.IllnessType;
        PatientClass = patient.PatientClass;
        PatientSubClass = patient.PatientSubClass;
        Health = patient.Health;
        State = patient.CurrentPatientState;
        LevelAdmitted = patient.LevelAdmitted;
        if (patient.CurrentTargetRoom != null)
        {
            // -1 (in the room, out of its queue) sorts before the queued patients on loading
            QueuePosition = patient.CurrentTargetRoom.GetPersonQueuePosition(patient);
        }
        VisitedRooms = new List<RoomType>(patient.VisitedRooms);
        TreatmentsReceived = new List<TreatmentType>(patient.TreatmentsReceived);
        SpecialSymptoms = new List<SpecialSymptomType>(patient.SpecialSymptoms);
        CurrentTreatment = patient.CurrentTreatment;
        IsCuredSuccessfully = patient.IsCuredSuccessfully;
        SpecialPatientFinished = patient.SpecialPatientFinished;
        if (patient.HospitalLeaveTime != null)
        {
            HospitalLeaveTime = TimeManager.DateTimeToUnixTimeStamp(patient.HospitalLeaveTime.EndTime);
        }

        if (patient.NeedController != null)
        {
            Needs = new Dictionary<PatientNeedType, float>();
            SatedNeeds = new List<PatientNeedType>();
            SatedSuccessfullyNeeds = new List<PatientNeedType>();
            foreach (KeyValuePair<PatientNeedType, PatientNeedController.PatientNeedHolder> need in patient.NeedController.PatientNeeds)
            {
                Needs[need.Key] = need.Value.Value;
                if (need.Value.IsSated)
                {
                    SatedNeeds.Add(need.Key);
                }
                if (need.Value.IsSatedSuccessfully)
                {
                    SatedSuccessfullyNeeds.Add(need.Key);
                }
            }
        }

        Thoughts = new List<ThoughtType>(patient.PatientThoughts);
        if (patient.VipData != null)
        {
            VipData = new PatientVipDataContainer(patient.VipData);
        }
    }

    /// <summary>
    /// Readies a newly generated patient for admission: starting health and happiness, the level he
    /// came at, and a special patient's time in the hospital.
    /// </summary>
    public void Init()
    {
        ItemId = -1;
        Illness illness = IllnessManager.GetIllnessByType(IllnessType);
        if (illness != null)
        {
            Health = illness.AverageStartingHealth + Random.Range(-StartingHealthSpread, StartingHealthSpread);
        }
        Happiness = (int)Random.Range(StartingHappinessMin, StartingHappinessMax);
        LevelAdmitted = PlayerProfile.CurrentPlayer.Level;
        State = Patient.PatientState.AwaitingAdmission;
        if (IllnessManager.IsIllnessTypeSpecial(IllnessType) && HospitalLeaveTime == 0)
        {
            HospitalLeaveTime = TimeManager.DateTimeToUnixTimeStamp(TimeManager.GetFutureDateTime(SpecialPatientGenerator.SpecialPatientHospitalTime));
        }
    }

    /// <summary>
    /// Makes the patient. A loaded patient is added to the hospital and picks his visit up where it
    /// was saved; a new one is left for the caller to enter the hospital.
    /// </summary>
    public Patient CreatePatientFromContainer(bool loading)
    {
        Patient patient = PersonManager.NewPatient(this);
        if (patient == null)
        {
            return null;
        }

        InitPerson(patient);
        if (loading)
        {
            PersonManager.AddPatient(patient);
            RestorePatientState(patient);
        }
        return patient;
    }

    public override void InitPerson(Person person)
    {
        base.InitPerson(person);
        Patient patient = person as Patient;
        if (patient == null)
        {
            return;
        }

        // a loaded id must not be handed out again to a new person
        if (ItemId >= Person.IdGenerator)
        {
            Person.IdGenerator = ItemId + 1;
        }

        patient.Illness = IllnessManager.GetIllnessByType(IllnessType);
        patient.PatientClass = PatientClass;
        patient.PatientSubClass = PatientSubClass;
        patient.Health = Health;
        patient.LevelAdmitted = LevelAdmitted;
        patient.CurrentPatientState = State;
        patient.VisitedRooms = VisitedRooms != null ? new HashSet<RoomType>(VisitedRooms) : new HashSet<RoomType>();
        patient.TreatmentsReceived = TreatmentsReceived != null ? new List<TreatmentType>(TreatmentsReceived) : new List<TreatmentType>();
        patient.SpecialSymptoms = SpecialSymptoms != null ? new List<SpecialSymptomType>(SpecialSymptoms) : new List<SpecialSymptomType>();
        patient.CurrentTreatment = CurrentTreatment;
        patient.IsCuredSuccessfully = IsCuredSuccessfully;
        patient.SpecialPatientFinished = SpecialPatientFinished;
        if (HospitalLeaveTime > 0)
        {
            patient.HospitalLeaveTime = new TimeObject(TimeManager.Now, TimeManager.UnixTimeStampToDateTime(HospitalLeaveTime));
        }
        if (Thoughts != null)
        {
            patient.PatientThoughts.AddRange(Thoughts);
        }
        if (VipData != null && patient.VipData != null)
        {
            VipData.InitVipData(patient.VipData);
        }

        patient.InitNeeds();
        if (Needs != null)
        {
            foreach (KeyValuePair<PatientNeedType, float> need in Needs)
            {
                patient.SetNeedValue(need.Key, need.Value);
            }
        }
        if (SatedNeeds != null)
        {
            for (int i = 0; i < SatedNeeds.Count; i++)
            {
                patient.SateNeed(SatedNeeds[i], SatedSuccessfullyNeeds != null && SatedSuccessfullyNeeds.Contains(SatedNeeds[i]));
            }
        }
    }

    /// <summary>
    /// A queued or treated patient rejoins his room's queue (patients are loaded in queue order, the
    /// treated first), one queued at a vending machine rejoins its queue, a leaving one walks out,
    /// the cured go on idling; the rest wait, and get blocked again if they have to be.
    /// </summary>
    private void RestorePatientState(Patient patient)
    {
        Room room = patient.CurrentTargetRoom;
        Prop prop = patient.CurrentTargetProp;
        patient.CurrentTargetRoom = null;
        patient.CurrentTargetProp = null;

        switch (State)
        {
            case Patient.PatientState.Queued:
            case Patient.PatientState.RoomInteracting:
                if (room != null && patient.EnqueueAtRoom(room, -1))
                {
                    return;
                }
                if (room == null && prop != null && prop.IsQueueable && patient.EnqueueForProp(prop))
                {
                    return;
                }
                break;
            case Patient.PatientState.AwaitingAdmission:
            case Patient.PatientState.CuredIdle1:
            case Patient.PatientState.CuredIdle2:
                return;
            case Patient.PatientState.Leaving:
                patient.CurrentDestination = Hospital.Instance.HospitalEntrance;
                return;
        }

        patient.CurrentPatientState = patient.HasBeenAdmitted() || patient.IsIllnessSpecial
            ? Patient.PatientState.Waiting
            : Patient.PatientState.AwaitingAdmission;
    }
}
