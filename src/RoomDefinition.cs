/*
 * Holds a fixed table of room definitions keyed by RoomType and answers questions about a room
 * type through static accessors. Each accessor looks up the entry and returns an empty value (0,
 * an empty string, null or false) when the type has none. Upgrade levels are generated by
 * StandardLevels from five numbers per room. A level's required player level is derived from the
 * type's unlock level, which is the first entry of AllowedRoomsLevels. Icons are loaded from
 * Resources on first use and kept on the definition.
 */
using System.Collections.Generic;
using UnityEngine;

// The rooms a hospital can build: shop data, treatment stats and the upgrade levels of each RoomType.
// Levels are player levels as stored (PlayerProfile.GetUserDisplayLevel shows them one higher).
public class RoomDefinition
{
    /// <summary>
    /// One entry of a room's level list: index 0 is the newly built room and index n is the nth
    /// upgrade.
    /// </summary>
    public class RoomLevelDefinition
    {
        public int UpgradeCost;
        public int BlueprintCost;
        /// <summary>
        /// StandardLevels stores the time cut negated, so a cut of 2 is held as -2.
        /// </summary>
        public int TimeReduction;
        public int IncomeBonus;
        public int StorageIncrease;
        /// <summary>
        /// This is the total number of people served at this level, not an increase over the
        /// previous level.
        /// </summary>
        public int AllowedPatients;
        public int LevelsAfterUnlock;

        public RoomLevelDefinition(int upgradeCost, int blueprintCost, int timeReduction, int incomeBonus, int storageIncrease, int allowedPatients, int levelsAfterUnlock)
        {
            UpgradeCost = upgradeCost;
            BlueprintCost = blueprintCost;
            TimeReduction = timeReduction;
            IncomeBonus = incomeBonus;
            StorageIncrease = storageIncrease;
            AllowedPatients = allowedPatients;
            LevelsAfterUnlock = levelsAfterUnlock;
        }

        // An upgrade needs the player to be a number of levels past the level the room type unlocks at.
        public int GetRequiredLevel(RoomType roomType)
        {
            // For example, Lab unlocks at level 4, and its second upgrade has LevelsAfterUnlock 4,
            // so it needs player level 8.
            return GetRoomUnlockLevel(roomType) + LevelsAfterUnlock;
        }
    }

    /// <summary>
    /// Each definition has exactly one kind, and the kind decides which of the IsRoom checks pass.
    /// </summary>
    enum RoomKind
    {
        Reception,
        Diagnosis,
        Treatment,
        Utility,
        Needs
    }

    #region Fields
    /// <summary>
    /// The icon is loaded from IconPath on the first read of Icon.
    /// </summary>
    Sprite icon;
    RoomKind kind;
    public string NameKey;
    public string ShortNameKey;
    public string DescriptionKey;
    public string IconPath;
    public int Size;
    public int Price;
    public int[] AllowedRoomsLevels;    // the player level at which the 1st, 2nd, ... room of the type may be built
    public float TreatmentTime;
    public int TreatmentCost;
    public int MaxStoredMoney;
    public int AllowedPeople;
    public bool RequiresDoctor;
    /// <summary>
    /// In the table, only Pharmacy sets this flag.
    /// </summary>
    public bool DoctorIsNurse;
    public List<RoomLevelDefinition> Levels;
    #endregion

    /// <summary>
    /// Localization keys and the icon path are built from the key. "GP" gives "ROOM_DEF_GP_NAME"
    /// and "UI/RoomIcons/room_gp_ui".
    /// </summary>
    RoomDefinition(string key, int size, int price, int[] allowedRoomsLevels, float treatmentTime, int treatmentCost, int maxStoredMoney,
        int allowedPeople, RoomKind roomKind, bool requiresDoctor, bool doctorIsNurse, List<RoomLevelDefinition> levels)
    {
        NameKey = "ROOM_DEF_" + key + "_NAME";
        ShortNameKey = "ROOM_DEF_" + key + "_SHORTNAME";
        DescriptionKey = "ROOM_DEF_" + key + "_DESC";
        IconPath = "UI/RoomIcons/room_" + key.ToLowerInvariant() + "_ui";
        Size = size;
        Price = price;
        AllowedRoomsLevels = allowedRoomsLevels;
        TreatmentTime = treatmentTime;
        TreatmentCost = treatmentCost;
        MaxStoredMoney = maxStoredMoney;
        AllowedPeople = allowedPeople;
        kind = roomKind;
        RequiresDoctor = requiresDoctor;
        DoctorIsNurse = doctorIsNurse;
        Levels = levels;
    }

    public Sprite Icon
    {
        get
        {
            // A missing sprite leaves the field null, so Resources is tried again on each read.
            if (icon == null)
            {
                icon = Resources.Load<Sprite>(IconPath);
            }
            return icon;
        }
    }

    // Level 0 is the newly built room; upgrades 1-4 cost more money, blueprints and player levels each,
    // cut the treatment time, add income and storage, and every second upgrade serves one more person.
    static List<RoomLevelDefinition> StandardLevels(int people, int cost, int timeReduction, int income, int storage)
    {
        var levels = new List<RoomLevelDefinition> { new RoomLevelDefinition(0, 0, 0, 0, 0, people, 0) };
        for (int i = 1; i <= 4; i++)
        {
            // As an example, GP's StandardLevels(1, 400, 1, 5, 50) gives level 1: cost 400, 0
            // blueprints, time -1, 1 person, 2 levels after unlock. Level 2: cost 800, 1
            // blueprint, 2 people, 4 levels after unlock. Level 4: cost 1600, 3 blueprints, 3
            // people, 8 levels after unlock. Income and storage are the same amount at each level.
            levels.Add(new RoomLevelDefinition(cost * i, i - 1, -timeReduction, income, storage, people + i / 2, 2 * i));
        }
        return levels;
    }

    #region Definitions
    /// <summary>
    /// Each RoomType has at most one entry, and RoomType.None has none. Every AllowedRoomsLevels
    /// array here has at least one entry, which GetRoomUnlockLevel relies on.
    /// </summary>
    static readonly Dictionary<RoomType, RoomDefinition> Definitions = new Dictionary<RoomType, RoomDefinition>(new RoomTypeComparer())
    {
        // key, size, price, allowed at levels, treatment time, income per treatment, max stored money, people, kind, doctor, nurse, levels(people, upgrade cost, time cut, income+, storage+)
        { RoomType.Reception,      new RoomDefinition("RECEPTION",    5,   500, new[] { 0, 15 },       5f,   0,    0, 1, RoomKind.Reception, false, false, StandardLevels(1,   300, 1,  0,   0)) },
        { RoomType.GP,             new RoomDefinition("GP",           3,   800, new[] { 0, 5, 12 },   10f,  20,  200, 1, RoomKind.Diagnosis, true,  false, StandardLevels(1,   400, 1,  5,  50)) },
        { RoomType.Pharmacy,       new RoomDefinition("PHARMACY",     3,   800, new[] { 0, 3, 8, 14 }, 12f, 30,  300, 1, RoomKind.Treatment, true,  true,  StandardLevels(1,   500, 1,  8,  75)) },
        { RoomType.HandymanCloset, new RoomDefinition("HANDYMAN",     3,   300, new[] { 0, 10 },      10f,   0,    0, 1, RoomKind.Utility,   false, false, StandardLevels(1,   300, 1,  0,   0)) },
        { RoomType.ORL,            new RoomDefinition("ORL",          3,  1500, new[] { 2, 11 },      15f,  35,  350, 1, RoomKind.Diagnosis, true,  false, StandardLevels(1,   750, 1,  9,  90)) },
        { RoomType.Toilet,         new RoomDefinition("TOILET",       3,  1000, new[] { 3, 7, 13 },    8f,   0,    0, 1, RoomKind.Needs,     false, false, StandardLevels(1,   400, 1,  0,   0)) },
        { RoomType.StaffRoom,      new RoomDefinition("STAFFROOM",    3,  2000, new[] { 4, 12 },      30f,   0,    0, 2, RoomKind.Utility,   false, false, StandardLevels(2,   600, 2,  0,   0)) },
        { RoomType.Lab,            new RoomDefinition("LAB",          3,  3000, new[] { 4, 13 },      20f,  45,  450, 1, RoomKind.Diagnosis, true,  false, StandardLevels(1,  1500, 2, 11, 110)) },
        { RoomType.Cafe,           new RoomDefinition("CAFE",         3,  2500, new[] { 5, 14 },      12f,  15,  300, 2, RoomKind.Needs,     false, false, StandardLevels(2,   800, 1,  4,  75)) },
        { RoomType.Pulmo,          new RoomDefinition("PULMO",        3,  5000, new[] { 6, 16 },      22f,  60,  600, 1, RoomKind.Diagnosis, true,  false, StandardLevels(1,  2500, 2, 15, 150)) },
        { RoomType.XRay,           new RoomDefinition("XRAY",         3,  7000, new[] { 7, 17 },      25f,  70,  700, 1, RoomKind.Diagnosis, true,  false, StandardLevels(1,  3500, 2, 18, 175)) },
        { RoomType.Psychologist,   new RoomDefinition("PSYCHOLOGIST", 3,  9000, new[] { 8, 18 },      28f,  80,  800, 1, RoomKind.Treatment, true,  false, StandardLevels(1,  4500, 2, 20, 200)) },
        { RoomType.Cardiologist,   new RoomDefinition("CARDIOLOGIST", 3, 12000, new[] { 9, 19 },      30f,  90,  900, 1, RoomKind.Diagnosis, true,  false, StandardLevels(1,  6000, 3, 22, 225)) },
        { RoomType.Gastro,         new RoomDefinition("GASTRO",       3, 15000, new[] { 10, 20 },     32f, 100, 1000, 1, RoomKind.Diagnosis, true,  false, StandardLevels(1,  7500, 3, 25, 250)) },
        { RoomType.Ultrasound,     new RoomDefinition("ULTRASOUND",   3, 20000, new[] { 12, 22 },     35f, 120, 1200, 1, RoomKind.Diagnosis, true,  false, StandardLevels(1, 10000, 3, 30, 300)) }
    };
    #endregion

    #region Accessors
    // RoomType.None (and any type without a definition) answers empty values: the shop sorts all enum values.
    static RoomDefinition Get(RoomType roomType)
    {
        RoomDefinition definition;
        Definitions.TryGetValue(roomType, out definition);
        return definition;
    }

    public static string GetRoomName(RoomType roomType)
    {
        var definition = Get(roomType);
        return definition == null ? string.Empty : LocalizationManager.GetText(definition.NameKey);
    }

    public static string GetRoomShortName(RoomType roomType)
    {
        var definition = Get(roomType);
        return definition == null ? string.Empty : LocalizationManager.GetText(definition.ShortNameKey);
    }

    public static string GetRoomDescription(RoomType roomType)
    {
        var definition = Get(roomType);
        return definition == null ? string.Empty : LocalizationManager.GetText(definition.DescriptionKey);
    }

    public static Sprite GetRoomIcon(RoomType roomType)
    {
        var definition = Get(roomType);
        return definition == null ? null : definition.Icon;
    }

    public static int GetRoomSize(RoomType roomType)
    {
        var definition = Get(roomType);
        return definition == null ? 0 : definition.Size;
    }

    public static int GetRoomPrice(RoomType roomType)
    {
        var definition = Get(roomType);
        return definition == null ? 0 : definition.Price;
    }

    public static int GetRoomUnlockLevel(RoomType roomType)
    {
        var definition = Get(roomType);
        // This reads the first threshold, so ORL unlocks at 2 and Reception at 0.
        return definition == null ? 0 : definition.AllowedRoomsLevels[0];
    }

    public static int GetAllowedRoomsForType(RoomType roomType, int playerLevel)
    {
        var definition = Get(roomType);
        if (definition == null)
        {
            return 0;
        }

        int count = 0;
        // Thresholds at or below the player level are counted, so the array need not be sorted.
        // Pharmacy's {0, 3, 8, 14} allows 3 rooms at level 8.
        for (int i = 0; i < definition.AllowedRoomsLevels.Length; i++)
        {
            if (definition.AllowedRoomsLevels[i] <= playerLevel)
            {
                count++;
            }
        }
        return count;
    }

    // The room types of which the player may build one more room from this level on (a first one included).
    public static List<RoomType> GetRoomsWhichUnlockAtLevel(int playerLevel)
    {
        var rooms = new List<RoomType>();
        foreach (var roomType in EnumUtil.GetValues<RoomType>())
        {
            // The counts at this level and the level before are compared. At level 3, Pharmacy
            // goes from 1 to 2 and Toilet from 0 to 1, so both are listed. At level 0 the
            // comparison is against -1, so Reception, GP, Pharmacy and HandymanCloset are listed.
            if (GetAllowedRoomsForType(roomType, playerLevel) > GetAllowedRoomsForType(roomType, playerLevel - 1))
            {
                rooms.Add(roomType);
            }
        }
        return rooms;
    }

    public static float GetRoomTreatmentSpeed(RoomType roomType)
    {
        var definition = Get(roomType);
        return definition == null ? 0f : definition.TreatmentTime;
    }

    public static int GetRoomTreatmentCost(RoomType roomType)
    {
        var definition = Get(roomType);
        return definition == null ? 0 : definition.TreatmentCost;
    }

    public static int GetRoomMaxStoredMoney(RoomType roomType)
    {
        var definition = Get(roomType);
        return definition == null ? 0 : definition.MaxStoredMoney;
    }

    public static int GetRoomAllowedPeople(RoomType roomType)
    {
        var definition = Get(roomType);
        return definition == null ? 0 : definition.AllowedPeople;
    }

    public static bool GetDoesRoomRequireDoctor(RoomType roomType)
    {
        var definition = Get(roomType);
        return definition != null && definition.RequiresDoctor;
    }

    public static bool GetIsRoomDoctorNurse(RoomType roomType)
    {
        var definition = Get(roomType);
        return definition != null && definition.DoctorIsNurse;
    }

    public static int GetRoomMaxLevel(RoomType roomType)
    {
        var definition = Get(roomType);
        // The max level is the last index of the level list: 4 for every room built by
        // StandardLevels, and 0 for a type without a definition.
        return definition == null ? 0 : definition.Levels.Count - 1;
    }

    // The level a room of the given current level upgrades to, or null at the max level.
    public static RoomLevelDefinition GetNextRoomLevel(RoomType roomType, int currentLevel)
    {
        var definition = Get(roomType);
        // A current level of 3 returns Levels[4], and a current level of 4 returns null.
        if (definition == null || currentLevel + 1 >= definition.Levels.Count)
        {
            return null;
        }
        return definition.Levels[currentLevel + 1];
    }

    public static bool IsRoomReception(RoomType roomType)
    {
        return IsKind(roomType, RoomKind.Reception);
    }

    public static bool IsRoomDiagnosisRoom(RoomType roomType)
    {
        return IsKind(roomType, RoomKind.Diagnosis);
    }

    public static bool IsRoomTreatmentRoom(RoomType roomType)
    {
        return IsKind(roomType, RoomKind.Treatment);
    }

    // The utility tab holds the staff's rooms and the rooms for the patients' needs.
    public static bool IsRoomUtilityRoom(RoomType roomType)
    {
        // Needs rooms pass both this check and IsRoomPatientNeedsRelated, so Toilet and Cafe count
        // as utility rooms too.
        return IsKind(roomType, RoomKind.Utility) || IsKind(roomType, RoomKind.Needs);
    }

    public static bool IsRoomPatientNeedsRelated(RoomType roomType)
    {
        return IsKind(roomType, RoomKind.Needs);
    }

    static bool IsKind(RoomType roomType, RoomKind roomKind)
    {
        var definition = Get(roomType);
        // A type without a definition matches no kind.
        return definition != null && definition.kind == roomKind;
    }
    #endregion
}
