/*
 * Builds each illness as a static readonly field at static initialization, and nothing here
 * changes them afterwards. Two private factories do the building. Regular takes a localization key
 * and the numbers from one table row. Special derives its key from the illness type and fixes the
 * numbers and the first symptom. Both form the name and description keys by the same pattern, so
 * every key has to match entries in the localization tables. Each field is tied to its IllnessType
 * by the type argument, not by the field's name.
 */
using System.Collections.Generic;

// The illnesses patients come with (IllnessManager pools them by IllnessType).
// A regular illness lists the rooms a patient visits: diagnosis rooms first, the treatment room last
// (Illness.TreatmentRoomType). Health loss is HealthLossAmount every HealthLossInterval seconds.
// A special illness is cured by a manual cure; every one has a cough, as the manual cure tutorial
// shows the cough of whichever special patient the ambulance brings.
public class IllnessDefinition
{
    /// <summary>
    /// Wraps one row of the regular table. The key becomes ILLNESS_DEF_&lt;key&gt;_NAME and
    /// ILLNESS_DEF_&lt;key&gt;_DESC, and the numbers go to Illness unchanged. The params rooms are
    /// copied into a new list in the order given, so rows can list them inline and the last one
    /// stays the treatment room.
    /// </summary>
    static Illness Regular(string key, IllnessType type, int startingHealth, float healthLossTime, float healthLossAmount, int requiredReputation, params RoomType[] roomsToVisit)
    {
        // Unlike Special, which upper-cases the type name, this uses the key exactly as passed;
        // every row in the table passes it in capitals. For example, "FLU" gives
        // ILLNESS_DEF_FLU_NAME and ILLNESS_DEF_FLU_DESC.
        return new Illness("ILLNESS_DEF_" + key + "_NAME", "ILLNESS_DEF_" + key + "_DESC", type, startingHealth, healthLossTime, healthLossAmount,
            requiredReputation, new List<RoomType>(roomsToVisit));
    }

    /// <summary>
    /// Builds a special illness from its type and two symptoms. Every special illness gets the same
    /// three numbers and Cough as its first symptom, so in the table only the second and third
    /// symptoms tell them apart. There is no reputation argument and no room list.
    /// </summary>
    static SpecialIllness Special(IllnessType type, SpecialSymptomType secondSymptom, SpecialSymptomType thirdSymptom)
    {
        // The key comes from the enum member's name, so renaming a special IllnessType member also
        // changes its localization keys. ToUpperInvariant gives the same result whatever the
        // device's culture. For example, Special_Acid_Reflux becomes SPECIAL_ACID_REFLUX, giving
        // ILLNESS_DEF_SPECIAL_ACID_REFLUX_NAME.
        string key = type.ToString().ToUpperInvariant();
        // 50, 20f and 1f sit in the positions where Regular passes starting health, loss interval
        // and loss amount. At that rate alone a special patient goes from 50 to 0 in 50 × 20 =
        // 1000 seconds. The symptom list is built fresh for each illness.
        return new SpecialIllness("ILLNESS_DEF_" + key + "_NAME", "ILLNESS_DEF_" + key + "_DESC", type, 50, 20f, 1f,
            new List<SpecialSymptomType> { SpecialSymptomType.Cough, secondSymptom, thirdSymptom });
    }

    #region Regular illnesses
    //                                                  key                 type                           health loss every, amount  reputation  rooms
    public static readonly Illness commonCold            = Regular("COMMONCOLD",        IllnessType.CommonCold,        85, 15f, 1f,     0, RoomType.GP, RoomType.Pharmacy);
    /// <summary>
    /// The columns are the localization key, illness type, starting health, seconds between losses,
    /// health lost each time, reputation, then the rooms in visiting order. Traced for flu: 80
    /// health losing 1 every 12 seconds runs out in 80 × 12 = 960 seconds if nothing else changes
    /// it. Its reputation is 0, the same as common cold, and it visits GP then Pharmacy.
    /// </summary>
    public static readonly Illness flu                   = Regular("FLU",               IllnessType.Flu,               80, 12f, 1f,     0, RoomType.GP, RoomType.Pharmacy);
    public static readonly Illness skinRash              = Regular("SKINRASH",          IllnessType.SkinRash,          85, 14f, 1f,     5, RoomType.GP, RoomType.Pharmacy);
    /// <summary>
    /// This is the first row with three rooms: GP and ORL to diagnose, Pharmacy to treat.
    /// Reputation rises in tiers down the table (0, 5, 20, 60, 150, 300, 700, 1500, 5000), and the
    /// rows within a tier share it, so a new row kept inside its tier preserves that order.
    /// </summary>
    public static readonly Illness strepThroat           = Regular("STREPTHROAT",       IllnessType.StrepThroat,       80, 12f, 1f,     5, RoomType.GP, RoomType.ORL, RoomType.Pharmacy);
    public static readonly Illness highBloodSugar        = Regular("HIGHBLOODSUGAR",    IllnessType.HighBloodSugar,    75, 12f, 1f,    20, RoomType.GP, RoomType.Lab, RoomType.Pharmacy);
    public static readonly Illness anemia                = Regular("ANEMIA",            IllnessType.Anemia,            70, 12f, 1f,    20, RoomType.GP, RoomType.Lab, RoomType.Pharmacy);
    public static readonly Illness laryngitis            = Regular("LARYNGITIS",        IllnessType.Laryngitis,        80, 10f, 1f,    20, RoomType.GP, RoomType.ORL, RoomType.Pharmacy);
    public static readonly Illness sinusDisease          = Regular("SINUSDISEASE",      IllnessType.SinusDisease,      75, 10f, 1f,    60, RoomType.GP, RoomType.ORL, RoomType.Pharmacy);
    public static readonly Illness allergy               = Regular("ALLERGY",           IllnessType.Allergy,           80, 10f, 1f,    60, RoomType.GP, RoomType.Lab, RoomType.Pharmacy);
    public static readonly Illness skininfection         = Regular("SKININFECTION",     IllnessType.SkinInfection,     75, 10f, 1f,    60, RoomType.GP, RoomType.Lab, RoomType.Pharmacy);
    public static readonly Illness sprainedWrist         = Regular("SPRAINEDWRIST",     IllnessType.SprainedWrist,     80, 10f, 1f,    60, RoomType.GP, RoomType.XRay, RoomType.Pharmacy);
    public static readonly Illness sprainedAnkle         = Regular("SPRAINEDANKLE",     IllnessType.SprainedAnkle,     80, 10f, 1f,    60, RoomType.GP, RoomType.XRay, RoomType.Pharmacy);
    public static readonly Illness dermatitis            = Regular("DERMATITIS",        IllnessType.Dermatitis,        75, 10f, 1f,   150, RoomType.GP, RoomType.Lab, RoomType.Pharmacy);
    /// <summary>
    /// Fractured nose starts at ORL rather than GP, because the first room is simply the first one
    /// listed and is not fixed to GP. Lung disease, enlarged heart and several rows in the 1500 and
    /// 5000 tiers also skip GP.
    /// </summary>
    public static readonly Illness fracturedNose         = Regular("FRACTUREDNOSE",     IllnessType.FracturedNose,     70,  8f, 1f,   150, RoomType.ORL, RoomType.XRay, RoomType.Pharmacy);
    public static readonly Illness fracturedRib          = Regular("FRACTUREDRIB",      IllnessType.FracturedRib,      65,  8f, 1f,   150, RoomType.GP, RoomType.XRay, RoomType.Pharmacy);
    public static readonly Illness pneumonia             = Regular("PNEUMONIA",         IllnessType.Pneumonia,         65,  8f, 1f,   150, RoomType.GP, RoomType.Pulmo, RoomType.Pharmacy);
    /// <summary>
    /// Anxiety lists only two rooms and no Pharmacy, so its last room, Psychologist, is the
    /// treatment room. Insomnia and paranoia have the same shape.
    /// </summary>
    public static readonly Illness anxiety               = Regular("ANXIETY",           IllnessType.Anxiety,           85, 12f, 1f,   150, RoomType.GP, RoomType.Psychologist);
    public static readonly Illness intoxication          = Regular("INTOXICATION",      IllnessType.Intoxication,      60,  6f, 1f,   300, RoomType.GP, RoomType.Gastro, RoomType.Pharmacy);
    public static readonly Illness lungDisease           = Regular("LUNGDISEASE",       IllnessType.LungDisease,       65,  8f, 1f,   300, RoomType.Pulmo, RoomType.XRay, RoomType.Pharmacy);
    public static readonly Illness insomnia              = Regular("INSOMNIA",          IllnessType.Insomnia,          85, 12f, 1f,   300, RoomType.GP, RoomType.Psychologist);
    public static readonly Illness arrhythmia            = Regular("ARRHYTHMIA",        IllnessType.Arrhythmia,        70,  8f, 1f,   300, RoomType.GP, RoomType.Cardiologist, RoomType.Pharmacy);
    public static readonly Illness diarrhea              = Regular("DIARRHEA",          IllnessType.Diarrhea,          70,  8f, 1f,   300, RoomType.GP, RoomType.Gastro, RoomType.Pharmacy);
    /// <summary>
    /// Tuberculosis is the only regular row with four rooms: GP, Pulmo and XRay to diagnose, then
    /// Pharmacy to treat.
    /// </summary>
    public static readonly Illness tuberculosis          = Regular("TUBERCULOSIS",      IllnessType.Tuberculosis,      60,  6f, 1f,   700, RoomType.GP, RoomType.Pulmo, RoomType.XRay, RoomType.Pharmacy);
    public static readonly Illness paranoia              = Regular("PARANOIA",          IllnessType.Paranoia,          80, 10f, 1f,   700, RoomType.GP, RoomType.Psychologist);
    public static readonly Illness enlargedHeart         = Regular("ENLARGEDHEART",     IllnessType.EnlargedHeart,     65,  6f, 1f,   700, RoomType.Cardiologist, RoomType.XRay, RoomType.Pharmacy);
    public static readonly Illness prinzmetal            = Regular("PRINZMETAL",        IllnessType.Prinzmetal,        65,  6f, 1f,   700, RoomType.GP, RoomType.Cardiologist, RoomType.Pharmacy);
    public static readonly Illness glaucoma              = Regular("GLAUCOMA",          IllnessType.Glaucoma,          75,  8f, 1f,   700, RoomType.GP, RoomType.Lab, RoomType.Pharmacy);
    /// <summary>
    /// From the 1500 tier on, most rows diagnose at Ultrasound and health drops fast:
    /// atherosclerosis lasts 60 × 5 = 300 seconds at the listed rate. Astigmatism and keloid scar
    /// in the same tier keep the gentler 85 health every 10 seconds and diagnose at Lab.
    /// </summary>
    public static readonly Illness atherosclerosis       = Regular("ATHEROSCLEROSIS",   IllnessType.Atherosclerosis,   60,  5f, 1f,  1500, RoomType.Cardiologist, RoomType.Ultrasound, RoomType.Pharmacy);
    public static readonly Illness heartValveProblem     = Regular("HEARTVALVEPROBLEM", IllnessType.HeartValveProblem, 60,  5f, 1f,  1500, RoomType.Cardiologist, RoomType.Ultrasound, RoomType.Pharmacy);
    public static readonly Illness appendicitis          = Regular("APPENDICITIS",      IllnessType.Appendicitis,      55,  5f, 1f,  1500, RoomType.Gastro, RoomType.Ultrasound, RoomType.Pharmacy);
    public static readonly Illness gallstones            = Regular("GALLSTONES",        IllnessType.Gallstones,        60,  5f, 1f,  1500, RoomType.Gastro, RoomType.Ultrasound, RoomType.Pharmacy);
    public static readonly Illness astigmatism           = Regular("ASTIGMATISM",       IllnessType.Astigmatism,       85, 10f, 1f,  1500, RoomType.GP, RoomType.Lab, RoomType.Pharmacy);
    public static readonly Illness kidneydisease         = Regular("KIDNEYDISEASE",     IllnessType.KidneyDisease,     60,  5f, 1f,  1500, RoomType.Lab, RoomType.Ultrasound, RoomType.Pharmacy);
    public static readonly Illness keloidscar            = Regular("KELOIDSCAR",        IllnessType.KeloidScar,        85, 10f, 1f,  1500, RoomType.GP, RoomType.Lab, RoomType.Pharmacy);
    /// <summary>
    /// The 5000 tier is the last. Thyroiditis, like kidney disease above, diagnoses at Lab and
    /// Ultrasound with no GP visit.
    /// </summary>
    public static readonly Illness thyroiditis           = Regular("THYROIDITIS",       IllnessType.Thyroiditis,       65,  5f, 1f,  5000, RoomType.Lab, RoomType.Ultrasound, RoomType.Pharmacy);
    public static readonly Illness cataract              = Regular("CATARACT",          IllnessType.Cataract,          75,  6f, 1f,  5000, RoomType.GP, RoomType.Ultrasound, RoomType.Pharmacy);
    /// <summary>
    /// The key CORONARYARTERY is shorter than the field name and the type's name. Only the key
    /// picks the localization entries, so the names need not match.
    /// </summary>
    public static readonly Illness coronaryarterydisease = Regular("CORONARYARTERY",    IllnessType.CoronaryArtery,    55,  4f, 1f,  5000, RoomType.Cardiologist, RoomType.XRay, RoomType.Pharmacy);
    public static readonly Illness pulmonaryfibrosis     = Regular("PULMONARYFIBROSIS", IllnessType.PulmonaryFibrosis, 55,  4f, 1f,  5000, RoomType.Pulmo, RoomType.XRay, RoomType.Pharmacy);
    /// <summary>
    /// Thrombus ties with coronary artery disease and pulmonary fibrosis for the shortest time in
    /// the table. Its 55 health losing 1 every 4 seconds is gone in 220 seconds, against 85 × 15 =
    /// 1275 seconds for common cold.
    /// </summary>
    public static readonly Illness thrombus              = Regular("THROMBUS",          IllnessType.Thrombus,          55,  4f, 1f,  5000, RoomType.Cardiologist, RoomType.Ultrasound, RoomType.Pharmacy);
    #endregion

    #region Special illnesses
    /// <summary>
    /// Each special row names its type and then only the second and third symptoms, because Special
    /// adds Cough first. Acid reflux ends up with Cough, Abdominal_Pain and Sore_Throat, in that
    /// order.
    /// </summary>
    public static readonly SpecialIllness Special_Acid_Reflux         = Special(IllnessType.Special_Acid_Reflux,         SpecialSymptomType.Abdominal_Pain,       SpecialSymptomType.Sore_Throat);
    public static readonly SpecialIllness Special_Air_embolism        = Special(IllnessType.Special_Air_embolism,        SpecialSymptomType.Dizziness,            SpecialSymptomType.Chest_Pain);
    public static readonly SpecialIllness Special_Alergy              = Special(IllnessType.Special_Alergy,              SpecialSymptomType.Skin_Rash,            SpecialSymptomType.Runny_Nose);
    public static readonly SpecialIllness Special_Anemia              = Special(IllnessType.Special_Anemia,              SpecialSymptomType.Fatigue,              SpecialSymptomType.Iron_Deficiency);
    public static readonly SpecialIllness Special_Angina              = Special(IllnessType.Special_Angina,              SpecialSymptomType.Chest_Tightness,      SpecialSymptomType.Sweating);
    public static readonly SpecialIllness Special_Anthrax             = Special(IllnessType.Special_Anthrax,             SpecialSymptomType.Fever,                SpecialSymptomType.Bacteria);
    public static readonly SpecialIllness Special_Anxiety             = Special(IllnessType.Special_Anxiety,             SpecialSymptomType.Panic,                SpecialSymptomType.Rapid_Heartbeat);
    public static readonly SpecialIllness Special_Blastomycosis       = Special(IllnessType.Special_Blastomycosis,       SpecialSymptomType.Fungal_Infection,     SpecialSymptomType.Chest_Cloud);
    public static readonly SpecialIllness Special_Bronchitis          = Special(IllnessType.Special_Bronchitis,          SpecialSymptomType.Wheezing,             SpecialSymptomType.Fatigue);
    public static readonly SpecialIllness Special_Brucellosis         = Special(IllnessType.Special_Brucellosis,         SpecialSymptomType.Bacteria,             SpecialSymptomType.Muscle_Pain);
    public static readonly SpecialIllness Special_Bubonic_plague      = Special(IllnessType.Special_Bubonic_plague,      SpecialSymptomType.Swollen_Glands,       SpecialSymptomType.Fever);
    public static readonly SpecialIllness Special_Chagas_disease      = Special(IllnessType.Special_Chagas_disease,      SpecialSymptomType.Parasite,             SpecialSymptomType.Irregular_Heartbeat);
    public static readonly SpecialIllness Special_Coeliac_disease     = Special(IllnessType.Special_Coeliac_disease,     SpecialSymptomType.Diarrhea,             SpecialSymptomType.Loss_of_Appetite);
    public static readonly SpecialIllness Special_Crohns_disease      = Special(IllnessType.Special_Crohns_disease,      SpecialSymptomType.Abdominal_Pain,       SpecialSymptomType.Abdomen_Cloud);
    public static readonly SpecialIllness Special_Diphtheria          = Special(IllnessType.Special_Diphtheria,          SpecialSymptomType.Difficulty_Swallowing, SpecialSymptomType.Bacteria);
    public static readonly SpecialIllness Special_Echovirus           = Special(IllnessType.Special_Echovirus,           SpecialSymptomType.Virus,                SpecialSymptomType.Headache);
    public static readonly SpecialIllness Special_Entamoeba           = Special(IllnessType.Special_Entamoeba,           SpecialSymptomType.Parasite,             SpecialSymptomType.Diarrhea);
    public static readonly SpecialIllness Special_Ergotism            = Special(IllnessType.Special_Ergotism,            SpecialSymptomType.Confusion,            SpecialSymptomType.Vomiting);
    public static readonly SpecialIllness Special_Flu                 = Special(IllnessType.Special_Flu,                 SpecialSymptomType.Fever,                SpecialSymptomType.Chills);
    public static readonly SpecialIllness Special_Heart_failure       = Special(IllnessType.Special_Heart_failure,       SpecialSymptomType.Shortness_of_Breath,  SpecialSymptomType.Irregular_Heartbeat);
    public static readonly SpecialIllness Special_Heat_stroke         = Special(IllnessType.Special_Heat_stroke,         SpecialSymptomType.Headache,             SpecialSymptomType.Nausea);
    public static readonly SpecialIllness Special_Hepatitis           = Special(IllnessType.Special_Hepatitis,           SpecialSymptomType.Virus,                SpecialSymptomType.Loss_of_Appetite);
    public static readonly SpecialIllness Special_Histoplasmosis      = Special(IllnessType.Special_Histoplasmosis,      SpecialSymptomType.Fungal_Infection,     SpecialSymptomType.Chest_Pain);
    public static readonly SpecialIllness Special_Hypertension        = Special(IllnessType.Special_Hypertension,        SpecialSymptomType.High_Blood_Pressure,  SpecialSymptomType.Headache);
    public static readonly SpecialIllness Special_Laryngitis          = Special(IllnessType.Special_Laryngitis,          SpecialSymptomType.Hoarseness,           SpecialSymptomType.Throat_Cloud);
    public static readonly SpecialIllness Special_Malaria             = Special(IllnessType.Special_Malaria,             SpecialSymptomType.Parasite,             SpecialSymptomType.Sweating);
    public static readonly SpecialIllness Special_Measles             = Special(IllnessType.Special_Measles,             SpecialSymptomType.Skin_Rash,            SpecialSymptomType.Fever);
    public static readonly SpecialIllness Special_Melioidosis         = Special(IllnessType.Special_Melioidosis,         SpecialSymptomType.Bacteria,             SpecialSymptomType.Chest_Cloud);
    public static readonly SpecialIllness Special_Meningitis          = Special(IllnessType.Special_Meningitis,          SpecialSymptomType.Headache,             SpecialSymptomType.Febrile_Seizure);
    public static readonly SpecialIllness Special_Mononucleosis       = Special(IllnessType.Special_Mononucleosis,       SpecialSymptomType.Swollen_Glands,       SpecialSymptomType.Fatigue);
    public static readonly SpecialIllness Special_Mucormycosis        = Special(IllnessType.Special_Mucormycosis,        SpecialSymptomType.Fungal_Infection,     SpecialSymptomType.Headache);
    public static readonly SpecialIllness Special_Mycoplasma          = Special(IllnessType.Special_Mycoplasma,          SpecialSymptomType.Bacteria,             SpecialSymptomType.Sore_Throat);
    public static readonly SpecialIllness Special_Nephroptosis        = Special(IllnessType.Special_Nephroptosis,        SpecialSymptomType.Abdominal_Pain,       SpecialSymptomType.Nausea);
    public static readonly SpecialIllness Special_Neurocysticercosis  = Special(IllnessType.Special_Neurocysticercosis,  SpecialSymptomType.Parasite,             SpecialSymptomType.Febrile_Seizure);
    public static readonly SpecialIllness Special_Pneumonia           = Special(IllnessType.Special_Pneumonia,           SpecialSymptomType.Difficulty_Breathing, SpecialSymptomType.Fever);
    public static readonly SpecialIllness Special_Sarcoidosis         = Special(IllnessType.Special_Sarcoidosis,         SpecialSymptomType.Chest_Cloud,          SpecialSymptomType.Fatigue);
    public static readonly SpecialIllness Special_Serotonin_syndrome  = Special(IllnessType.Special_Serotonin_syndrome,  SpecialSymptomType.Restlessnes,          SpecialSymptomType.Rapid_Heartbeat);
    public static readonly SpecialIllness Special_Sporotrichosis      = Special(IllnessType.Special_Sporotrichosis,      SpecialSymptomType.Fungal_Infection,     SpecialSymptomType.Skin_Rash);
    public static readonly SpecialIllness Special_Takayasus_arteritis = Special(IllnessType.Special_Takayasus_arteritis, SpecialSymptomType.High_Blood_Pressure,  SpecialSymptomType.Muscle_Pain);
    public static readonly SpecialIllness Special_Toxoplasmosis       = Special(IllnessType.Special_Toxoplasmosis,       SpecialSymptomType.Parasite,             SpecialSymptomType.Muscle_Pain);
    public static readonly SpecialIllness Special_Tuberculosis        = Special(IllnessType.Special_Tuberculosis,        SpecialSymptomType.Chest_Cloud,          SpecialSymptomType.Sweating);
    public static readonly SpecialIllness Special_Typhus              = Special(IllnessType.Special_Typhus,              SpecialSymptomType.Bacteria,             SpecialSymptomType.Skin_Rash);
    public static readonly SpecialIllness Special_Whooping_Cough      = Special(IllnessType.Special_Whooping_Cough,      SpecialSymptomType.Wheezing,             SpecialSymptomType.Vomiting);
    /// <summary>
    /// Because the keys come from the type, a new special type needs ILLNESS_DEF_&lt;TYPE&gt;_NAME
    /// and _DESC entries using the upper-cased form of its enum name.
    /// </summary>
    public static readonly SpecialIllness Special_Yellow_Fever        = Special(IllnessType.Special_Yellow_Fever,        SpecialSymptomType.Virus,                SpecialSymptomType.Fever);
    #endregion
}
