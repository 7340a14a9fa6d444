/*
 * Holds the table of every warehouse item, keyed by WarehouseItemType, and answers per-item
 * queries from it through GetItemDefinition. Each static getter looks the type up and falls back
 * to a neutral value (empty name, null sprite, zero or false) when the type is missing, so callers
 * of those getters never have to handle a null definition. The static constructor builds
 * ProducableItems from the table once. The gear reward and the store selection filter the table or
 * that list each time they are called. Names are localized on each read, while sprites are loaded
 * from Resources on first use and then cached.
 */
using System.Collections.Generic;
using UnityEngine;

// Every warehouse item: name, sprite, price, production, stack size, equipment and booster bonuses.
// Production levels are player levels (0 = the first level). Crafted items get their price from
// their recipe's ingredients (CraftingDefinition), so their table price is 0.
public class WarehouseItemDefinition
{
    #region Fields
    /// <summary>
    /// Localization key rather than display text; the Name property resolves it on every read.
    /// </summary>
    private string nameKey;
    /// <summary>
    /// Sprite cache, null until the Sprite property first loads it.
    /// </summary>
    private Sprite sprite;
    /// <summary>
    /// Full Resources path: the constructor prefixes the folder, so "herbal_tea" becomes
    /// "Sprites/WarehouseItems/herbal_tea".
    /// </summary>
    public string SpriteName;
    /// <summary>
    /// Stored as a float although every table value is whole. ProducableItemClicked truncates it to
    /// long when it checks whether the player can pay.
    /// </summary>
    public float Price;
    /// <summary>
    /// Zero for the blueprint and for every gear entry, none of which is producible.
    /// </summary>
    public float ProductionTime;
    /// <summary>
    /// GetRandomStoreItemsSelection counts an item as discovered when this value is at most its
    /// maxLevel, so 0 is available from the start.
    /// </summary>
    public int ProductionLevel;
    /// <summary>
    /// In the table: 25 for boosters, 10 for crafted items, 100 for blueprints and 5 for gear.
    /// </summary>
    public int MaxStack;
    /// <summary>
    /// The only flag the static constructor reads. In the table it is true for exactly the eight
    /// Booster_ entries.
    /// </summary>
    public bool IsProducable;
    // boosters: patient bonuses are fractions of health/happiness, staff energy is in energy points
    public float PatientHealthBonus;
    /// <summary>
    /// A positive value here or in PatientHealthBonus makes IsItemPatientBoost return true.
    /// </summary>
    public float PatientHappinessBonus;
    /// <summary>
    /// Raw energy points; GetEffectiveStaffEnergyBonus turns them into a share of the staff
    /// member's stamina.
    /// </summary>
    public int StaffEnergyBonus;
    public float StaffHappinessBonus;
    // equipment (gear)
    public bool IsStaffEquipment;
    /// <summary>
    /// Either this flag or IsStaffEquipment makes IsEquippable true, and so lets
    /// GetRandomGearReward pick the item.
    /// </summary>
    public bool IsRoomEquipment;
    /// <summary>
    /// GetRandomGearReward compares this by the enum's numeric value.
    /// </summary>
    public GearQuality Quality;
    public int SkillBonus;
    public int StaminaBonus;
    public int CharismaBonus;
    /// <summary>
    /// No table entry sets income, happiness or time; the antibacterial soap is the only entry with
    /// a room bonus (health 5).
    /// </summary>
    public int RoomIncomeBonus;
    public int RoomHealthBonus;
    public int RoomHappinessBonus;
    public int RoomTimeBonus;
    #endregion

    /// <summary>
    /// Every parameter after maxStack has a zero, false or Common default, so table entries pass
    /// only the bonuses they use, by name.
    /// </summary>
    public WarehouseItemDefinition(
        string name,
        string spriteName,
        float price,
        float productionTime,
        int productionLevel,
        int maxStack,
        bool isProducable = false,
        float patientHealthBonus = 0f,
        float patientHappinessBonus = 0f,
        int staffEnergyBonus = 0,
        float staffHappinessBonus = 0f,
        bool isStaffEquipment = false,
        bool isRoomEquipment = false,
        GearQuality quality = GearQuality.Common,
        int skillBonus = 0,
        int staminaBonus = 0,
        int charismaBonus = 0,
        int roomIncomeBonus = 0,
        int roomHealthBonus = 0,
        int roomHappinessBonus = 0,
        int roomTimeBonus = 0)
    {
        nameKey = name;
        SpriteName = string.Concat("Sprites/WarehouseItems/", spriteName);
        Price = price;
        ProductionTime = productionTime;
        ProductionLevel = productionLevel;
        MaxStack = maxStack;
        IsProducable = isProducable;
        PatientHealthBonus = patientHealthBonus;
        PatientHappinessBonus = patientHappinessBonus;
        StaffEnergyBonus = staffEnergyBonus;
        StaffHappinessBonus = staffHappinessBonus;
        IsStaffEquipment = isStaffEquipment;
        IsRoomEquipment = isRoomEquipment;
        Quality = quality;
        SkillBonus = skillBonus;
        StaminaBonus = staminaBonus;
        CharismaBonus = charismaBonus;
        RoomIncomeBonus = roomIncomeBonus;
        RoomHealthBonus = roomHealthBonus;
        RoomHappinessBonus = roomHappinessBonus;
        RoomTimeBonus = roomTimeBonus;
    }

    public string Name
    {
        // Looks the text up again on every read instead of caching it.
        get { return LocalizationManager.GetText(nameKey); }
    }

    public Sprite Sprite
    {
        get
        {
            // If Resources.Load finds nothing it returns null, the cache stays empty, and every
            // later read tries the load again.
            if (sprite == null)
            {
                sprite = Resources.Load<Sprite>(SpriteName);
            }
            return sprite;
        }
    }

    public bool IsEquippable
    {
        // Covers both staff gear and room gear, so the soap counts as equippable too.
        get { return IsStaffEquipment || IsRoomEquipment; }
    }

    #region Definitions
    /// <summary>
    /// readonly fixes only the dictionary reference. The definitions inside are single shared
    /// instances, so writing to one of their public fields changes that item for every caller. A
    /// duplicate key in this initializer throws during type initialization, because the collection
    /// initializer calls Add.
    /// </summary>
    private static readonly Dictionary<WarehouseItemType, WarehouseItemDefinition> definitions = new Dictionary<WarehouseItemType, WarehouseItemDefinition>()
    {
        // produced in the warehouse, given to patients and staff
        { WarehouseItemType.Booster_HerbalTea, new WarehouseItemDefinition("WH_ITEM_HERBAL_TEA_NAME", "herbal_tea", 15, 30, 0, 25, true, patientHealthBonus: 0.10f, patientHappinessBonus: 0.05f, staffEnergyBonus: 10, staffHappinessBonus: 0.05f) },
        { WarehouseItemType.Booster_Vitamins, new WarehouseItemDefinition("WH_ITEM_VITAMINS_NAME", "vitamins", 25, 60, 1, 25, true, patientHealthBonus: 0.15f, staffEnergyBonus: 20) },
        { WarehouseItemType.Booster_Antibiotics, new WarehouseItemDefinition("WH_ITEM_ANTIBIOTICS_NAME", "antibiotics", 40, 120, 2, 25, true, patientHealthBonus: 0.20f) },
        { WarehouseItemType.Booster_Painkillers, new WarehouseItemDefinition("WH_ITEM_PAINKILLERS_NAME", "painkillers", 60, 180, 4, 25, true, patientHealthBonus: 0.05f, patientHappinessBonus: 0.20f) },
        { WarehouseItemType.Booster_Syringe, new WarehouseItemDefinition("WH_ITEM_SYRINGE_NAME", "syringe", 90, 300, 6, 25, true, patientHealthBonus: 0.25f) },
        { WarehouseItemType.Booster_Antidepressants, new WarehouseItemDefinition("WH_ITEM_ANTIDEPRESSANTS_NAME", "antidepressants", 120, 420, 8, 25, true, patientHappinessBonus: 0.30f, staffHappinessBonus: 0.30f) },
        { WarehouseItemType.Booster_Infusion, new WarehouseItemDefinition("WH_ITEM_INFUSION_NAME", "infusion", 160, 600, 10, 25, true, patientHealthBonus: 0.30f, staffEnergyBonus: 40) },
        { WarehouseItemType.Booster_BloodBag, new WarehouseItemDefinition("WH_ITEM_BLOOD_BAG_NAME", "blood_bag", 220, 900, 12, 25, true, patientHealthBonus: 0.40f) },
        // crafted from recipes (production level = recipe unlock level), used as global boosters
        { WarehouseItemType.Craft_BoosterTea, new WarehouseItemDefinition("WH_ITEM_BOOSTER_TEA_NAME", "booster_tea", 0, 120, 12, 10) },
        { WarehouseItemType.Craft_Corticosteroids, new WarehouseItemDefinition("WH_ITEM_CORTICOSTEROIDS_NAME", "corticosteroids", 0, 180, 13, 10) },
        { WarehouseItemType.Craft_VitaminComplex, new WarehouseItemDefinition("WH_ITEM_VITAMIN_COMPLEX_NAME", "vitamin_complex", 0, 180, 12, 10) },
        { WarehouseItemType.Craft_Anaesthetic, new WarehouseItemDefinition("WH_ITEM_ANAESTHETIC_NAME", "anaesthetic", 0, 300, 14, 10) },
        { WarehouseItemType.Craft_AdvancedAntibiotics, new WarehouseItemDefinition("WH_ITEM_ADVANCED_ANTIBIOTICS_NAME", "advanced_antibiotics", 0, 420, 15, 10) },
        { WarehouseItemType.Craft_Immunobooster, new WarehouseItemDefinition("WH_ITEM_IMMUNOBOOSTER_NAME", "immunobooster", 0, 420, 15, 10) },
        { WarehouseItemType.Craft_BetaBlocker, new WarehouseItemDefinition("WH_ITEM_BETA_BLOCKER_NAME", "beta_blocker", 0, 600, 16, 10) },
        { WarehouseItemType.Craft_CaffeineExtract, new WarehouseItemDefinition("WH_ITEM_CAFFEINE_EXTRACT_NAME", "caffeine_extract", 0, 600, 16, 10) },
        { WarehouseItemType.Craft_REMBooster, new WarehouseItemDefinition("WH_ITEM_REM_BOOSTER_NAME", "rem_booster", 0, 900, 17, 10) },
        { WarehouseItemType.Craft_Neurostimulant, new WarehouseItemDefinition("WH_ITEM_NEUROSTIMULANT_NAME", "neurostimulant", 0, 900, 17, 10) },
        { WarehouseItemType.Craft_Diazepam, new WarehouseItemDefinition("WH_ITEM_DIAZEPAM_NAME", "diazepam", 0, 1200, 18, 10) },
        { WarehouseItemType.Craft_ReinvigoratingElixir, new WarehouseItemDefinition("WH_ITEM_REINVIGORATING_ELIXIR_NAME", "reinvigorating_elixir", 0, 1200, 18, 10) },
        { WarehouseItemType.Craft_RehydrationElixir, new WarehouseItemDefinition("WH_ITEM_REHYDRATION_ELIXIR_NAME", "rehydration_elixir", 0, 1500, 20, 10) },
        { WarehouseItemType.Craft_Omega3, new WarehouseItemDefinition("WH_ITEM_OMEGA3_NAME", "omega3", 0, 1500, 20, 10) },
        { WarehouseItemType.Craft_AminoAcids, new WarehouseItemDefinition("WH_ITEM_AMINO_ACIDS_NAME", "amino_acids", 0, 1800, 21, 10) },
        { WarehouseItemType.Craft_SuperAntibiotics, new WarehouseItemDefinition("WH_ITEM_SUPER_ANTIBIOTICS_NAME", "super_antibiotics", 0, 1800, 22, 10) },
        { WarehouseItemType.Craft_CalciumBlockers, new WarehouseItemDefinition("WH_ITEM_CALCIUM_BLOCKERS_NAME", "calcium_blockers", 0, 2400, 25, 10) },
        // rewards only
        { WarehouseItemType.Misc_Blueprint, new WarehouseItemDefinition("WH_ITEM_BLUEPRINT_NAME", "blueprint", 250, 0, 0, 100) },
        { WarehouseItemType.Room_AntibacterialSoap, new WarehouseItemDefinition("WH_ITEM_ANTIBACTERIAL_SOAP_NAME", "antibacterial_soap", 500, 0, 0, 5, isRoomEquipment: true, quality: GearQuality.Common, roomHealthBonus: 5) },
        // staff gear, one of each GearQuality for each staff slot type: doctors gain skill, nurses charisma, handymen stamina
        { WarehouseItemType.Doctor_Stethoscope, new WarehouseItemDefinition("WH_ITEM_STETHOSCOPE_NAME", "stethoscope", 500, 0, 0, 5, isStaffEquipment: true, quality: GearQuality.Common, skillBonus: 2) },
        { WarehouseItemType.Doctor_Otoscope, new WarehouseItemDefinition("WH_ITEM_OTOSCOPE_NAME", "otoscope", 1000, 0, 0, 5, isStaffEquipment: true, quality: GearQuality.Uncommon, skillBonus: 4) },
        { WarehouseItemType.Doctor_GoldenScalpel, new WarehouseItemDefinition("WH_ITEM_GOLDEN_SCALPEL_NAME", "golden_scalpel", 2000, 0, 0, 5, isStaffEquipment: true, quality: GearQuality.Rare, skillBonus: 6) },
        { WarehouseItemType.Nurse_Cap, new WarehouseItemDefinition("WH_ITEM_NURSE_CAP_NAME", "nurse_cap", 500, 0, 0, 5, isStaffEquipment: true, quality: GearQuality.Common, charismaBonus: 2) },
        { WarehouseItemType.Nurse_FobWatch, new WarehouseItemDefinition("WH_ITEM_FOB_WATCH_NAME", "fob_watch", 1000, 0, 0, 5, isStaffEquipment: true, quality: GearQuality.Uncommon, charismaBonus: 4) },
        { WarehouseItemType.Nurse_SilverBadge, new WarehouseItemDefinition("WH_ITEM_SILVER_BADGE_NAME", "silver_badge", 2000, 0, 0, 5, isStaffEquipment: true, quality: GearQuality.Rare, charismaBonus: 6) },
        { WarehouseItemType.Handyman_WorkGloves, new WarehouseItemDefinition("WH_ITEM_WORK_GLOVES_NAME", "work_gloves", 500, 0, 0, 5, isStaffEquipment: true, quality: GearQuality.Common, staminaBonus: 2) },
        { WarehouseItemType.Handyman_ToolBelt, new WarehouseItemDefinition("WH_ITEM_TOOL_BELT_NAME", "tool_belt", 1000, 0, 0, 5, isStaffEquipment: true, quality: GearQuality.Uncommon, staminaBonus: 4) },
        { WarehouseItemType.Handyman_PowerDrill, new WarehouseItemDefinition("WH_ITEM_POWER_DRILL_NAME", "power_drill", 2000, 0, 0, 5, isStaffEquipment: true, quality: GearQuality.Rare, staminaBonus: 6) },
    };

    // items the warehouse produces (and the store offers), in table order
    public static List<WarehouseItemType> ProducableItems = new List<WarehouseItemType>();

    /// <summary>
    /// Static field initializers run before this body, so definitions is already filled when it is
    /// scanned. The body runs once, before the type is first used.
    /// </summary>
    static WarehouseItemDefinition()
    {
        foreach (KeyValuePair<WarehouseItemType, WarehouseItemDefinition> entry in definitions)
        {
            if (entry.Value.IsProducable)
            {
                ProducableItems.Add(entry.Key);
            }
        }
    }
    #endregion

    // crafted items are worth their recipe's ingredients
    public static void Init()
    {
        // Delegates entirely to CraftingDefinition; this class itself does nothing else here.
        CraftingDefinition.CalculateRecipeFields();
    }

    /// <summary>
    /// Returns the shared table instance, or null for a type the table lacks (all the getters below
    /// rely on this).
    /// </summary>
    public static WarehouseItemDefinition GetItemDefinition(WarehouseItemType itemType)
    {
        WarehouseItemDefinition definition;
        // On a miss, TryGetValue sets definition to null instead of throwing.
        definitions.TryGetValue(itemType, out definition);
        return definition;
    }

    public static string GetItemName(WarehouseItemType itemType)
    {
        WarehouseItemDefinition definition = GetItemDefinition(itemType);
        return definition != null ? definition.Name : string.Empty;
    }

    public static Sprite GetItemSprite(WarehouseItemType itemType)
    {
        WarehouseItemDefinition definition = GetItemDefinition(itemType);
        return definition != null ? definition.Sprite : null;
    }

    public static float GetItemPrice(WarehouseItemType itemType)
    {
        WarehouseItemDefinition definition = GetItemDefinition(itemType);
        // A miss returns 0, the same value a crafted item's table price holds, so 0 alone does not
        // show whether the type exists.
        return definition != null ? definition.Price : 0f;
    }

    public static float GetItemProductionTime(WarehouseItemType itemType)
    {
        WarehouseItemDefinition definition = GetItemDefinition(itemType);
        return definition != null ? definition.ProductionTime : 0f;
    }

    public static int GetItemProductionLevel(WarehouseItemType itemType)
    {
        WarehouseItemDefinition definition = GetItemDefinition(itemType);
        // A missing type reads as level 0, the first level.
        return definition != null ? definition.ProductionLevel : 0;
    }

    public static int GetItemMaxStack(WarehouseItemType itemType)
    {
        WarehouseItemDefinition definition = GetItemDefinition(itemType);
        // A missing type gets a stack limit of 0.
        return definition != null ? definition.MaxStack : 0;
    }

    #region Equipment
    public static bool IsItemEquippable(WarehouseItemType itemType)
    {
        WarehouseItemDefinition definition = GetItemDefinition(itemType);
        // A missing type is never equippable.
        return definition != null && definition.IsEquippable;
    }

    public static bool IsItemRoomEquippable(WarehouseItemType itemType)
    {
        WarehouseItemDefinition definition = GetItemDefinition(itemType);
        // Only the soap passes this test; staff gear is equippable but not room-equippable.
        return definition != null && definition.IsRoomEquipment;
    }

    public static int GetItemSkillBonus(WarehouseItemType itemType)
    {
        WarehouseItemDefinition definition = GetItemDefinition(itemType);
        return definition != null ? definition.SkillBonus : 0;
    }

    public static int GetItemStaminaBonus(WarehouseItemType itemType)
    {
        WarehouseItemDefinition definition = GetItemDefinition(itemType);
        return definition != null ? definition.StaminaBonus : 0;
    }

    public static int GetItemCharismaBonus(WarehouseItemType itemType)
    {
        WarehouseItemDefinition definition = GetItemDefinition(itemType);
        return definition != null ? definition.CharismaBonus : 0;
    }

    public static int GetItemRoomIncomeBonus(WarehouseItemType itemType)
    {
        WarehouseItemDefinition definition = GetItemDefinition(itemType);
        return definition != null ? definition.RoomIncomeBonus : 0;
    }

    public static int GetItemRoomHealthBonus(WarehouseItemType itemType)
    {
        WarehouseItemDefinition definition = GetItemDefinition(itemType);
        return definition != null ? definition.RoomHealthBonus : 0;
    }

    public static int GetItemRoomHappinessBonus(WarehouseItemType itemType)
    {
        WarehouseItemDefinition definition = GetItemDefinition(itemType);
        return definition != null ? definition.RoomHappinessBonus : 0;
    }

    public static int GetItemRoomTimeBonus(WarehouseItemType itemType)
    {
        WarehouseItemDefinition definition = GetItemDefinition(itemType);
        return definition != null ? definition.RoomTimeBonus : 0;
    }

    // a random gear item of the given GearQuality or lower
    public static WarehouseItemType GetRandomGearReward(int quality)
    {
        List<WarehouseItemType> gear = new List<WarehouseItemType>();
        foreach (KeyValuePair<WarehouseItemType, WarehouseItemDefinition> entry in definitions)
        {
            // Keeps every equippable entry, staff or room, whose quality value is at most the
            // argument. The caller's int must therefore use the same numbering as GearQuality.
            if (entry.Value.IsEquippable && (int)entry.Value.Quality <= quality)
            {
                gear.Add(entry.Key);
            }
        }
        return gear.Choose();
    }
    #endregion

    #region Boosters
    public static bool IsItemPatientBoost(WarehouseItemType itemType)
    {
        // Built from the two effective getters, so a missing type gives 0 for both and returns
        // false. Antibiotics (health 0.20) pass; gear (no patient bonus) does not.
        return GetPatientEffectiveHealthBonus(itemType) > 0f || GetPatientEffectiveHappinessBonus(itemType) > 0f;
    }

    public static bool IsItemStaffBoost(WarehouseItemType itemType)
    {
        WarehouseItemDefinition definition = GetItemDefinition(itemType);
        // True in the table for herbal tea, vitamins, antidepressants and infusion: the entries
        // with staff energy or staff happiness.
        return definition != null && (definition.StaffEnergyBonus > 0 || definition.StaffHappinessBonus > 0f);
    }

    public static float GetPatientEffectiveHealthBonus(WarehouseItemType itemType)
    {
        WarehouseItemDefinition definition = GetItemDefinition(itemType);
        return definition != null ? definition.PatientHealthBonus : 0f;
    }

    public static float GetPatientEffectiveHappinessBonus(WarehouseItemType itemType)
    {
        WarehouseItemDefinition definition = GetItemDefinition(itemType);
        return definition != null ? definition.PatientHappinessBonus : 0f;
    }

    // the booster's energy as a share of the staff member's full energy (at most all of it)
    public static float GetEffectiveStaffEnergyBonus(WarehouseItemType itemType, int staffTotalStamina)
    {
        WarehouseItemDefinition definition = GetItemDefinition(itemType);
        // Covers both a missing type and any item without staff energy, such as antibiotics.
        if (definition == null || definition.StaffEnergyBonus <= 0)
        {
            return 0f;
        }
        // The division is done in float. Vitamins (20) with 80 stamina give 0.25, and with 10
        // stamina give 2, which is capped to 1. A stamina of 0 gives infinity, which the cap also
        // turns into 1.
        return Mathf.Min(1f, (float)definition.StaffEnergyBonus / staffTotalStamina);
    }

    public static float GetStaffEffectiveHappinessBonus(WarehouseItemType itemType)
    {
        WarehouseItemDefinition definition = GetItemDefinition(itemType);
        return definition != null ? definition.StaffHappinessBonus : 0f;
    }
    #endregion

    /// <summary>
    /// Picks itemAmount different store (producible) items with a count of 1 to 3 each. Items unlocked
    /// at maxLevel are picked; each pick has a percentItemsNotDiscovered percent chance to be an item
    /// unlocked at a higher level instead.
    /// </summary>
    public static Dictionary<WarehouseItemType, int> GetRandomStoreItemsSelection(int itemAmount, int percentItemsNotDiscovered, int maxLevel, System.Random random)
    {
        List<WarehouseItemType> discovered = new List<WarehouseItemType>();
        List<WarehouseItemType> notDiscovered = new List<WarehouseItemType>();
        // Splits the producible items by unlock level. With maxLevel 4: tea (0), vitamins (1),
        // antibiotics (2) and painkillers (4) are discovered; syringe, antidepressants, infusion
        // and blood bag are not.
        for (int i = 0; i < ProducableItems.Count; i++)
        {
            if (GetItemProductionLevel(ProducableItems[i]) <= maxLevel)
            {
                discovered.Add(ProducableItems[i]);
            }
            else
            {
                notDiscovered.Add(ProducableItems[i]);
            }
        }

        Dictionary<WarehouseItemType, int> selection = new Dictionary<WarehouseItemType, int>();
        // Each pass adds a new key, because the picked item leaves its pool. The loop therefore
        // ends after at most itemAmount passes, and at once if itemAmount is 0 or less.
        while (selection.Count < itemAmount)
        {
            // The roll happens only while undiscovered items remain. With a percent of 0 or less
            // it never picks them, and with 100 or more it always does until that pool is empty.
            List<WarehouseItemType> pool = (notDiscovered.Count > 0 && random.Next(100) < percentItemsNotDiscovered) ? notDiscovered : discovered;
            // Stops at the first empty pool chosen. This can leave fewer than itemAmount items,
            // even when the other pool still has some (with percent 0, asking for 6 at maxLevel 4
            // returns 4).
            if (pool.Count == 0)
            {
                break;
            }
            int index = random.Next(pool.Count);
            // Next(1, 4) has an exclusive upper bound, so each count is 1, 2 or 3.
            selection[pool[index]] = random.Next(1, 4);
            // The pools are local lists, so removing from them leaves ProducableItems untouched.
            pool.RemoveAt(index);
        }
        return selection;
    }
}
