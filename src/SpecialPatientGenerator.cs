using System.Collections.Generic;
using UnityEngine.Analytics;

/// <summary>
/// The patients waiting in the city for a vehicle of the hospital: special patients fetched by
/// ambulances (from AmbulanceUnlockLevel) and VIPs fetched by helicopters (from
/// HelicopterUnlockLevel). Each vehicle is an AmbulanceSlot; the city map shows one waiting patient
/// per slot, by index. Sending a vehicle takes the patient off the map; once the vehicle is back
/// with him a new patient waits at that place.
/// </summary>
public class SpecialPatientGenerator
{
    // seconds a special patient stays in the hospital for his manual cure
    public const float SpecialPatientHospitalTime = 4f * 3600f;

    private const int SpecialCollectionTime = 120;
    private const int VipCollectionTime = 300;
    private const int StartingAmbulanceSlots = 2;
    private const int StartingHelicopterSlots = 1;

    private static SpecialPatientGenerator specialGenerator;
    private static SpecialPatientGenerator vipGenerator;

    public PatientClass GeneratorType;

    private readonly List<AmbulanceSlot> ambulanceSlots = new List<AmbulanceSlot>();

    // one place on the map per slot; null while its patient is being fetched
    private readonly List<PatientContainer> specialPatients = new List<PatientContainer>();

    public SpecialPatientGenerator(PatientClass generatorType)
    {
        GeneratorType = generatorType;
    }

    public static SpecialPatientGenerator GetGenerator(PatientClass generatorType)
    {
        if (specialGenerator == null)
        {
            InitGenerators();
        }
        return generatorType == PatientClass.Vip ? vipGenerator : specialGenerator;
    }

    public static void InitGenerators()
    {
        specialGenerator = new SpecialPatientGenerator(PatientClass.Special);
        vipGenerator = new SpecialPatientGenerator(PatientClass.Vip);
    }

    public static void ClearGenerators()
    {
        specialGenerator = null;
        vipGenerator = null;
    }

    /// <summary>
    /// Seconds a vehicle takes to bring the patient in.
    /// </summary>
    public static int GetPatientCollectionTime(PatientContainer container)
    {
        if (container != null && container.PatientClass == PatientClass.Vip)
        {
            return VipCollectionTime;
        }
        return SpecialCollectionTime;
    }

    /// <summary>
    /// Frees the vehicle that brought the patient in.
    /// </summary>
    public static void SpecialPatientLeftHospital(Patient patient)
    {
        SpecialPatientGenerator generator = GetGenerator(patient.PatientClass == PatientClass.Vip ? PatientClass.Vip : PatientClass.Special);
        for (int i = 0; i < generator.ambulanceSlots.Count; i++)
        {
            if (generator.ambulanceSlots[i].TrackedPatient == patient)
            {
                generator.ambulanceSlots[i].Reset();
            }
        }
        HospitalAlertManager.Instance.CheckAmbulanceAlert();
    }

    /// <summary>
    /// The helicopter is unlocked: the first VIP is flown in at once and the VIP tutorial starts on
    /// him.
    /// </summary>
    public static void HelicopterBecameUnlocked()
    {
        SpecialPatientGenerator generator = GetGenerator(PatientClass.Vip);
        generator.AddStartingSlots();
        AmbulanceSlot slot = generator.GetFirstAvailableSlot();
        if (slot == null)
        {
            return;
        }

        PatientContainer container = generator.CreateNewSpecialPatient();
        container.VipData.IsTutorialVip = true;
        slot.SendForPatient(container, -1);
        slot.ReturnWithPatient();
        TutorialManager.Instance.StartTutorial(TutorialManager.VipTutorial);
    }

    public bool IsGeneratorLocked()
    {
        int unlockLevel = GeneratorType == PatientClass.Vip ? HossimSettings.HelicopterUnlockLevel : HossimSettings.AmbulanceUnlockLevel;
        return PlayerProfile.CurrentPlayer.Level < unlockLevel;
    }

    public void UpdateStep()
    {
        if (IsGeneratorLocked() || GameStateManager.IsVisitingHospital)
        {
            return;
        }

        AddStartingSlots();
        for (int i = 0; i < ambulanceSlots.Count; i++)
        {
            ambulanceSlots[i].UpdateStep();
        }

        // a place whose patient is no longer on the way gets a new one
        for (int i = 0; i < specialPatients.Count; i++)
        {
            if (specialPatients[i] == null && !IsSlotFetchingFromMapIndex(i))
            {
                specialPatients[i] = CreateNewSpecialPatient();
            }
        }
    }

    private void AddStartingSlots()
    {
        int startingSlots = GeneratorType == PatientClass.Vip ? StartingHelicopterSlots : StartingAmbulanceSlots;
        while (ambulanceSlots.Count < startingSlots)
        {
            AddAmbulanceSlot(new AmbulanceSlot(GeneratorType));
        }
        while (specialPatients.Count < ambulanceSlots.Count)
        {
            specialPatients.Add(CreateNewSpecialPatient());
        }
    }

    private bool IsSlotFetchingFromMapIndex(int mapIndex)
    {
        for (int i = 0; i < ambulanceSlots.Count; i++)
        {
            if (ambulanceSlots[i].TargetContainer != null && ambulanceSlots[i].PatientMapIndex == mapIndex)
            {
                return true;
            }
        }
        return false;
    }

    public int GetAmbulanceSlotsCount()
    {
        return ambulanceSlots.Count;
    }

    public AmbulanceSlot GetAmbulanceSlot(int index)
    {
        if (index < 0 || index >= ambulanceSlots.Count)
        {
            return null;
        }
        return ambulanceSlots[index];
    }

    public void AddAmbulanceSlot(AmbulanceSlot slot)
    {
        ambulanceSlots.Add(slot);
    }

    public int GetSpecialPatientsCount()
    {
        return specialPatients.Count;
    }

    public PatientContainer GetSpecialPatient(int index)
    {
        if (index < 0 || index >= specialPatients.Count)
        {
            return null;
        }
        return specialPatients[index];
    }

    /// <summary>
    /// Puts the patient on the first free place of the map, or on a new one.
    /// </summary>
    public void AddSpecialPatient(PatientContainer container)
    {
        int index = specialPatients.IndexOf(null);
        if (index >= 0)
        {
            specialPatients[index] = container;
        }
        else
        {
            specialPatients.Add(container);
        }
    }

    public PatientContainer CreateNewSpecialPatient()
    {
        IllnessType illness = IllnessManager.GetCustomIllnessForClass(GeneratorType);
        PatientSubClass subClass = PatientGenerator.GetRandomPatientSubclass(GeneratorType, PatientGenerator.GetRandomGender());
        return PatientGenerator.CreatePatientContainer(illness, GeneratorType, subClass);
    }

    public bool AvailableSlots()
    {
        return GetFirstAvailableSlot() != null;
    }

    public bool CanSendSpecialRequest()
    {
        return !IsGeneratorLocked() && AvailableSlots();
    }

    /// <summary>
    /// Sends a free vehicle for the patient waiting at the map index.
    /// </summary>
    public void SendSpecialRequest(int index)
    {
        PatientContainer container = GetSpecialPatient(index);
        AmbulanceSlot slot = GetFirstAvailableSlot();
        if (container == null || slot == null)
        {
            return;
        }

        specialPatients[index] = null;
        slot.SendForPatient(container, index);
        Analytics.CustomEvent(GeneratorType == PatientClass.Vip ? AnalyticsManager.SentForVipPatientEvent : AnalyticsManager.SentForSpecialPatientEvent);
    }

    public void SendGroupRequest(CityPatientGroup group)
    {
        AmbulanceSlot slot = GetFirstAvailableSlot();
        if (group == null || slot == null)
        {
            return;
        }
        slot.SendForGroup(group);
    }

    private AmbulanceSlot GetFirstAvailableSlot()
    {
        for (int i = 0; i < ambulanceSlots.Count; i++)
        {
            if (ambulanceSlots[i].IsAvailable)
            {
                return ambulanceSlots[i];
            }
        }
        return null;
    }
}
