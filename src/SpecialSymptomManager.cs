/*
 * Builds a static lookup from each special symptom to its group once, then answers group queries
 * from it. GetSymptomGroup calls Init itself, so callers need no setup step, and repeated Init
 * calls do nothing once the lookup exists. Each group lists six to eight symptoms, and a symptom
 * in no group reads as None.
 */
using System.Collections.Generic;

/// <summary>
/// Sorts the special symptoms into groups by the part of the body (or the sample) they are found
/// in. A manual cure offers, beside the treatment that examines a symptom, two other treatments of
/// the same group, so every group holds enough symptoms for two distractors.
/// </summary>
public class SpecialSymptomManager
{
    /// <summary>
    /// Null until the first Init; after that it is filled and never rebuilt.
    /// </summary>
    private static Dictionary<SpecialSymptomType, SpecialSymptomGroup> symptomGroups = null;

    public static void Init()
    {
        // This guard keeps a second call from rebuilding the lookup.
        if (symptomGroups != null)
        {
            return;
        }

        // The dictionary must exist before the AddGroup calls below write into it.
        symptomGroups = new Dictionary<SpecialSymptomType, SpecialSymptomGroup>();
        AddGroup(SpecialSymptomGroup.Head, SpecialSymptomType.Headache, SpecialSymptomType.Dizziness, SpecialSymptomType.Confusion,
            SpecialSymptomType.Panic, SpecialSymptomType.Restlessnes, SpecialSymptomType.Febrile_Seizure);
        AddGroup(SpecialSymptomGroup.Throat, SpecialSymptomType.Sore_Throat, SpecialSymptomType.Hoarseness, SpecialSymptomType.Difficulty_Swallowing,
            SpecialSymptomType.Swollen_Glands, SpecialSymptomType.Throat_Cloud, SpecialSymptomType.Runny_Nose, SpecialSymptomType.Cough);
        AddGroup(SpecialSymptomGroup.Chest, SpecialSymptomType.Chest_Cloud, SpecialSymptomType.Chest_Pain, SpecialSymptomType.Chest_Tightness,
            SpecialSymptomType.Difficulty_Breathing, SpecialSymptomType.Shortness_of_Breath, SpecialSymptomType.Wheezing,
            SpecialSymptomType.Irregular_Heartbeat, SpecialSymptomType.Rapid_Heartbeat);
        AddGroup(SpecialSymptomGroup.Abdomen, SpecialSymptomType.Abdomen_Cloud, SpecialSymptomType.Abdominal_Pain, SpecialSymptomType.Diarrhea,
            SpecialSymptomType.Loss_of_Appetite, SpecialSymptomType.Nausea, SpecialSymptomType.Vomiting);
        AddGroup(SpecialSymptomGroup.Blood, SpecialSymptomType.Bacteria, SpecialSymptomType.Fungal_Infection, SpecialSymptomType.High_Blood_Pressure,
            SpecialSymptomType.Iron_Deficiency, SpecialSymptomType.Parasite, SpecialSymptomType.Virus);
        AddGroup(SpecialSymptomGroup.Body, SpecialSymptomType.Chills, SpecialSymptomType.Fatigue, SpecialSymptomType.Fever,
            SpecialSymptomType.Hypothermia, SpecialSymptomType.Muscle_Pain, SpecialSymptomType.Skin_Rash, SpecialSymptomType.Sweating);
    }

    private static void AddGroup(SpecialSymptomGroup group, params SpecialSymptomType[] symptoms)
    {
        for (int i = 0; i < symptoms.Length; i++)
        {
            // The indexer overwrites, so a symptom listed under two groups keeps the later group
            // instead of throwing as Add would.
            symptomGroups[symptoms[i]] = group;
        }
    }

    public static SpecialSymptomGroup GetSymptomGroup(SpecialSymptomType symptom)
    {
        Init();
        SpecialSymptomGroup group;
        // A symptom not listed above, or any lookup on an unmapped value, falls back to None.
        if (!symptomGroups.TryGetValue(symptom, out group))
        {
            return SpecialSymptomGroup.None;
        }
        return group;
    }
}
