/*
 * Keeps static tables that link illness types to their shared definitions and to the patient
 * subclasses that carry them, and picks illnesses for special and VIP patients. Init builds the
 * tables; GetCustomIllnessForClass, GetIllnessByType and UpdateHospitalCurableIllnesses run it
 * first whenever the initialized flag is false, and Clear resets that flag so the next such call
 * rebuilds everything. UpdateHospitalCurableIllnesses sorts the ordinary illnesses into a fully
 * treatable list and a blockable list, using the current player's reputation, the rooms each
 * illness is missing and the player's level. The VIP picker draws from the fully treatable list,
 * so its choices depend on when that update last ran. PatientEnteredHospital records each ordinary
 * illness the first time a patient with it enters and refreshes a popup for it.
 */
using System.Collections.Generic;
using UnityEngine;

public class IllnessManager
{
    /// <summary>
    /// Filled at the end of Init with every IllnessType whose integer value is 100 or more;
    /// GetRandomSpecialIllness picks from it.
    /// </summary>
    public static List<IllnessType> SpecialIllnesses;
    /// <summary>
    /// Maps each patient subclass to the ordinary illnesses its patients can have;
    /// GetPatientSubClassForIllness searches it the other way round.
    /// </summary>
    public static Dictionary<PatientSubClass, List<IllnessType>> IllnessesBySubClass;

    /// <summary>
    /// Created only on the first Init and kept when Init runs again, so discoveries survive
    /// re-initialisation; only Clear empties it.
    /// </summary>
    public static HashSet<IllnessType> DiscoveredIllnesses;

    /// <summary>
    /// Null until Init runs; afterwards holds one shared Illness per registered type, taken from
    /// IllnessDefinition.
    /// </summary>
    private static Dictionary<IllnessType, Illness> illnessPool = null;

    /// <summary>
    /// Both lists are rebuilt by UpdateHospitalCurableIllnesses, and each Init replaces them with
    /// new empty lists.
    /// </summary>
    private static List<IllnessType> FullyTreatableIllnesses;
    private static List<IllnessType> BlockableIllnesses;

    /// <summary>
    /// False at start and after Clear; set true only at the end of Init.
    /// </summary>
    private static bool initialized = false;

    public static void Init()
    {
        illnessPool = new Dictionary<IllnessType, Illness>(new IllnessTypeComparer());
        IllnessesBySubClass = new Dictionary<PatientSubClass, List<IllnessType>>(new PatientSubClassComparer());
        FullyTreatableIllnesses = new List<IllnessType>();
        BlockableIllnesses = new List<IllnessType>();

        // Checked so that a re-run of Init after Clear keeps the existing set instance instead of
        // replacing it.
        if (DiscoveredIllnesses == null)
            DiscoveredIllnesses = new HashSet<IllnessType>(new IllnessTypeComparer());

        // Each ordinary illness in these lists belongs to one subclass only, which makes the
        // reverse lookup in GetPatientSubClassForIllness unambiguous.
        IllnessesBySubClass.Add(PatientSubClass.RegularMale, new List<IllnessType>()
        {
            IllnessType.CommonCold,
            IllnessType.Flu,
            IllnessType.HighBloodSugar,
            IllnessType.SprainedAnkle,
            IllnessType.KeloidScar,
            IllnessType.SkinInfection
        });

        IllnessesBySubClass.Add(PatientSubClass.RegularFemale, new List<IllnessType>()
        {
            IllnessType.Anemia,
            IllnessType.SkinRash,
            IllnessType.StrepThroat,
            IllnessType.EnlargedHeart,
            IllnessType.Dermatitis
        });

        IllnessesBySubClass.Add(PatientSubClass.UpperMiddleFemale, new List<IllnessType>()
        {
            IllnessType.Laryngitis,
            IllnessType.FracturedRib,
            IllnessType.Paranoia,
            IllnessType.HeartValveProblem

        });

        IllnessesBySubClass.Add(PatientSubClass.UpperMiddleMale, new List<IllnessType>()
        {
            IllnessType.Allergy,
            IllnessType.FracturedNose,
            IllnessType.Anxiety,
            IllnessType.Diarrhea,
            IllnessType.Prinzmetal,
            IllnessType.Astigmatism,
            IllnessType.PulmonaryFibrosis
        });

        IllnessesBySubClass.Add(PatientSubClass.OldFemale, new List<IllnessType>()
        {
            IllnessType.SinusDisease,
            IllnessType.Tuberculosis,
            IllnessType.KidneyDisease
        });

        IllnessesBySubClass.Add(PatientSubClass.OldMale, new List<IllnessType>()
        {
            IllnessType.LungDisease,
            IllnessType.Arrhythmia,
            IllnessType.SprainedWrist,
            IllnessType.Glaucoma,
            IllnessType.Cataract
        });

        IllnessesBySubClass.Add(PatientSubClass.RichFemale, new List<IllnessType>()
        {
            IllnessType.Intoxication,
            IllnessType.Insomnia,
            IllnessType.Gallstones,
            IllnessType.Thyroiditis,
            IllnessType.Thrombus
        });

        IllnessesBySubClass.Add(PatientSubClass.RichMale, new List<IllnessType>()
        {
            IllnessType.Pneumonia,
            IllnessType.Atherosclerosis,
            IllnessType.Appendicitis,
            IllnessType.CoronaryArtery
        });

        // Dictionary.Add throws on a repeated key, so each type may be registered only once per
        // Init; a type left out here makes GetIllnessByType log an error and return null.
        illnessPool.Add(IllnessType.CommonCold, IllnessDefinition.commonCold);
        illnessPool.Add(IllnessType.Flu, IllnessDefinition.flu);
        illnessPool.Add(IllnessType.SkinRash, IllnessDefinition.skinRash);
        illnessPool.Add(IllnessType.HighBloodSugar, IllnessDefinition.highBloodSugar);
        illnessPool.Add(IllnessType.Anemia, IllnessDefinition.anemia);
        illnessPool.Add(IllnessType.StrepThroat, IllnessDefinition.strepThroat);
        illnessPool.Add(IllnessType.Laryngitis, IllnessDefinition.laryngitis);
        illnessPool.Add(IllnessType.Intoxication, IllnessDefinition.intoxication);
        illnessPool.Add(IllnessType.FracturedNose, IllnessDefinition.fracturedNose);
        illnessPool.Add(IllnessType.SinusDisease, IllnessDefinition.sinusDisease);
        illnessPool.Add(IllnessType.SprainedWrist, IllnessDefinition.sprainedWrist);
        illnessPool.Add(IllnessType.FracturedRib, IllnessDefinition.fracturedRib);
        illnessPool.Add(IllnessType.SprainedAnkle, IllnessDefinition.sprainedAnkle);
        illnessPool.Add(IllnessType.Allergy, IllnessDefinition.allergy);
        illnessPool.Add(IllnessType.Tuberculosis, IllnessDefinition.tuberculosis);
        illnessPool.Add(IllnessType.Pneumonia, IllnessDefinition.pneumonia);
        illnessPool.Add(IllnessType.LungDisease, IllnessDefinition.lungDisease);
        illnessPool.Add(IllnessType.Anxiety, IllnessDefinition.anxiety);
        illnessPool.Add(IllnessType.Insomnia, IllnessDefinition.insomnia);
        illnessPool.Add(IllnessType.Paranoia, IllnessDefinition.paranoia);
        illnessPool.Add(IllnessType.Arrhythmia, IllnessDefinition.arrhythmia);
        illnessPool.Add(IllnessType.EnlargedHeart, IllnessDefinition.enlargedHeart);
        illnessPool.Add(IllnessType.Atherosclerosis, IllnessDefinition.atherosclerosis);
        illnessPool.Add(IllnessType.HeartValveProblem, IllnessDefinition.heartValveProblem);
        illnessPool.Add(IllnessType.Diarrhea, IllnessDefinition.diarrhea);
        illnessPool.Add(IllnessType.Appendicitis, IllnessDefinition.appendicitis);
        illnessPool.Add(IllnessType.Gallstones, IllnessDefinition.gallstones);
        illnessPool.Add(IllnessType.Prinzmetal, IllnessDefinition.prinzmetal);
        illnessPool.Add(IllnessType.Glaucoma, IllnessDefinition.glaucoma);
        illnessPool.Add(IllnessType.Dermatitis, IllnessDefinition.dermatitis);
        illnessPool.Add(IllnessType.Astigmatism, IllnessDefinition.astigmatism);
        illnessPool.Add(IllnessType.SkinInfection, IllnessDefinition.skininfection);
        illnessPool.Add(IllnessType.KidneyDisease, IllnessDefinition.kidneydisease);
        illnessPool.Add(IllnessType.Thyroiditis, IllnessDefinition.thyroiditis);
        illnessPool.Add(IllnessType.Cataract, IllnessDefinition.cataract);
        illnessPool.Add(IllnessType.CoronaryArtery, IllnessDefinition.coronaryarterydisease);
        illnessPool.Add(IllnessType.PulmonaryFibrosis, IllnessDefinition.pulmonaryfibrosis);
        illnessPool.Add(IllnessType.KeloidScar, IllnessDefinition.keloidscar);
        illnessPool.Add(IllnessType.Thrombus, IllnessDefinition.thrombus);
        illnessPool.Add(IllnessType.Special_Acid_Reflux, IllnessDefinition.Special_Acid_Reflux);
        illnessPool.Add(IllnessType.Special_Air_embolism, IllnessDefinition.Special_Air_embolism);
        illnessPool.Add(IllnessType.Special_Alergy, IllnessDefinition.Special_Alergy);
        illnessPool.Add(IllnessType.Special_Anemia, IllnessDefinition.Special_Anemia);
        illnessPool.Add(IllnessType.Special_Angina, IllnessDefinition.Special_Angina);
        illnessPool.Add(IllnessType.Special_Anthrax, IllnessDefinition.Special_Anthrax);
        illnessPool.Add(IllnessType.Special_Anxiety, IllnessDefinition.Special_Anxiety);
        illnessPool.Add(IllnessType.Special_Blastomycosis, IllnessDefinition.Special_Blastomycosis);
        illnessPool.Add(IllnessType.Special_Bronchitis, IllnessDefinition.Special_Bronchitis);
        illnessPool.Add(IllnessType.Special_Brucellosis, IllnessDefinition.Special_Brucellosis);
        illnessPool.Add(IllnessType.Special_Bubonic_plague, IllnessDefinition.Special_Bubonic_plague);
        illnessPool.Add(IllnessType.Special_Chagas_disease, IllnessDefinition.Special_Chagas_disease);
        illnessPool.Add(IllnessType.Special_Coeliac_disease, IllnessDefinition.Special_Coeliac_disease);
        illnessPool.Add(IllnessType.Special_Crohns_disease, IllnessDefinition.Special_Crohns_disease);
        illnessPool.Add(IllnessType.Special_Diphtheria, IllnessDefinition.Special_Diphtheria);
        illnessPool.Add(IllnessType.Special_Echovirus, IllnessDefinition.Special_Echovirus);
        illnessPool.Add(IllnessType.Special_Entamoeba, IllnessDefinition.Special_Entamoeba);
        illnessPool.Add(IllnessType.Special_Ergotism, IllnessDefinition.Special_Ergotism);
        illnessPool.Add(IllnessType.Special_Flu, IllnessDefinition.Special_Flu);
        illnessPool.Add(IllnessType.Special_Heart_failure, IllnessDefinition.Special_Heart_failure);
        illnessPool.Add(IllnessType.Special_Heat_stroke, IllnessDefinition.Special_Heat_stroke);
        illnessPool.Add(IllnessType.Special_Hepatitis, IllnessDefinition.Special_Hepatitis);
        illnessPool.Add(IllnessType.Special_Histoplasmosis, IllnessDefinition.Special_Histoplasmosis);
        illnessPool.Add(IllnessType.Special_Hypertension, IllnessDefinition.Special_Hypertension);
        illnessPool.Add(IllnessType.Special_Laryngitis, IllnessDefinition.Special_Laryngitis);
        illnessPool.Add(IllnessType.Special_Malaria, IllnessDefinition.Special_Malaria);
        illnessPool.Add(IllnessType.Special_Measles, IllnessDefinition.Special_Measles);
        illnessPool.Add(IllnessType.Special_Melioidosis, IllnessDefinition.Special_Melioidosis);
        illnessPool.Add(IllnessType.Special_Meningitis, IllnessDefinition.Special_Meningitis);
        illnessPool.Add(IllnessType.Special_Mononucleosis, IllnessDefinition.Special_Mononucleosis);
        illnessPool.Add(IllnessType.Special_Mucormycosis, IllnessDefinition.Special_Mucormycosis);
        illnessPool.Add(IllnessType.Special_Mycoplasma, IllnessDefinition.Special_Mycoplasma);
        illnessPool.Add(IllnessType.Special_Nephroptosis, IllnessDefinition.Special_Nephroptosis);
        illnessPool.Add(IllnessType.Special_Neurocysticercosis, IllnessDefinition.Special_Neurocysticercosis);
        illnessPool.Add(IllnessType.Special_Pneumonia, IllnessDefinition.Special_Pneumonia);
        illnessPool.Add(IllnessType.Special_Sarcoidosis, IllnessDefinition.Special_Sarcoidosis);
        illnessPool.Add(IllnessType.Special_Serotonin_syndrome, IllnessDefinition.Special_Serotonin_syndrome);
        illnessPool.Add(IllnessType.Special_Sporotrichosis, IllnessDefinition.Special_Sporotrichosis);
        illnessPool.Add(IllnessType.Special_Takayasus_arteritis, IllnessDefinition.Special_Takayasus_arteritis);
        illnessPool.Add(IllnessType.Special_Toxoplasmosis, IllnessDefinition.Special_Toxoplasmosis);
        illnessPool.Add(IllnessType.Special_Tuberculosis, IllnessDefinition.Special_Tuberculosis);
        illnessPool.Add(IllnessType.Special_Typhus, IllnessDefinition.Special_Typhus);
        illnessPool.Add(IllnessType.Special_Whooping_Cough, IllnessDefinition.Special_Whooping_Cough);
        illnessPool.Add(IllnessType.Special_Yellow_Fever, IllnessDefinition.Special_Yellow_Fever);

        SpecialIllnesses = new List<IllnessType>();

        // The special list is built from the enum values, not from the pool entries, using the
        // same 100 threshold as IsIllnessTypeSpecial.
        foreach (IllnessType t in EnumUtil.GetValues<IllnessType>())
        {
            if (IsIllnessTypeSpecial(t))
                SpecialIllnesses.Add(t);
        }

        // Set last, after every table is filled, so the lazy checks elsewhere see a complete set
        // of tables.
        initialized = true;
    }

    public static void Clear()
    {
        // The pool and subclass tables are left as they are; they are replaced on the next Init.
        if (DiscoveredIllnesses != null)
        {
            DiscoveredIllnesses.Clear();
        }
        initialized = false;
    }

    public static IllnessType GetCustomIllnessForClass(PatientClass patientClass)
    {
        // Lazy set-up, so this can be called before anything else has run Init.
        if (!initialized) Init();

        // Special patients get a random special illness, VIP patients get a fully treatable one,
        // and every other class gets IllnessType.None.
        if (patientClass == PatientClass.Special)
            return GetRandomSpecialIllness();
        else if (patientClass == PatientClass.Vip)
            return GetRandomVipIllness();
        else
            return IllnessType.None;
    }

    private static IllnessType GetRandomSpecialIllness()
    {
        // Picks one entry from the list built in Init through the Choose extension.
        return SpecialIllnesses.Choose();
    }

    private static IllnessType GetRandomVipIllness()
    {
        // Falls back to CommonCold when the list is empty, for example right after Init and before
        // UpdateHospitalCurableIllnesses has run, or when no illness passes its checks.
        if (FullyTreatableIllnesses.Count == 0)
        {
            return IllnessType.CommonCold;
        }
        else
        {
            return FullyTreatableIllnesses.Choose();
        }
    }

    public static List<IllnessType> GetIllnessesForPatientSubClass(PatientSubClass subClass)
    {
        // Returns the stored list itself, so a caller that changes it changes the table for every
        // later caller.
        if (IllnessesBySubClass.ContainsKey(subClass))
            return IllnessesBySubClass[subClass];
        else
        {
            Debug.LogError("No illness defined for subclass " + subClass + "!");
            // The fallback is a new one-item list on each call, so changes to it are not kept.
            return new List<IllnessType>() { IllnessType.CommonCold };
        }
    }

    public static PatientSubClass GetPatientSubClassForIllness(IllnessType illnessType)
    {
        if (IsIllnessTypeSpecial(illnessType)) //special illness patient can appear in any subclass
            return PatientSubClass.RegularMale;

        // Returns the first subclass whose list contains the illness; since each ordinary illness
        // appears in only one list, that subclass is the only match.
        foreach (PatientSubClass subClass in IllnessesBySubClass.Keys)
        {
            if (IllnessesBySubClass[subClass].Contains(illnessType))
                return subClass;
        }

        Debug.LogError("Illness " + illnessType + " is not linked to any subclass!");
        // Reached for any type not in a subclass list, such as IllnessType.None.
        return PatientSubClass.None;
    }

    public static Illness GetIllnessByType(IllnessType type)
    {
        // Lazy set-up, so lookups work even if nothing has called Init yet.
        if (!initialized) Init();

        if (illnessPool.ContainsKey(type))
        {
            return illnessPool[type];
        }
        else
        {
            Debug.LogError("Cannot find illness of type : " + type + " in illness pool!");
            // Callers must handle null; IllnessRepCheck treats null as not available.
            return null;
        }
    }

    public static bool IsIllnessTypeSpecial(IllnessType type)
    {
        // The test relies only on the enum's integer value, so any new special type must be
        // numbered 100 or above and any ordinary one below 100.
        return ((int)type >= 100); //all special illnesses exceed the 100 mark
    }

    public static string GetHealthLossSpeedDescription(float interval, float ammount)
    {
        // Rate is amount per interval; for example an interval of 5 and amount of 2 give 0.4,
        // which lands in the slow band because each bound is inclusive. An interval of 0 gives
        // Infinity or NaN, and both fall through to very fast.
        float ammountPerSecond = ammount / interval;
        if (ammountPerSecond <= .2f) return LocalizationManager.GetText("LIBRARY_UI_VERYSLOW_TEXT");
        else if (ammountPerSecond <= .4f) return LocalizationManager.GetText("LIBRARY_UI_SLOW_TEXT");
        else if (ammountPerSecond <= .6f) return LocalizationManager.GetText("LIBRARY_UI_MODERATE_TEXT");
        else if (ammountPerSecond <= .8f) return LocalizationManager.GetText("LIBRARY_UI_FAST_TEXT");
        return LocalizationManager.GetText("LIBRARY_UI_VERYFAST_TEXT");
    }

    /// <summary>
    /// Hands out the live list, whose contents change each time UpdateHospitalCurableIllnesses
    /// runs.
    /// </summary>
    public static List<IllnessType> GetFullyTreatableIllnesses()
    {
        return FullyTreatableIllnesses;
    }

    /// <summary>
    /// Also the live list; it holds illnesses whose missing rooms the player could already unlock.
    /// </summary>
    public static List<IllnessType> GetBlockableIllnesses()
    {
        return BlockableIllnesses;
    }

    public static void UpdateHospitalCurableIllnesses()
    {
        if (!initialized) Init();

        // Both lists are emptied first, so each run reflects only the current reputation, rooms
        // and level.
        FullyTreatableIllnesses.Clear();
        BlockableIllnesses.Clear();

        foreach (IllnessType type in illnessPool.Keys)
        {
            // 1 - Skip special illnesses.
            if (IsIllnessTypeSpecial(type) || type == IllnessType.None)
            {
                continue;
            }

            // 2 - Get illness and skip if it is not discoverable yet.
            Illness illness = IllnessManager.GetIllnessByType(type);
            // Illnesses above the player's reputation, or with no pool entry, go into neither
            // list.
            if (!IllnessRepCheck(illness))
            {
                continue;
            }

            // 3 - Add illness if it doesn't need rooms.
            List<RoomType> missingRooms = illness.GetMissingRooms();
            // An illness counts as fully treatable when it reports no missing rooms, whether it
            // returns null or an empty list.
            if (missingRooms == null || missingRooms.IsEmpty())
            {
                FullyTreatableIllnesses.Add(type);
                continue;
            }

            // 4 - Add illness if it is giving blocking issues and its room limit is reached.
            int largestRequiredRoomLevel = 0;
            // Takes the highest unlock level among the missing rooms; for rooms unlocking at 3 and
            // 7 the result is 7.
            for (int i = 0; i < missingRooms.Count; ++i)
            {
                int roomUnlockLevel = RoomDefinition.GetRoomUnlockLevel(missingRooms[i]);
                if (roomUnlockLevel > largestRequiredRoomLevel)
                {
                    largestRequiredRoomLevel = roomUnlockLevel;
                }
            }
            int playerLevel = PlayerProfile.CurrentPlayer.Level;
            // With a required level of 7, a player at level 7 gets the illness added as blockable,
            // while a player at level 6 gets it in neither list.
            if (largestRequiredRoomLevel <= playerLevel)
            {
                BlockableIllnesses.Add(type);
            }
        }
    }

    /// <summary>
    /// Returns false for null, otherwise whether the current player's reputation meets the
    /// requirement, with equality counting as enough.
    /// </summary>
    private static bool IllnessRepCheck(Illness illness)
    {
        if (illness == null) return false;

        return PlayerProfile.CurrentPlayer.Reputation >= illness.RequiredReputation;
    }

    public static bool IsIllnessDiscovered(IllnessType type)
    {
        // Returns false rather than failing when Init has never run and the set does not exist
        // yet.
        if (DiscoveredIllnesses != null)
            return DiscoveredIllnesses.Contains(type);
        return false;
    }

    public static void DiscoverIllness(IllnessType type)
    {
        // Uses the set created by Init, so Init must have run at least once before this is called.
        if (!DiscoveredIllnesses.Contains(type))
        {
            DiscoveredIllnesses.Add(type);
        }
    }

    public static void PatientEnteredHospital(Patient patient)
    {
        // Nothing is recorded while GameStateManager.IsVisitingHospital is true.
        if (GameStateManager.IsVisitingHospital)
        {
            return;
        }

        if (patient == null)
        {
            return;
        }

        // Assumes a non-null patient carries a non-null Illness.
        IllnessType patientIllness = patient.Illness.IllnessType;

        // 1 - Skip special illnesses.
        if (IllnessManager.IsIllnessTypeSpecial(patientIllness))
        {
            return;
        }

        // 2 - Skip illnesses that were already discovered.
        if (IllnessManager.IsIllnessDiscovered(patientIllness))
        { 
            return;
        }

        // 3 - Illness was assumedly just discovered.
        IllnessManager.DiscoverIllness(patientIllness);
        UIController.Instance.PatientUnlockedPopup.Refresh(patientIllness);
    }
}
