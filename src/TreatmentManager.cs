/*
 * Holds a static table that links each treatment to the room that performs it, a localized display
 * name, the one symptom it examines and that symptom's group, and answers lookups against it. Init
 * must fill the table before any other member runs, since every lookup reads the dictionary, which
 * starts out null. From this table the class builds the answer options for a symptom (the right
 * treatment plus two same-group distractors), checks whether a room exists for a treatment,
 * reveals matching symptoms on a patient, and queues a patient at the best room of the treatment's
 * type, just behind those already with a doctor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class TreatmentManager {
    static bool initialized = false;
    public static void Init() {
        if (initialized) {
            return;
        }

        // Each treatment examines the symptom of the same name, so every symptom in this table
        // maps back to exactly one treatment. Names are read from localization here and stored, so
        // they reflect the language active when Init runs.
        DefinedTreatments = new Dictionary<TreatmentType, TreatmentDefinition>();
        DefinedTreatments[TreatmentType.Abdomen_Cloud] = new TreatmentDefinition(RoomType.XRay, LocalizationManager.GetText("TREATMENT_DEF_XRAY_ABDOMEN_TEXT"), SpecialSymptomType.Abdomen_Cloud);
        DefinedTreatments[TreatmentType.Abdominal_Pain] = new TreatmentDefinition(RoomType.Gastro, LocalizationManager.GetText("TREATMENT_DEF_GASTRO_CHECKUP_TEXT"), SpecialSymptomType.Abdominal_Pain);
        DefinedTreatments[TreatmentType.Bacteria] = new TreatmentDefinition(RoomType.Lab, LocalizationManager.GetText("TREATMENT_DEF_LAB_BACTERIAL_TEXT"), SpecialSymptomType.Bacteria);
        DefinedTreatments[TreatmentType.Chest_Cloud] = new TreatmentDefinition(RoomType.XRay, LocalizationManager.GetText("TREATMENT_DEF_XRAY_CHEST_TEXT"), SpecialSymptomType.Chest_Cloud);
        DefinedTreatments[TreatmentType.Chest_Pain] = new TreatmentDefinition(RoomType.Pulmo, LocalizationManager.GetText("TREATMENT_DEF_PULMO_LUNG_TEXT"), SpecialSymptomType.Chest_Pain);
        DefinedTreatments[TreatmentType.Chest_Tightness] = new TreatmentDefinition(RoomType.Cardiologist, LocalizationManager.GetText("TREATMENT_DEF_CARDIO_CHECKUP_TEXT"), SpecialSymptomType.Chest_Tightness);
        DefinedTreatments[TreatmentType.Chills] = new TreatmentDefinition(RoomType.GP, LocalizationManager.GetText("TREATMENT_DEF_GP_TEMPCHILLS_TEXT"), SpecialSymptomType.Chills);
        DefinedTreatments[TreatmentType.Confusion] = new TreatmentDefinition(RoomType.Psychologist, LocalizationManager.GetText("TREATMENT_DEF_PSY_CONFUSION_TEXT"), SpecialSymptomType.Confusion);
        DefinedTreatments[TreatmentType.Cough] = new TreatmentDefinition(RoomType.GP, LocalizationManager.GetText("TREATMENT_DEF_GP_COUGHING_TEXT"), SpecialSymptomType.Cough);
        DefinedTreatments[TreatmentType.Diarrhea] = new TreatmentDefinition(RoomType.Gastro, LocalizationManager.GetText("TREATMENT_DEF_GASTRO_STOOL_TEXT"), SpecialSymptomType.Diarrhea);
        DefinedTreatments[TreatmentType.Difficulty_Breathing] = new TreatmentDefinition(RoomType.Pulmo, LocalizationManager.GetText("TREATMENT_DEF_PULMO_DIFFBREATHING_TEXT"), SpecialSymptomType.Difficulty_Breathing);
        DefinedTreatments[TreatmentType.Difficulty_Swallowing] = new TreatmentDefinition(RoomType.ORL, LocalizationManager.GetText("TREATMENT_DEF_ORL_DIFFSWALLOWING_TEXT"), SpecialSymptomType.Difficulty_Swallowing);
        DefinedTreatments[TreatmentType.Dizziness] = new TreatmentDefinition(RoomType.Psychologist, LocalizationManager.GetText("TREATMENT_DEF_PSY_DIZZINESS_TEXT"), SpecialSymptomType.Dizziness);
        DefinedTreatments[TreatmentType.Fatigue] = new TreatmentDefinition(RoomType.GP, LocalizationManager.GetText("TREATMENT_DEF_GP_BODYFATIGUE_TEXT"), SpecialSymptomType.Fatigue);
        DefinedTreatments[TreatmentType.Febrile_Seizure] = new TreatmentDefinition(RoomType.ORL, LocalizationManager.GetText("TREATMENT_DEF_ORL_FEBRILE_TEXT"), SpecialSymptomType.Febrile_Seizure);
        DefinedTreatments[TreatmentType.Fever] = new TreatmentDefinition(RoomType.GP, LocalizationManager.GetText("TREATMENT_DEF_GP_FEVERISHTEMP_TEXT"), SpecialSymptomType.Fever);
        DefinedTreatments[TreatmentType.Fungal_Infection] = new TreatmentDefinition(RoomType.Lab, LocalizationManager.GetText("TREATMENT_DEF_LAB_FUNGAL_TEXT"), SpecialSymptomType.Fungal_Infection);
        DefinedTreatments[TreatmentType.Headache] = new TreatmentDefinition(RoomType.GP, LocalizationManager.GetText("TREATMENT_DEF_GP_HEADACHE_TEXT"), SpecialSymptomType.Headache);
        DefinedTreatments[TreatmentType.High_Blood_Pressure] = new TreatmentDefinition(RoomType.Lab, LocalizationManager.GetText("TREATMENT_DEF_LAB_BLOODPRESSURE_TEXT"), SpecialSymptomType.High_Blood_Pressure);
        DefinedTreatments[TreatmentType.Hoarseness] = new TreatmentDefinition(RoomType.ORL, LocalizationManager.GetText("TREATMENT_DEF_ORL_HOARSEVOICE_TEXT"), SpecialSymptomType.Hoarseness);
        DefinedTreatments[TreatmentType.Hypothermia] = new TreatmentDefinition(RoomType.GP, LocalizationManager.GetText("TREATMENT_DEF_GP_HYPOTHERMIA_TEXT"), SpecialSymptomType.Hypothermia);
        DefinedTreatments[TreatmentType.Iron_Deficiency] = new TreatmentDefinition(RoomType.Lab, LocalizationManager.GetText("TREATMENT_DEF_LAB_IRONLEVELS_TEXT"), SpecialSymptomType.Iron_Deficiency);
        DefinedTreatments[TreatmentType.Irregular_Heartbeat] = new TreatmentDefinition(RoomType.Cardiologist, LocalizationManager.GetText("TREATMENT_DEF_CARDIO_IRREGULARBEAT_TEXT"), SpecialSymptomType.Irregular_Heartbeat);
        DefinedTreatments[TreatmentType.Loss_of_Appetite] = new TreatmentDefinition(RoomType.Gastro, LocalizationManager.GetText("TREATMENT_DEF_GASTRO_APPETITE_TEXT"), SpecialSymptomType.Loss_of_Appetite);
        DefinedTreatments[TreatmentType.Muscle_Pain] = new TreatmentDefinition(RoomType.GP, LocalizationManager.GetText("TREATMENT_DEF_GP_MUSCLEPAIN_TEXT"), SpecialSymptomType.Muscle_Pain);
        DefinedTreatments[TreatmentType.Nausea] = new TreatmentDefinition(RoomType.GP, LocalizationManager.GetText("TREATMENT_DEF_GP_NAUSEA_TEXT"), SpecialSymptomType.Nausea);
        DefinedTreatments[TreatmentType.Panic] = new TreatmentDefinition(RoomType.Psychologist, LocalizationManager.GetText("TREATMENT_DEF_PSY_PANIC_TEXT"), SpecialSymptomType.Panic);
        DefinedTreatments[TreatmentType.Parasite] = new TreatmentDefinition(RoomType.Lab, LocalizationManager.GetText("TREATMENT_DEF_LAB_PARASITIC_TEXT"), SpecialSymptomType.Parasite);
        DefinedTreatments[TreatmentType.Rapid_Heartbeat] = new TreatmentDefinition(RoomType.Cardiologist, LocalizationManager.GetText("TREATMENT_DEF_CARDIO_RAPIDBEAT_TEXT"), SpecialSymptomType.Rapid_Heartbeat);
        DefinedTreatments[TreatmentType.Restlessnes] = new TreatmentDefinition(RoomType.Psychologist, LocalizationManager.GetText("TREATMENT_DEF_PSY_RESTLESSNESS_TEXT"), SpecialSymptomType.Restlessnes);
        DefinedTreatments[TreatmentType.Runny_Nose] = new TreatmentDefinition(RoomType.GP, LocalizationManager.GetText("TREATMENT_DEF_GP_RUNNYNOSE_TEXT"), SpecialSymptomType.Runny_Nose);
        DefinedTreatments[TreatmentType.Shortness_of_Breath] = new TreatmentDefinition(RoomType.Pulmo, LocalizationManager.GetText("TREATMENT_DEF_PULMO_SHORTNESSBREATH_TEXT"), SpecialSymptomType.Shortness_of_Breath);
        DefinedTreatments[TreatmentType.Skin_Rash] = new TreatmentDefinition(RoomType.GP, LocalizationManager.GetText("TREATMENT_DEF_GP_SKINRASH_TEXT"), SpecialSymptomType.Skin_Rash);
        DefinedTreatments[TreatmentType.Sore_Throat] = new TreatmentDefinition(RoomType.ORL, LocalizationManager.GetText("TREATMENT_DEF_ORL_SORETHROAT_TEXT"), SpecialSymptomType.Sore_Throat);
        DefinedTreatments[TreatmentType.Sweating] = new TreatmentDefinition(RoomType.GP, LocalizationManager.GetText("TREATMENT_DEF_GP_SWEATING_TEXT"), SpecialSymptomType.Sweating);
        DefinedTreatments[TreatmentType.Swollen_Glands] = new TreatmentDefinition(RoomType.ORL, LocalizationManager.GetText("TREATMENT_DEF_ORL_SWOLLENGLANDS_TEXT"), SpecialSymptomType.Swollen_Glands);
        DefinedTreatments[TreatmentType.Throat_Cloud] = new TreatmentDefinition(RoomType.XRay, LocalizationManager.GetText("TREATMENT_DEF_XRAY_THROAT_TEXT"), SpecialSymptomType.Throat_Cloud);
        DefinedTreatments[TreatmentType.Virus] = new TreatmentDefinition(RoomType.Lab, LocalizationManager.GetText("TREATMENT_DEF_LAB_VIRAL_TEXT"), SpecialSymptomType.Virus);
        DefinedTreatments[TreatmentType.Vomiting] = new TreatmentDefinition(RoomType.Gastro, LocalizationManager.GetText("TREATMENT_DEF_GASTRO_VOMITING_TEXT"), SpecialSymptomType.Vomiting);
        DefinedTreatments[TreatmentType.Wheezing] = new TreatmentDefinition(RoomType.Pulmo, LocalizationManager.GetText("TREATMENT_DEF_PULMO_WHEEZING_TEXT"), SpecialSymptomType.Wheezing);
    }

    /// <summary>
    /// Checks only that the number names a TreatmentType member, not that the table has an entry
    /// for it; TreatmentType.None can pass here while the accessors below log an error for it.
    /// </summary>
    public static bool IsTreatmentCodeValid(int code) {
        return EnumUtil.IsDefined<TreatmentType>(code);
    }

    /// <summary>
    /// Unknown types log an error and fall back to GP, so the caller still gets a usable room type
    /// rather than an exception.
    /// </summary>
    public static RoomType GetTreatmentRoomType(TreatmentType type) {
        if (!DefinedTreatments.ContainsKey(type)) {
            Debug.LogError("Treatment type " + type + " not found in defined treatments dict!");
            return RoomType.GP;
        }

        return DefinedTreatments[type].RoomType;
    }

    /// <summary>
    /// Returns null for an unknown type, after logging.
    /// </summary>
    public static string GetTreatmentName(TreatmentType type) {
        if (!DefinedTreatments.ContainsKey(type)) {
            Debug.LogError("Treatment type " + type + " not found in defined treatments dict!");
            return null;
        }

        return DefinedTreatments[type].Name;
    }

    /// <summary>
    /// Returns the stored list itself, so a caller that edits it changes the table. Returns null
    /// for unknown types, after logging.
    /// </summary>
    public static List<SpecialSymptomType> GetTreatmentExaminedSymptoms(TreatmentType type) {
        if (!DefinedTreatments.ContainsKey(type)) {
            Debug.LogError("Treatment type " + type + " not found in defined treatments dict!");
            return null;
        }

        return DefinedTreatments[type].ExaminedSymptoms;
    }

    /// <summary>
    /// Falls back to SpecialSymptomGroup.None for unknown types.
    /// </summary>
    public static SpecialSymptomGroup GetTreatmentGroup(TreatmentType type) {
        if (!DefinedTreatments.ContainsKey(type)) {
            Debug.LogError("Treatment type " + type + " not found in defined treatments dict!");
            return SpecialSymptomGroup.None;
        }

        return DefinedTreatments[type].SymptomGroup;
    }

    /// <summary>
    /// Builds the answer options for one symptom of a special illness: its correct treatment plus
    /// two distractors from the same symptom group, none of which examines any symptom the illness
    /// has. The Random is seeded from the illness type's number plus symptomIndex, so both shuffles
    /// get the same random sequence each time for that illness and slot; illness type 3 with index
    /// 1 and illness type 4 with index 0 both seed 4. symptomIndex must be within
    /// illness.SpecialSymptoms.
    /// </summary>
    public static List<TreatmentType> GetPossibleTreatments(SpecialIllness illness, int symptomIndex) {
        SpecialSymptomType symptom = illness.SpecialSymptoms[symptomIndex];
        List<TreatmentType> result = new List<TreatmentType>();
        // This is None if no treatment in the table examines the symptom, and it is still added as
        // the first option.
        TreatmentType symptomTreatment = GetTreatmentForSymptom(symptom);
        result.Add(symptomTreatment);
        SpecialSymptomGroup symptomGroup = SpecialSymptomManager.GetSymptomGroup(symptom);
        // GetTreatmentsOfGroup builds a fresh list, so removing items from it leaves the table
        // untouched.
        List<TreatmentType> groupTreatments = GetTreatmentsOfGroup(symptomGroup);
        groupTreatments.Remove(symptomTreatment); // do not allow for the distractor to be the correct treatment
        // Avoid adding in the final pool a distractor that matches another symptom in the illness (as the illness can have multiple symptoms of the same group)
        for (int i = 0; i < illness.SpecialSymptoms.Count; i++) {
            TreatmentType otherSymptomTreatment = GetTreatmentForSymptom(illness.SpecialSymptoms[i]);
            groupTreatments.Remove(otherSymptomTreatment);
        }

        // With fewer than two distractors left, the list holds only the correct treatment and is
        // returned unshuffled.
        if (groupTreatments.Count < 2) {
            Debug.LogError("Expected at least 2 treatments for group " + symptomGroup + ", but got " + groupTreatments.Count);
            return result;
        }

        System.Random random = new System.Random((int)illness.IllnessType + symptomIndex);
        groupTreatments.Shuffle(random);
        // Shuffling first and then taking the first two picks two distinct distractors; the final
        // shuffle hides the position of the correct answer.
        result.Add(groupTreatments[0]);
        result.Add(groupTreatments[1]);
        result.Shuffle(random);
        return result;
    }

    /// <summary>
    /// Linear scan over every key, skipping None. The order follows the dictionary's enumeration,
    /// and a group that no treatment belongs to gets an empty list.
    /// </summary>
    public static List<TreatmentType> GetTreatmentsOfGroup(SpecialSymptomGroup group) {
        List<TreatmentType> result = new List<TreatmentType>();
        foreach (TreatmentType treatment in DefinedTreatments.Keys) {
            if (treatment == TreatmentType.None) {
                continue;
            }

            if (group == GetTreatmentGroup(treatment)) {
                result.Add(treatment);
            }
        }

        return result;
    }

    /// <summary>
    /// Returns the first treatment whose examined list contains the symptom, or None. Since each
    /// table entry examines a single distinct symptom, at most one treatment can match.
    /// </summary>
    public static TreatmentType GetTreatmentForSymptom(SpecialSymptomType symptom) {
        foreach (TreatmentType treatment in DefinedTreatments.Keys) {
            if (treatment == TreatmentType.None) {
                continue;
            }

            List<SpecialSymptomType> examinedSymptoms = GetTreatmentExaminedSymptoms(treatment);
            if (examinedSymptoms.Contains(symptom)) {
                return treatment;
            }
        }

        return TreatmentType.None;
    }

    /// <summary>
    /// Rooms still under construction count. With none placed, the tutorial decides whether the
    /// treatment may go ahead without a room; any placed room makes it possible.
    /// </summary>
    public static bool IsTreatmentPossible(TreatmentType type) {
        if (type == TreatmentType.None) {
            return false;
        }
        RoomType roomType = GetTreatmentRoomType(type);
        int roomCount = RoomManager.GetPlacedRoomsCount(roomType, includeUnderConstruction: true);
        if (roomCount == 0) {
            return TutorialActionManager.CanSkipManualCureDiagnosis(type);
        }
        return roomCount > 0;
    }

    // Check if the symptoms chosen to be examined by the treatment were the correct symptoms to be examined
    public static bool WasTreatmentEffective(TreatmentType type, List<SpecialSymptomType> symptoms) {
        // True as soon as any given symptom equals any symptom the treatment examines, and an
        // empty symptoms list gives false. type must have a table entry, since the lookup returns
        // null otherwise.
        List<SpecialSymptomType> correctSymptoms = GetTreatmentExaminedSymptoms(type);
        for (int i = 0; i < correctSymptoms.Count; i++) {
            for (int j = 0; j < symptoms.Count; j++) {
                if (symptoms[j] == correctSymptoms[i]) {
                    return true;
                }
            }
        }

        return false;
    }

    public static void ApplyTreatmentToPatient(TreatmentType treatment, Patient patient) {
        // A treatment is applied at most once per patient: None, a null patient or a repeat leaves
        // everything unchanged.
        if (treatment == TreatmentType.None || patient == null || patient.TreatmentsReceived.Contains(treatment)) {
            return;
        }

        List<SpecialSymptomType> examinedSymptoms = GetTreatmentExaminedSymptoms(treatment);
        if (examinedSymptoms == null) {
            return;
        }

        // Only special illnesses have symptoms a treatment can reveal; for any other illness the
        // treatment is not recorded either.
        SpecialIllness illness = patient.Illness as SpecialIllness;
        if (illness == null) {
            return;
        }

        // Only symptoms the illness really has are added, so a wrong treatment reveals nothing but
        // is still recorded as received below.
        for (int i = 0; i < examinedSymptoms.Count; i++) {
            if (illness.HasSymptom(examinedSymptoms[i])) {
                // Pretend the symptom was revealed directly to the patient
                patient.SpecialSymptoms.Add(examinedSymptoms[i]);
            }
        }

        patient.TreatmentsReceived.Add(treatment);
    }

    /// <summary>
    /// Returns null for None or a null patient. Otherwise the room comes from
    /// PatientManager.FindBestRoom for the treatment's room type, and the caller checks that result
    /// for null.
    /// </summary>
    public static Room GetBestRoomForTreatment(TreatmentType treatment, Patient patient) {
        if (treatment == TreatmentType.None || patient == null) {
            return null;
        }
        
        RoomType roomType = GetTreatmentRoomType(treatment);
        Room result = PatientManager.FindBestRoom(patient, roomType, null, -1);
        return result;
    }
    
    /// <summary>
    /// Sends the patient to the best room for the treatment and puts them in that room's queue,
    /// just behind everyone already being seen. Returns false and changes nothing for None, a null
    /// patient, a treatment already received, or when no room is found.
    /// </summary>
    public static bool TryToEnqueuePatientForTreatment(TreatmentType treatment, Patient patient) {
        if (treatment == TreatmentType.None || patient == null || patient.TreatmentsReceived.Contains(treatment)) {
            return false;
        }

        RoomType roomType = GetTreatmentRoomType(treatment);
        Room chosenRoom = GetBestRoomForTreatment(treatment, patient);

        if (chosenRoom != null) {
            // The patient is unblocked and given the treatment before the queue position is
            // settled.
            PatientBlockerManager.Instance.TryToUnblockPatient(patient);
            patient.EnqueueAtRoom(chosenRoom);
            patient.CurrentTreatment = treatment;
            // Taking the patient out and inserting them again fixes their place in PersonQueue at
            // the index computed below, whatever position enqueueing gave them.
            chosenRoom.DequeuePerson(patient);
            // Insert patient after all people currently in contact with doctors
            int queueIndex = chosenRoom.TreatmentSlots
                .FindAll(slot => slot != null && (slot.IsActive || !slot.IsAvailable)).Count;
            // A busy slot is a non-null slot that is active or not available, and the clamp keeps
            // the index valid for Insert. With 2 busy slots and 5 queued the index is 2, so the
            // patient becomes third; with 2 busy slots and 1 queued it clamps to 1, the end of the
            // queue.
            queueIndex = Mathf.Clamp(queueIndex, 0, chosenRoom.PersonQueue.Count);
            chosenRoom.PersonQueue.Insert(queueIndex, patient);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Picks the store items for a special treatment from a Random seeded by the patient's name, so
    /// the same name yields the same draw as long as the player's level is unchanged. Returns null
    /// for a null patient.
    /// </summary>
    public static Dictionary<WarehouseItemType, int> GetSpecialTreatmentRandomItems(Patient patient) {
        if (patient == null) {
            return null;
        }

        int dialogSeed = PatientManager.GetDialogSeedFromPatient(patient.Name);
        System.Random random = new System.Random(dialogSeed);
        int randomItemAmount = random.Next(minValue: 2, maxValue: 4); // 50% for 2 items and 50% for 3 items
        // This value and the current player level are handed straight to
        // WarehouseItemDefinition.GetRandomStoreItemsSelection, along with the seeded Random.
        int percentItemsNotDiscovered = 2;
        int maxLevel = PlayerProfile.CurrentPlayer.Level;
        Dictionary<WarehouseItemType, int> items = WarehouseItemDefinition.GetRandomStoreItemsSelection(randomItemAmount, percentItemsNotDiscovered, maxLevel, random);
        return items;
    }

    /// <summary>
    /// One table row. ExaminedSymptoms starts with exactly the one symptom given, and SymptomGroup
    /// is that symptom's group, looked up once at construction.
    /// </summary>
    class TreatmentDefinition {
        public RoomType RoomType;
        public string Name;
        public List<SpecialSymptomType> ExaminedSymptoms;
        public SpecialSymptomGroup SymptomGroup;
        public TreatmentDefinition(RoomType roomType, string name, SpecialSymptomType examinedSymptom) {
            RoomType = roomType;
            Name = name;
            ExaminedSymptoms = new List<SpecialSymptomType>() { examinedSymptom };
            if (ExaminedSymptoms.Count > 1) {
                Debug.LogError("Treatment " + name + " has more than 1 symptom examined! Will use the first one, ignoring the rest...");
                ExaminedSymptoms = ExaminedSymptoms.GetRange(0, 1);
            }
            SymptomGroup = SpecialSymptomManager.GetSymptomGroup(examinedSymptom);
        }
    }

    /// <summary>
    /// Null until Init fills it; every lookup above dereferences it.
    /// </summary>
    static Dictionary<TreatmentType, TreatmentDefinition> DefinedTreatments = null;
}
