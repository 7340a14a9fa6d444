/*
 * Static lookup tables that turn patient subclasses, illnesses and patient model types into
 * resource folder names, portrait sprite names and default model types. A static constructor
 * builds a reverse map from illness resource name back to illness type. Every lookup returns null,
 * or RegularMale for model types, when a key is missing, so callers must handle a null folder
 * name.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Contains metadata that helps with managing resources by name and location.
/// </summary>
public class ResourceOptions
{
    /// <summary>
    /// Each patient subclass maps to a resource folder, a portrait sprite name and a body model.
    /// Example: RegularMale gives folder "Illnesses/Flu", sprite "Flu" and model RegularMale. Two
    /// subclasses use folder names without the "Illnesses/" prefix.
    /// </summary>
    private static Dictionary<PatientSubClass, PatientSubclassOptions> patientSubClassOptions =
        new Dictionary<PatientSubClass, PatientSubclassOptions>()
        {
            { PatientSubClass.RegularMale, new PatientSubclassOptions("Illnesses/Flu", "Flu", PatientModelType.RegularMale) },
            { PatientSubClass.RegularFemale, new PatientSubclassOptions("Illnesses/EnlargedHeart", "EnlargedHeart", PatientModelType.BlackFemale) },
            { PatientSubClass.OldMale, new PatientSubclassOptions("Illnesses/LungDisease", "LungDisease", PatientModelType.WheelchairGrandpa) },
            { PatientSubClass.OldFemale, new PatientSubclassOptions("Illnesses/SinusDisease", "SinusDisease", PatientModelType.WalkerGrandma) },
            { PatientSubClass.UpperMiddleMale, new PatientSubclassOptions("Illnesses/Allergy", "Allergy", PatientModelType.AsianHipster) },
            { PatientSubClass.UpperMiddleFemale, new PatientSubclassOptions("Illnesses/HeartValveProblem", "HeartValveProblem", PatientModelType.WhiteFemale) },
            { PatientSubClass.RichFemale, new PatientSubclassOptions("Illnesses/FracturedRib", "FracturedRib", PatientModelType.RichAsianFemale) },
            { PatientSubClass.RichMale, new PatientSubclassOptions("Illnesses/Pneumonia", "Pneumonia", PatientModelType.Arab) },
            { PatientSubClass.VipFemale, new PatientSubclassOptions("Madonna", "Madonna", PatientModelType.Madonna) },
            { PatientSubClass.VipMale, new PatientSubclassOptions("Usain", "Usain", PatientModelType.Usain) },
        };

    /// <summary>
    /// Each illness maps to a resource name and the model that shows it. Several illnesses share
    /// one model, for example RegularMale for CommonCold, Flu, HighBloodSugar and SprainedAnkle.
    /// Resource names must stay distinct, because the reverse map keeps only one illness per name.
    /// "Common Cold" is the only entry whose name differs from its enum member, and it contains a
    /// space.
    /// </summary>
    private static Dictionary<IllnessType, IllnessOptions> illnessOptions =
        new Dictionary<IllnessType, IllnessOptions>()
        {
            // for common illnesses, a resource has to be placed in the Illness folder with the same name
            // try to keep the Illness types the same across layers

            {IllnessType.CommonCold, new IllnessOptions("Common Cold", PatientModelType.RegularMale)},
            {IllnessType.SkinRash, new IllnessOptions("SkinRash", PatientModelType.BlackFemale)},

            {IllnessType.Flu, new IllnessOptions("Flu", PatientModelType.RegularMale)},
            {IllnessType.Anemia, new IllnessOptions("Anemia", PatientModelType.BlackFemale)},

            {IllnessType.HighBloodSugar, new IllnessOptions("HighBloodSugar", PatientModelType.RegularMale)},
            {IllnessType.Intoxication, new IllnessOptions("Intoxication", PatientModelType.RichAsianFemale)},

            {IllnessType.Laryngitis, new IllnessOptions("Laryngitis", PatientModelType.WhiteFemale)},
            {IllnessType.StrepThroat, new IllnessOptions("StrepThroat", PatientModelType.BlackFemale)},

            {IllnessType.FracturedNose, new IllnessOptions("FracturedNose", PatientModelType.AsianHipster)},
            {IllnessType.SinusDisease, new IllnessOptions("SinusDisease", PatientModelType.WalkerGrandma)},

            {IllnessType.SprainedWrist, new IllnessOptions("SprainedWrist", PatientModelType.WheelchairGrandpa)},
            {IllnessType.SprainedAnkle, new IllnessOptions("SprainedAnkle", PatientModelType.RegularMale)},
            {IllnessType.FracturedRib, new IllnessOptions("FracturedRib", PatientModelType.WhiteFemale)},

            {IllnessType.Allergy, new IllnessOptions("Allergy", PatientModelType.AsianHipster)},

            {IllnessType.Tuberculosis, new IllnessOptions("Tuberculosis", PatientModelType.WalkerGrandma)},
            {IllnessType.Pneumonia, new IllnessOptions("Pneumonia", PatientModelType.Arab)},
            {IllnessType.LungDisease, new IllnessOptions("LungDisease", PatientModelType.WheelchairGrandpa)},

            {IllnessType.Insomnia, new IllnessOptions("Insomnia", PatientModelType.RichAsianFemale)},
            {IllnessType.Anxiety, new IllnessOptions("Anxiety", PatientModelType.AsianHipster)},
            {IllnessType.Paranoia, new IllnessOptions("Paranoia", PatientModelType.WhiteFemale)},

            {IllnessType.Arrhythmia, new IllnessOptions("Arrhythmia", PatientModelType.WheelchairGrandpa)},
            {IllnessType.EnlargedHeart, new IllnessOptions("EnlargedHeart", PatientModelType.BlackFemale)},
            {IllnessType.Atherosclerosis, new IllnessOptions("Atherosclerosis", PatientModelType.Arab)},
            {IllnessType.HeartValveProblem, new IllnessOptions("HeartValveProblem", PatientModelType.WhiteFemale)},

            {IllnessType.Appendicitis, new IllnessOptions("Appendicitis", PatientModelType.Arab)},
            {IllnessType.Diarrhea, new IllnessOptions("Diarrhea", PatientModelType.AsianHipster)},
            {IllnessType.Gallstones, new IllnessOptions("Gallstones", PatientModelType.RichAsianFemale)},

            {IllnessType.Prinzmetal, new IllnessOptions("Prinzmetal", PatientModelType.AsianHipster)},

            {IllnessType.Glaucoma, new IllnessOptions("Glaucoma", PatientModelType.WheelchairGrandpaGlassesHair)},
            {IllnessType.Astigmatism, new IllnessOptions("Astigmatism", PatientModelType.AsianHipsterSunglasses)},
            {IllnessType.Cataract, new IllnessOptions("Cataract", PatientModelType.WheelchairGrandpaShortHair)},

            {IllnessType.KidneyDisease, new IllnessOptions("KidneyDisease", PatientModelType.WalkerGrandmaBun)},

            {IllnessType.Thyroiditis, new IllnessOptions("Thyroiditis", PatientModelType.AsianSchoolgirl)},

            {IllnessType.PulmonaryFibrosis, new IllnessOptions("PulmonaryFibrosis", PatientModelType.AsianPsy)},
            {IllnessType.CoronaryArtery, new IllnessOptions("CoronaryArtery", PatientModelType.Arab)},

            {IllnessType.Dermatitis, new IllnessOptions("Dermatitis", PatientModelType.BlackFemaleGlasses)},
            {IllnessType.SkinInfection, new IllnessOptions("SkinInfection", PatientModelType.RegularMaleBuff)},
            {IllnessType.KeloidScar, new IllnessOptions("KeloidScar", PatientModelType.RegularMaleHat)},

            {IllnessType.Thrombus, new IllnessOptions("Thrombus", PatientModelType.RichAsianFemaleShortHair)},
        };

    // Resources for patients are named correctly, but illnesses need to match person->knowledge->resource name correspondence.
    // Iterate through hardcoded options and fill this dict with Resource name - Illness type
    public static Dictionary<string, IllnessType> IllnessResourceNames;

    /// <summary>
    /// Maps each model type to its resource folder name. An illness or subclass model with no entry
    /// here gets a null folder from GetPatientModelFolder.
    /// </summary>
    private static Dictionary<PatientModelType, PatientModelOptions> patientModelOptions =
        new Dictionary<PatientModelType, PatientModelOptions>()
        {
            { PatientModelType.RegularMale, new PatientModelOptions("Regular male") },
            { PatientModelType.BlackFemale, new PatientModelOptions("Black female") },
            { PatientModelType.WalkerGrandma, new PatientModelOptions("Walker grandma") },
            { PatientModelType.WheelchairGrandpa, new PatientModelOptions("Wheelchair grandpa") },
            { PatientModelType.AsianHipster, new PatientModelOptions("Asian hipster") },
            { PatientModelType.WhiteFemale, new PatientModelOptions("White female") },
            { PatientModelType.RichAsianFemale, new PatientModelOptions("Rich asian female") },
            { PatientModelType.Arab, new PatientModelOptions("Arab") },
            { PatientModelType.AsianPsy, new PatientModelOptions("Asian psy") },
            { PatientModelType.Madonna, new PatientModelOptions("Madonna") },
            { PatientModelType.Usain, new PatientModelOptions("Usain") },
            { PatientModelType.AsianHipsterSunglasses, new PatientModelOptions("Asian hipster sunglasses") },
            { PatientModelType.AsianSchoolgirl, new PatientModelOptions("Rich asian schoolgirl") },
            { PatientModelType.BlackFemaleGlasses, new PatientModelOptions("Black female glasses") },
            { PatientModelType.WalkerGrandmaBun, new PatientModelOptions("Walker grandma bun hair") },
            { PatientModelType.RegularMaleBuff, new PatientModelOptions("Regular male buff") },
            { PatientModelType.RegularMaleHat, new PatientModelOptions("Regular male hat") },
            { PatientModelType.WheelchairGrandpaShortHair, new PatientModelOptions("Wheelchair grandpa short hair") },
            { PatientModelType.WheelchairGrandpaGlassesHair, new PatientModelOptions("Wheelchair grandpa glasses hair") },
            { PatientModelType.RichAsianFemaleShortHair, new PatientModelOptions("Rich asian female shorthair") },
        };


    /// <summary>
    /// Static field initializers run before this body in declaration order, so illnessOptions is
    /// already filled when it is read here.
    /// </summary>
    static ResourceOptions()
    {
        IllnessResourceNames = new Dictionary<string, IllnessType>();
        // Builds the reverse map from illnessOptions. The indexer overwrites on a duplicate name,
        // so if two illnesses shared a name, the one enumerated last would win. Example: "Flu"
        // maps to IllnessType.Flu and "Common Cold" maps to IllnessType.CommonCold.
        foreach (IllnessType illness in illnessOptions.Keys)
        {
            string folderName = GetIllnessResourcesFolderName(illness);
            IllnessResourceNames[folderName] = illness;
        }
    }

    /// <summary>
    /// Returns null for a subclass with no entry in the table.
    /// </summary>
    public static string GetPatientResourcesFolderName(PatientSubClass subclass)
    {
        PatientSubclassOptions options = GetSubclassOptions(subclass);
        if (options != null)
        {
            return options.ResourcesFolder;
        }

        return null;
    }

    /// <summary>
    /// Returns the portrait sprite name, which for most subclasses is the folder name without the
    /// "Illnesses/" prefix; returns null when the subclass is missing.
    /// </summary>
    public static string GetPatientSpriteName(PatientSubClass subclass)
    {
        PatientSubclassOptions options = GetSubclassOptions(subclass);
        if (options != null)
        {
            return options.PortraitSpriteName;
        }

        return null;
    }

    /// <summary>
    /// Falls back to RegularMale for an unknown subclass, so callers always get a usable model
    /// type.
    /// </summary>
    public static PatientModelType GetSubclassModelType(PatientSubClass subclass)
    {
        PatientSubclassOptions options = GetSubclassOptions(subclass);
        if (options != null)
        {
            return options.ModelType;
        }

        return PatientModelType.RegularMale;
    }

    /// <summary>
    /// Uses ContainsKey followed by the indexer, so an unknown subclass yields null instead of
    /// throwing.
    /// </summary>
    private static PatientSubclassOptions GetSubclassOptions(PatientSubClass subclass)
    {
        if (patientSubClassOptions.ContainsKey(subclass))
        {
            return patientSubClassOptions[subclass];
        }

        return null;
    }

    /// <summary>
    /// Returns the name used in the reverse map; the static constructor uses this method to build
    /// its keys.
    /// </summary>
    public static string GetIllnessResourcesFolderName(IllnessType illness)
    {
        IllnessOptions options = GetIllnessOptions(illness);
        if (options != null)
        {
            return options.ResourcesName;
        }

        return null;
    }

    /// <summary>
    /// The name must match exactly, including case and spaces. "Flu" gives IllnessType.Flu, while
    /// "Illnesses/Flu" or "flu" gives IllnessType.None. A null name throws, because
    /// Dictionary.ContainsKey rejects null keys.
    /// </summary>
    public static IllnessType GetIllnessByResourceName(string resourceName)
    {
        if (IllnessResourceNames.ContainsKey(resourceName))
        {
            return IllnessResourceNames[resourceName];
        }

        return IllnessType.None;
    }

    /// <summary>
    /// An illness missing from the table falls back to RegularMale, the same default used for
    /// subclasses.
    /// </summary>
    public static PatientModelType GetIllnessModelType(IllnessType illnessType)
    {
        IllnessOptions options = GetIllnessOptions(illnessType);
        if (options != null)
        {
            return options.ModelType;
        }

        return PatientModelType.RegularMale;
    }

    /// <summary>
    /// Returns null for an unknown illness, for example IllnessType.None, which the public getters
    /// turn into their defaults.
    /// </summary>
    private static IllnessOptions GetIllnessOptions(IllnessType illness)
    {
        if (illnessOptions.ContainsKey(illness))
        {
            return illnessOptions[illness];
        }

        return null;
    }

    /// <summary>
    /// Returns null when the model type has no folder entry.
    /// </summary>
    public static string GetPatientModelFolder(PatientModelType modelType)
    {
        if (patientModelOptions.ContainsKey(modelType))
        {
            return patientModelOptions[modelType].ResourcesFolder;
        }

        return null;
    }

    /// <summary>
    /// Immutable-by-use record for one subclass row; its fields are set only by the constructor.
    /// </summary>
    private class PatientSubclassOptions
    {
        public string ResourcesFolder;
        public string PortraitSpriteName;
        public PatientModelType ModelType;

        public PatientSubclassOptions(string folderName, string portraitSpriteName, PatientModelType modelType)
        {
            ResourcesFolder = folderName;
            PortraitSpriteName = portraitSpriteName;
            ModelType = modelType;
        }
    }

    /// <summary>
    /// One illness row. The constructor parameter is named as a folder, but its value is stored as
    /// the resource name used for reverse lookups.
    /// </summary>
    private class IllnessOptions
    {
        public string ResourcesName;
        public PatientModelType ModelType;

        public IllnessOptions(string resourcesFolder, PatientModelType modelType)
        {
            ResourcesName = resourcesFolder;
            ModelType = modelType;
        }
    }

    /// <summary>
    /// Holds only the folder name of one patient model.
    /// </summary>
    private class PatientModelOptions
    {
        public string ResourcesFolder;

        public PatientModelOptions(string resourcesFolder)
        {
            ResourcesFolder = resourcesFolder;
        }
    }
}
