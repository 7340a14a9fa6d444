/*
 * Keeps static lists of the patients in the hospital and builds new patients and staff from
 * container data. Each new person gets a pooled scene model and two attached controllers, or dummy
 * controllers in test runs and when no model is available. The special and VIP lists are subsets
 * of the main list. Only AddPatient, RemovePatient and ClearPatients keep them in step, and a
 * patient's place in them is decided when the patient is added. Helpers also map patient
 * subclasses to class, gender, materials and portraits, work out the cost of instant timers, and
 * look up localized labels.
 */
using System.Collections.Generic;
using UnityEngine;

public class PersonManager
{

    /// <summary>
    /// Main list of patients. The special and VIP lists below are filled only when a patient passes
    /// through AddPatient.
    /// </summary>
    public static List<Patient> PatientsInHospital = new List<Patient>();
    public static List<Patient> SpecialPatientsInHospital = new List<Patient>();
    public static List<Patient> VipPatientsInHospital = new List<Patient>();

    public static void AddPatient(Patient patient)
    {
        if (patient == null) return;
        // The duplicate check on the main list also keeps duplicates out of the subset lists.
        // Whether the patient is special or VIP is checked only here, so a later change is not
        // reflected in the subsets.
        if (!PatientsInHospital.Contains(patient))
        {
            PatientsInHospital.Add(patient);

            if (patient.IsIllnessSpecial)
            {
                SpecialPatientsInHospital.Add(patient);
            }

            if (patient.PatientClass == PatientClass.Vip)
            {
                VipPatientsInHospital.Add(patient);
            }
        }
    }

    public static void RemovePatient(Patient patient)
    {
        if (patient != null)
        {
            // Removal from each list is attempted even if the patient was never in the main list.
            PatientsInHospital.Remove(patient);

            if (SpecialPatientsInHospital.Contains(patient))
            {
                SpecialPatientsInHospital.Remove(patient);
            }

            if (VipPatientsInHospital.Contains(patient))
            {
                VipPatientsInHospital.Remove(patient);
            }

            // Also drops any comment attached to this patient.
            PatientCommentManager.Instance.RemovePatientComment(patient);

            patient = null;
        }
    }

    /// <summary>
    /// Linear scan that gives the first patient with a matching PersonId, or null if none matches.
    /// </summary>
    public static Patient GetPatientById(long id)
    {
        for (int i = 0; i < PatientsInHospital.Count; i++)
        {
            if (PatientsInHospital[i] != null && PatientsInHospital[i].PersonId == id)
            {
                return PatientsInHospital[i];
            }
        }
        return null;
    }

    public static int PatientCount
    {
        get
        {
            int count = PatientsInHospital.Count;
            return count;
        }
    }

    public static int SpecialPatientCount
    {
        get { return SpecialPatientsInHospital.Count; }
    }

    public static int VipPatientCount
    {
        get { return VipPatientsInHospital.Count; }
    }

    /// <summary>
    /// Counts from the main list by the patient's current class, so the result can differ from
    /// VipPatientCount if a class changed after adding.
    /// </summary>
    public static int GetPatientCountByClass(PatientClass patientClass)
    {
        int count = 0;
        for (int i = 0; i < PatientsInHospital.Count; i++)
        {
            if (PatientsInHospital[i] != null && PatientsInHospital[i].PatientClass == patientClass)
            {
                count++;
            }
        }
        return count;
    }

    public static List<Patient> GetPatientsWithIllness(IllnessType illnessType)
    {
        List<Patient> patients = new List<Patient>();
        for (int i = 0; i < PatientsInHospital.Count; i++)
        {
            // Reads Illness.IllnessType on each non-null patient.
            if (PatientsInHospital[i] != null && PatientsInHospital[i].Illness.IllnessType == illnessType)
            {
                patients.Add(PatientsInHospital[i]);
            }
        }
        return patients;
    }

    public static void TogglePatientsUI(bool show)
    {
        for (int i = 0; i < PatientsInHospital.Count; i++)
        {
            Patient item = PatientsInHospital[i];
            if (item == null) continue;
        }
    }

    public static void ScatterPatientsAroundGridItem(GridItem item)
    {
        if (item == null) return;
        for (int i = 0; i < PatientsInHospital.Count; i++)
        {
            Patient patient = PatientsInHospital[i];
            if (patient == null) continue;
            patient.ScatterFromItem(item);
        }
    }

    public static void ClearPatients()
    {
        // Walks backward, so if DeletePerson removes the patient from this list, the entries not
        // yet visited keep their indices. The lists are cleared afterwards in either case.
        for (int i = PatientsInHospital.Count - 1; i >= 0; i--)
        {
            if (PatientsInHospital[i] != null)
            {
                PatientsInHospital[i].DeletePerson();
            }
        }

        PatientsInHospital.Clear();

        SpecialPatientsInHospital.Clear();
        VipPatientsInHospital.Clear();
    }

    /// <summary>
    /// Returns null in test runs or when the pool lacks either object. Otherwise the model is put
    /// under the base object at its local origin with the name "Model", and the base object goes
    /// under the staff parent.
    /// </summary>
    public static GameObject CreateStaffModel(PersonType personType, PersonGender gender, int modelVariation)
    {
        // Dummy objects in testing
        if (HossimSettings.IsTesting) return null;

        GameObject baseObject = PooledResourceManager.Instance.GetPersonBaseObject(personType, gender);

        GameObject model = PooledResourceManager.Instance.GetStaffModel(personType, gender, modelVariation);

        if (baseObject == null || model == null) return null;

        baseObject.transform.SetParent(GameController.Instance.StaffParent.transform);

        model.transform.parent = baseObject.transform;
        model.name = "Model";
        model.transform.localPosition = Vector3.zero;

        return baseObject.gameObject;
    }

    public static GameObject CreateNewPatientModel(PatientSubClass patientSubClass, IllnessType illness)
    {
        // Dummy objects in testing
        if (HossimSettings.IsTesting) return null;

        GameObject model;
        // VIP patients and patients with a special illness get a model chosen by subclass. All
        // others get a model chosen by illness. The base object is always requested as a male
        // patient base.
        bool isVip = patientSubClass == PatientSubClass.VipFemale || patientSubClass == PatientSubClass.VipMale;
        bool isSpecial = IllnessManager.IsIllnessTypeSpecial(illness);
        if (isVip || isSpecial)
        {
            model = PooledResourceManager.Instance.GetPatientModel(patientSubClass);
        }
        else
        {
            model = PooledResourceManager.Instance.GetPatientModelForIllness(illness);
        }
        GameObject baseObject = PooledResourceManager.Instance.GetPersonBaseObject(PersonType.Patient, PersonGender.Male);

        if (baseObject == null || model == null) return null;

        baseObject.transform.SetParent(GameController.Instance.PatientParent.transform);

        model.transform.parent = baseObject.transform;
        model.name = "Model";
        model.transform.localPosition = Vector3.zero;
        model.transform.localScale = Vector3.one;

        return baseObject.gameObject;
    }

    /// <summary>
    /// Gives null for a null container. A VIP gets its VIP data before the model is built. A
    /// missing illness is logged as an error, but the patient is still created.
    /// </summary>
    public static Patient NewPatient(PatientContainer container)
    {
        if (container == null) return null;

        Patient person = new Patient();
        if (container.PatientClass == PatientClass.Vip)
        {
            person.VipData = new PatientVipData(person);
        }

        GameObject baseObject = null;
        if (container.IllnessType == IllnessType.None)
        {
            Debug.LogError("No illness set when creating patient !");
        }
        baseObject = CreateNewPatientModel(container.PatientSubClass, container.IllnessType);

        // If the model could not be made, both attach calls fall back to dummy controllers, so the
        // returned person always has controllers.
        AttachPersonModelController(person, baseObject);
        AttachPersonUIController(person, baseObject);

        return person;
    }

    public static Doctor NewDoctorOrNurse(DoctorContainer container)
    {
        if (container == null) return null;

        Doctor person = new Doctor();

        GameObject baseObject = CreateStaffModel(container.PersonType, container.Gender, container.ModelVariation);

        AttachPersonModelController(person, baseObject);
        AttachPersonUIController(person, baseObject);

        return person;
    }

    public static Handyman NewHandyman(HandymanContainer container)
    {
        Handyman person = new Handyman();

        // Handymen always use the male staff model set. Only the model variation comes from the
        // container.
        GameObject baseObject = CreateStaffModel(PersonType.Handyman, PersonGender.Male, container.ModelVariation);

        AttachPersonModelController(person, baseObject);
        AttachPersonUIController(person, baseObject);

        return person;
    }

    /// <summary>
    /// Calculates the cost to instant move someone
    /// </summary>
    public static int GetInstantTreatmentCost(float remainingTime)
    {
        // The tutorial override takes priority over every other rule.
        if (TutorialActionManager.ShouldInstantTreatmentBeFree()) return 0;

        if (remainingTime <= HossimSettings.InstantTimerCostFreeTime) return 0;

        float costMultiplier = HossimSettings.InstantTreatmentCostPerSecond;

        // The cost is the rate times the remaining seconds, cut to a whole number and raised to at
        // least 1. With a rate of 0.5 and 1.5 seconds left, 0.75 becomes 0 and then 1. Times at or
        // below the free threshold cost 0.
        int totalCost = (int)(costMultiplier * remainingTime);
        return Mathf.Max(totalCost, 1);
    }

    /// <summary>
    /// Calculates the cost to instant complete doctors rest
    /// </summary>
    public static int GetDoctorRestCost(float remainingTime)
    {
        // Uses the same formula as GetInstantTreatmentCost but has no tutorial override.
        if (remainingTime <= HossimSettings.InstantTimerCostFreeTime) return 0;

        float costMultiplier = HossimSettings.InstantTreatmentCostPerSecond;

        int totalCost = (int)(costMultiplier * remainingTime);
        return Mathf.Max(totalCost, 1);
    }

    /// <summary>
    /// Reuses a PersonModelController already on a pooled object instead of adding a second one. A
    /// new controller is chosen by PersonType: doctors and nurses share one type, handymen have
    /// their own, and every other type gets the patient controller.
    /// </summary>
    public static void AttachPersonModelController(Person person, GameObject baseObject)
    {
        if (HossimSettings.IsTesting || baseObject == null)
        {
        person.ModelController = new PersonModelControllerDummy();
        }
        else
        {
            // Check if the person already has a controller.
            var personController = baseObject.GetComponent<PersonModelController>();
            if (personController != null)
            {
                person.ModelController = personController;
                return;
            }

            if (person.PersonType == PersonType.Doctor || person.PersonType == PersonType.Nurse)
            {
                person.ModelController = baseObject.AddComponent<DoctorModelController>();
            }
            else if (person.PersonType == PersonType.Handyman)
            {
                person.ModelController = baseObject.AddComponent<HandymanModelController>();
            }
            else
            {
                person.ModelController = baseObject.AddComponent<PatientModelController>();
            }
        }
    }

    /// <summary>
    /// Reuses an existing UI controller the same way. Patients get the patient UI, and every other
    /// type gets the staff UI.
    /// </summary>
    public static void AttachPersonUIController(Person person, GameObject baseObject)
    {
        if (HossimSettings.IsTesting || baseObject == null)
        {
            person.PersonUIController = new WorldUI.PatientUIControllerDummy();
        }
        else
        {
            // Check if the person already has a controller.
            var uiController = baseObject.GetComponent<WorldUI.IPersonUIController>();
            if (uiController != null)
            {
                person.PersonUIController = uiController;
                return;
            }

            if (person.PersonType == PersonType.Patient)
            {
                person.PersonUIController = baseObject.AddComponent<WorldUI.PatientUIController>();
            }
            else
            {
                person.PersonUIController = baseObject.AddComponent<WorldUI.StaffUIController>();
            }
        }
    }

    /// <summary>
    /// Any subclass not listed, including unknown values, is treated as female.
    /// </summary>
    public static PersonGender GetGenderForSubclass(PatientSubClass subClass)
    {
        switch (subClass)
        {
            case PatientSubClass.RegularMale:
            case PatientSubClass.OldMale:
            case PatientSubClass.RichMale:
            case PatientSubClass.UpperMiddleMale:
            case PatientSubClass.VipMale:
                return PersonGender.Male;
        }
        return PersonGender.Female;
    }

    /// <summary>
    /// Old patients count as regular. Unlisted subclasses also fall back to regular.
    /// </summary>
    public static PatientClass GetClassForSubclass(PatientSubClass subClass)
    {
        switch (subClass)
        {
            case PatientSubClass.RegularMale:
            case PatientSubClass.RegularFemale:
                return PatientClass.Regular;
            case PatientSubClass.OldMale:
            case PatientSubClass.OldFemale:
                return PatientClass.Regular;
            case PatientSubClass.UpperMiddleMale:
            case PatientSubClass.UpperMiddleFemale:
                return PatientClass.UpperMiddleClass;
            case PatientSubClass.RichMale:
            case PatientSubClass.RichFemale:
                return PatientClass.Rich;
            case PatientSubClass.VipMale:
            case PatientSubClass.VipFemale:
                return PatientClass.Vip;
        }
        return PatientClass.Regular;
    }

    /// <summary>
    /// Always gives the male variant. The special class maps to the regular subclass.
    /// </summary>
    public static PatientSubClass GetSubclassForClass(PatientClass pClass)
    {
        switch (pClass)
        {
            case PatientClass.Regular:
                return PatientSubClass.RegularMale;
            case PatientClass.UpperMiddleClass:
                return PatientSubClass.UpperMiddleMale;
            case PatientClass.Rich:
                return PatientSubClass.RichMale;
            case PatientClass.Special:
                return PatientSubClass.RegularMale;
            case PatientClass.Vip:
                return PatientSubClass.VipMale;
        }
        return PatientSubClass.RegularMale;
    }

    public static Material GetMaterialForSubclass(PatientSubClass subClass)
    {
        return ResourcesManager.Instance.GetSubclassMaterial(subClass);
    }

    public static Sprite GetPatientPortrait (PatientSubClass subclass,  IllnessType illnessType)
    {
        // Follows the same rule as CreateNewPatientModel: an illness portrait for ordinary
        // patients, and a subclass portrait for VIPs and special illnesses.
        if (!IllnessManager.IsIllnessTypeSpecial(illnessType) && subclass != PatientSubClass.VipFemale && subclass != PatientSubClass.VipMale)
        {
            return ResourcesManager.Instance.GetIllnessPortrait(illnessType);
        }
        return ResourcesManager.Instance.GetSubclassPortrait(subclass);
    }

    public static Material[] GetMaterialsForStaff(PersonType personType, PersonGender gender)
    {
        return ResourcesManager.Instance.GetStaffMaterials(personType, gender);
    }

    public static Sprite GetStaffPortrait(PersonType personType, PersonGender gender, int portraitIndex)
    {
        return ResourcesManager.Instance.GetStaffPortrait(personType, gender, portraitIndex);
    }

    /// <summary>
    /// Gives null for types without a matching key, and then skips the lowercasing.
    /// </summary>
    public static string GetPersonTypeLocalizedString(PersonType type, bool plural = false, bool capitalLetter = true)
    {
        string returnString = null;
        if (type == PersonType.Doctor)
        {
            if (!plural)
            {
                returnString = LocalizationManager.GetText("PERSON_TYPE_DOCTOR_SINGULAR");
            }
            else
            {
                returnString = LocalizationManager.GetText("PERSON_TYPE_DOCTOR_PLURAL");
            }
        }
        if (type == PersonType.Nurse)
        {
            if (!plural)
            {
                returnString = LocalizationManager.GetText("PERSON_TYPE_NURSE_SINGULAR");
            }
            else
            {
                returnString = LocalizationManager.GetText("PERSON_TYPE_NURSE_PLURAL");
            }
        }
        if (type == PersonType.Handyman)
        {
            if (!plural)
            {
                returnString = LocalizationManager.GetText("PERSON_TYPE_HANDYMAN_SINGULAR");
            }
            else
            {
                returnString = LocalizationManager.GetText("PERSON_TYPE_HANDYMAN_PLURAL");
            }
        }
        if (type == PersonType.Patient)
        {
            if (!plural)
            {
                returnString = LocalizationManager.GetText("PERSON_TYPE_PATIENT_SINGULAR");
            }
            else
            {
                returnString = LocalizationManager.GetText("PERSON_TYPE_PATIENT_PLURAL");
            }
        }
        if (returnString != null && !capitalLetter)
        {
            // Lowercases only the first character, for example "Doctor" becomes "doctor".
            returnString = returnString.Substring(0, 1).ToLower() + returnString.Substring(1);
        }
        return returnString;
    }

    public static string GetPersonGenderLocalizedString(PersonGender gender)
    {
        if (gender == PersonGender.Male)
        {
            return LocalizationManager.GetText("PERSON_GENDER_MALE");
        }
        if (gender == PersonGender.Female)
        {
            return LocalizationManager.GetText("PERSON_GENDER_FEMALE");
        }
        // Any gender other than male or female gets null.
        return null;
    }
}
