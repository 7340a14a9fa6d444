/*
 * Scene singleton that hands out the art the game shows: single sprites, materials and prefabs set
 * on the scene object, lists of sprites and materials indexed by the game's enums, and assets
 * loaded by name from Resources (portraits and materials per illness and patient subclass, paints,
 * prop icons, the hospital layouts). A list entry the scene didn't set is loaded from Resources by
 * a path built from its key. Loaded assets are cached until Clear.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResourcesManager : MonoBehaviour
{
    private static ResourcesManager instance;

    /// <summary>
    /// When no instance is cached yet, the scene is searched, so a call made before Awake still
    /// finds the object. The result is null if the scene has no ResourcesManager.
    /// </summary>
    public static ResourcesManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<ResourcesManager>();
            }
            return instance;
        }
    }

    #region Sprites
    public Sprite CoinSprite;
    public Sprite DiamondSprite;
    public Sprite HeartSprite;
    public Sprite ExpStarSprite;
    public Sprite CommonBoxSprite;
    public Sprite UncommonBoxSprite;
    public Sprite RareBoxSprite;
    public Sprite ToiletNeedSprite;
    public Sprite SeatingNeedSprite;
    public Sprite DrinksNeedSprite;
    public Sprite CafeNeedSprite;
    public Sprite AestheticsNeedSprite;
    public Sprite SadFaceSprite;
    public Sprite RedCrossSprite;

    // Indexed by league index, filth image index and package type.
    public Sprite[] LeagueMedals;
    public Sprite[] CellFilthSprites;
    public Sprite[] CoinPackageIcons;
    public Sprite[] DiamondPackageIcons;

    // Indexed by the staff member's portrait index.
    public Sprite[] DoctorMalePortraits;
    public Sprite[] DoctorFemalePortraits;
    public Sprite[] NursePortraits;
    public Sprite[] HandymanPortraits;
    #endregion

    #region Materials
    public Material GrayscaleMat;
    public Material ValidPlacementMaterial;
    public Material InvalidPlacementMaterial;
    public Material InfoPlacementMaterial;

    // A staff member uses the entry at its model variation, wrapped to the list length.
    public Material[] DoctorMaleMaterials;
    public Material[] DoctorFemaleMaterials;
    public Material[] NurseMaterials;
    public Material[] HandymanMaterials;
    #endregion

    #region Prefabs
    public GameObject HiringListItemPrefab;
    public GameObject HorizontalMovementBarPrefab;
    public GameObject FingerHeldBarPrefab;
    public GameObject PatientLibraryListItemPrefab;
    public GameObject StoredWhItemPrefab;
    public GameObject OverflowWhItemPrefab;
    public GameObject DiscoveredRecipeWhItemPrefab;

    public RewardClaimParticle ClaimParticlePrefab;
    public WorldParticleText WorldTextUpParticlePrefab;
    public WorldUI.ThoughtBubble ThoughtBubblePrefab;
    public GridCellFilth CellFilthPrefab;

    // One prefab per effect, keyed by its ParticleType.
    public WorldParticle[] WorldParticlePrefabs;
    #endregion

    /// <summary>
    /// These layout paths are read through Load, so each property read after the first one comes
    /// from the cache.
    /// </summary>
    private const string StartingLayoutName = "Layouts/StartingLayout";
    private const string FullLayoutName = "Layouts/FullLayout";

    /// <summary>
    /// This dictionary is built on the first read of WorldVFXPrefabs and kept from then on. Clear
    /// does not reset it.
    /// </summary>
    private Dictionary<WorldVFXType, WorldParticle> worldVFXPrefabs;
    /// <summary>
    /// The cache is keyed by type name plus path. The same path asked for as a Sprite and as a
    /// Material, as the illness and subclass getters do, gives two separate entries.
    /// </summary>
    private readonly Dictionary<string, Object> loadedAssets = new Dictionary<string, Object>();

    /// <summary>
    /// The first instance to wake keeps the static slot. A later ResourcesManager never replaces
    /// it, and Instance keeps returning the first one.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    #region Layouts
    public TextAsset StartingLayoutAsset
    {
        get { return Load<TextAsset>(StartingLayoutName); }
    }

    public TextAsset FullLayoutAsset
    {
        get { return Load<TextAsset>(FullLayoutName); }
    }
    #endregion

    /// <summary>
    /// On first read, the scene prefabs are keyed by their own ParticleType, and a later entry with
    /// the same type overwrites an earlier one. Each enum value still missing is then looked up
    /// under "Prefabs/VFX/&lt;value name&gt;". A value found in neither place has no key, so
    /// lookups must handle a missing entry.
    /// </summary>
    public Dictionary<WorldVFXType, WorldParticle> WorldVFXPrefabs
    {
        get
        {
            if (worldVFXPrefabs == null)
            {
                worldVFXPrefabs = new Dictionary<WorldVFXType, WorldParticle>();
                for (int i = 0; WorldParticlePrefabs != null && i < WorldParticlePrefabs.Length; i++)
                {
                    if (WorldParticlePrefabs[i] != null)
                    {
                        worldVFXPrefabs[WorldParticlePrefabs[i].ParticleType] = WorldParticlePrefabs[i];
                    }
                }
                foreach (WorldVFXType type in System.Enum.GetValues(typeof(WorldVFXType)))
                {
                    if (!worldVFXPrefabs.ContainsKey(type))
                    {
                        WorldParticle prefab = Resources.Load<WorldParticle>("Prefabs/VFX/" + type);
                        if (prefab != null)
                        {
                            // This sets the type on the loaded prefab asset itself, so the
                            // prefab's ParticleType agrees with the key it is stored under.
                            prefab.ParticleType = type;
                            worldVFXPrefabs[type] = prefab;
                        }
                    }
                }
            }
            return worldVFXPrefabs;
        }
    }

    #region Patients
    public Sprite GetIllnessPortrait(IllnessType illnessType)
    {
        return Load<Sprite>(GetIllnessPath(illnessType));
    }

    public Material GetIllnessMaterial(IllnessType illnessType)
    {
        return Load<Material>(GetIllnessPath(illnessType));
    }

    public Sprite GetSubclassPortrait(PatientSubClass subclass)
    {
        return Load<Sprite>(GetSubclassPath(subclass));
    }

    public Material GetSubclassMaterial(PatientSubClass subclass)
    {
        return Load<Material>(GetSubclassPath(subclass));
    }

    // An illness keeps its portrait and material in "Illnesses/<name>/<name>", as the subclass table does.
    private static string GetIllnessPath(IllnessType illnessType)
    {
        // When ResourceOptions gives no folder name, the enum's own name is used for both the
        // folder and the file.
        string name = ResourceOptions.GetIllnessResourcesFolderName(illnessType) ?? illnessType.ToString();
        return "Illnesses/" + name + "/" + name;
    }

    private static string GetSubclassPath(PatientSubClass subclass)
    {
        // The folder and the sprite name fall back to the enum name each on their own. A subclass
        // that has only a folder entry loads "<folder>/<subclass name>".
        string folder = ResourceOptions.GetPatientResourcesFolderName(subclass) ?? subclass.ToString();
        string sprite = ResourceOptions.GetPatientSpriteName(subclass) ?? subclass.ToString();
        return folder + "/" + sprite;
    }
    #endregion

    #region Staff
    /// <summary>
    /// A scene list with entries is returned as it is. A null or empty list is replaced by a
    /// one-element array loaded from "Materials/People/&lt;staff name&gt;", so callers always get
    /// at least one element, though that element is null if the asset is missing.
    /// </summary>
    public Material[] GetStaffMaterials(PersonType personType, PersonGender gender)
    {
        Material[] materials = SelectStaffList(personType, gender, DoctorMaleMaterials, DoctorFemaleMaterials, NurseMaterials, HandymanMaterials);
        if (materials == null || materials.Length == 0)
        {
            materials = new Material[] { Load<Material>("Materials/People/" + GetStaffName(personType, gender)) };
        }
        return materials;
    }

    public Sprite GetStaffPortrait(PersonType personType, PersonGender gender, int portraitIndex)
    {
        Sprite[] portraits = SelectStaffList(personType, gender, DoctorMalePortraits, DoctorFemalePortraits, NursePortraits, HandymanPortraits);
        // An unset or out-of-range portrait falls back to a path with the index appended. For
        // example, a female doctor at index 3 loads "Portraits/Staff/Doctor female 3".
        return Pick(portraits, portraitIndex, "Portraits/Staff/" + GetStaffName(personType, gender) + " " + portraitIndex);
    }

    /// <summary>
    /// Any person type other than Nurse or Handyman gets a doctor list chosen by gender, and any
    /// gender other than Female gets the male list.
    /// </summary>
    private static T[] SelectStaffList<T>(PersonType personType, PersonGender gender, T[] doctorMale, T[] doctorFemale, T[] nurse, T[] handyman)
    {
        if (personType == PersonType.Nurse)
        {
            return nurse;
        }
        if (personType == PersonType.Handyman)
        {
            return handyman;
        }
        return gender == PersonGender.Female ? doctorFemale : doctorMale;
    }

    // The names the people prefabs have in Resources ("Prefabs/People/Doctor male", ...).
    private static string GetStaffName(PersonType personType, PersonGender gender)
    {
        if (personType == PersonType.Nurse)
        {
            return "Nurse";
        }
        if (personType == PersonType.Handyman)
        {
            return "Handyman";
        }
        return gender == PersonGender.Female ? "Doctor female" : "Doctor male";
    }
    #endregion

    #region Paints
    public Material GetPaintMaterial(FloorPaintType paintType)
    {
        // Each paint getter reads the paint's definition and loads the material or sprite name it
        // names from the "Paints/" folder.
        return Load<Material>("Paints/" + PaintDefinition.GetFloorDefinition(paintType).MaterialName);
    }

    public Material GetPaintMaterial(InnerWallPaintType paintType)
    {
        return Load<Material>("Paints/" + PaintDefinition.GetInnerWallDefinition(paintType).MaterialName);
    }

    public Material GetPaintMaterial(OuterWallPaintType paintType)
    {
        return Load<Material>("Paints/" + PaintDefinition.GetOuterWallDefinition(paintType).MaterialName);
    }

    public Sprite GetPaintSprite(FloorPaintType paintType)
    {
        return Load<Sprite>("Paints/" + PaintDefinition.GetFloorDefinition(paintType).SpriteName);
    }

    public Sprite GetPaintSprite(InnerWallPaintType paintType)
    {
        return Load<Sprite>("Paints/" + PaintDefinition.GetInnerWallDefinition(paintType).SpriteName);
    }

    public Sprite GetPaintSprite(OuterWallPaintType paintType)
    {
        return Load<Sprite>("Paints/" + PaintDefinition.GetOuterWallDefinition(paintType).SpriteName);
    }
    #endregion

    #region Icons
    public Sprite GetPropIcon(string iconName)
    {
        return Load<Sprite>("Icons/Props/" + iconName);
    }

    public Sprite GetLeagueMedal(int leagueIndex)
    {
        return Pick(LeagueMedals, leagueIndex, "Icons/Leagues/Medal " + leagueIndex);
    }

    public Sprite GetCellFilthSprite(int imageIndex)
    {
        return Pick(CellFilthSprites, imageIndex, "Sprites/Filth/Filth " + imageIndex);
    }

    public Sprite GetCoinPackageIcon(CoinPackageType packageType)
    {
        // The enum's integer value indexes the scene list, while the fallback path uses the
        // value's name.
        return Pick(CoinPackageIcons, (int)packageType, "Icons/Shop/" + packageType);
    }

    public Sprite GetDiamondPackageIcon(DiamondPackageType packageType)
    {
        return Pick(DiamondPackageIcons, (int)packageType, "Icons/Shop/" + packageType);
    }
    #endregion

    /// <summary>
    /// Forgets the assets loaded by name and empties the pools of world objects (they go with the
    /// hospital scene), so the next hospital loads and pools them afresh.
    /// </summary>
    public void Clear()
    {
        loadedAssets.Clear();
        PooledResourceManager.Instance.Clear();
        // This runs after the cache is emptied, because assets the dictionary still referenced
        // would otherwise count as in use.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// The scene entry is used only when the list exists, the index is in range and the entry is
    /// set. Every other case, including a negative index, loads from the path instead.
    /// </summary>
    private T Pick<T>(T[] items, int index, string path) where T : Object
    {
        if (items != null && index >= 0 && index < items.Length && items[index] != null)
        {
            return items[index];
        }
        return Load<T>(path);
    }

    /// <summary>
    /// A cached null (a missing asset) or a destroyed object counts as a miss, so a missing asset
    /// is asked of Resources again on every call.
    /// </summary>
    private T Load<T>(string path) where T : Object
    {
        string key = typeof(T).Name + ":" + path;
        Object asset;
        if (!loadedAssets.TryGetValue(key, out asset) || asset == null)
        {
            asset = Resources.Load<T>(path);
            loadedAssets[key] = asset;
        }
        return asset as T;
    }
}
