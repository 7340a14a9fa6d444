/// <summary>
/// Tracks one ambulance's mission and timer: SendForPatient or SendForGroup fills the slot and
/// starts ReturnTime, and UpdateStep, called repeatedly, acts once that time has passed. A single
/// patient is created and entered into the hospital, then kept as TrackedPatient, which holds the
/// slot until Reset; a group is admitted, and the slot then refuels for the group's recover time
/// before FinishRefueling frees it. The slot is free only when no container, tracked patient or
/// group is set.
/// </summary>
public class AmbulanceSlot
{
    public TimeObject ReturnTime;

    public PatientContainer TargetContainer;
    public CityPatientGroup CityPatientGroup;
    public int PatientMapIndex;

    public Patient TrackedPatient;

    public PatientClass SlotType;

    public bool IsRefuelling;

    public AmbulanceSlot(PatientClass slotType)
    {
        SlotType = slotType;
        TrackedPatient = null;
        TargetContainer = null;
        ReturnTime = null;
        CityPatientGroup = null;
        PatientMapIndex = -1;
    }

    public bool IsAvailable
    { get { return TargetContainer == null && TrackedPatient == null && CityPatientGroup == null; } }

    public bool IsTrackingPatient
    { get { return TrackedPatient != null; } }

    /// <summary>
    /// Reuses the existing TimeObject when there is one instead of allocating a new timer.
    /// </summary>
    public void InitReturnTime(float missionDuration)
    {
        var dateTime = TimeManager.GetFutureDateTime(missionDuration);
        if (ReturnTime == null)
            ReturnTime = new TimeObject(TimeManager.Now, dateTime);
        else
            ReturnTime.InitTimer(TimeManager.Now, dateTime);
    }

    public void UpdateStep()
    {
        if (!CanReturn())
            return;
       
        // Refuelling is checked first because a refuelling slot still holds its CityPatientGroup
        // and would otherwise admit the group again.
        if (IsRefuelling)
        {
            FinishRefueling();
            return;
        }

        if (TargetContainer != null)
            ReturnWithPatient();
        else if (CityPatientGroup != null)
            ReturnWithGroup();
    }

    private bool CanReturn()
    {
        if (IsAvailable)
        {
            return false;
        }

        return ReturnTime != null && ReturnTime.HasFinished;
    }

    public void FinishRefueling()
    {
        CityPatientGroup = null;
        IsRefuelling = false;
    }

    public Patient ReturnWithPatient()
    {
        Patient patient = null;
        if (TargetContainer != null)
        {
            TargetContainer.Init();
            patient = TargetContainer.CreatePatientFromContainer(false);
            patient.EnterHospital();
            PersonManager.AddPatient(patient);
            TrackedPatient = patient;
            
            // reset map tracking stuff
            PatientMapIndex = -1;
        }
        // Cleared even when no container was set, leaving TrackedPatient as the only hold on the
        // slot.
        TargetContainer = null;

        // reset alert if needed
        HospitalAlertManager.Instance.CheckAmbulanceAlert();

        return patient;
    }

    // mission creation
    public void SendForPatient(PatientContainer container, int mapIndex)
    {
        if (container == null)
            return;

        TargetContainer = container;
        int patientCollectingTime = SpecialPatientGenerator.GetPatientCollectionTime(TargetContainer);
        PatientMapIndex = mapIndex;
        InitReturnTime(patientCollectingTime);
        HospitalAlertManager.Instance.CheckAmbulanceAlert();
    }

    // group collecting mission creation
    public void SendForGroup(CityPatientGroup group)
    {
        // The group's ReturnTime is used as the mission duration in seconds.
        CityPatientGroup = group;
        InitReturnTime(group.ReturnTime);
    }

    public void ReturnWithGroup()
    {
        PatientGenerator.Instance.AdmitPatientGroup(CityPatientGroup);
        InitReturnTime(CityPatientGroup.AmbulanceRecoverTime);
        IsRefuelling = true;
    }

    /// <summary>
    /// Returns the slot to its constructed state, except that SlotType and IsRefuelling are kept.
    /// </summary>
    public void Reset()
    {
        TrackedPatient = null;
        TargetContainer = null;
        ReturnTime = null;
        CityPatientGroup = null;
        PatientMapIndex = -1;
    }
}
