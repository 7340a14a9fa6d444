/*
 * Holds a hospital save as a JSON-mapped object and moves it both ways between the live game
 * singletons and a string. Saving builds a container from the singletons and ToJson serialises it.
 * HospitalFieldsToContainer gathers player-wide data, and CompleteHospitalToContainer adds the
 * placed world and the patient generators. Loading parses a string with LoadHospitalDataFromString
 * and later pushes the values back through InitHospital. Both directions share
 * GetSerializationSettings, and two saves are compared only by total room count, through
 * GetRoomsCount and IsFirstSaveMoreAdvanced.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class HospitalContainer
{
    /// <summary>
    /// Set from the app bundle code when saving; on load, InitHospital copies it into the static
    /// CurrentSaveVersion.
    /// </summary>
    [JsonProperty("save_version")]
    public int SaveVersion;

    [JsonProperty("people")]
    public HospitalPeopleContainer People;

    [JsonProperty("static_items")]
    public HospitalStaticContainer StaticItems;

    [JsonProperty("patient_generator")]
    public PatientGeneratorContainer GeneratorContainer;

    [JsonProperty("special_patient_generator")]
    public SpecialPatientGeneratorContainer SpecialGeneratorContainer;

    [JsonProperty("vip_patient_generator")]
    public SpecialPatientGeneratorContainer VipGeneratorContainer;

    [JsonProperty("player_stats")]
    public PlayerStatsContainer PlayerStats;

    [JsonProperty("quests")]
    public QuestProgressContainer PlayerQuests;

    /// <summary>
    /// Holds one entry per owned gift box, so a type held three times appears three times. The list
    /// is rebuilt from GiftManager counts on save and replayed one box at a time on load.
    /// </summary>
    [JsonProperty("gacha_tickets")]
    public List<GiftBoxType> GachaTickets;

    [JsonProperty("happily_cured_patients")]
    public int HappilyCuredPatients;

    [JsonProperty("warehouse")]
    public WarehouseContainer WarehouseContainer;

    [JsonProperty("crafting")]
    public CraftingContainer CraftingContainer;

    [JsonProperty("global_effects")]
    public GlobalEffectsContainer GlobalEffectsContainer;

    [JsonProperty("daily_store")]
    public DailyStoreContainer DailyStoreContainer;

    [JsonProperty("blueprint_store")]
    public BlueprintStoreContainer BlueprintStoreContainer;

    [JsonProperty("daily_login_streak")]
    public DailyLoginStreakContainer DailyLoginStreakContainer;

    [JsonProperty("achievements_container")]
    public AchievementsContainer AchievementsContainer;

    [JsonProperty("paint_shop_container")]
    public PaintShopContainer PaintShopContainer;

    [JsonProperty("discovered_illnesses")]
    public List<IllnessType> DiscoveredIllnesses;

    /// <summary>
    /// NullValueHandling.Ignore leaves the key out of the JSON when there is no subscription. A
    /// missing key loads as null, and InitOwnHospitalData then leaves
    /// PremiumSubManager.CurrentSubData as it is.
    /// </summary>
    [JsonProperty("premium_sub", NullValueHandling = NullValueHandling.Ignore)]
    public PremiumSubscriptionContainer PremiumSub;

    /// <summary>
    /// Although private, this field is still written and read because of the JsonProperty
    /// attribute. It is only applied when the player is in their own hospital.
    /// </summary>
    [JsonProperty("player_prefs")]
    private PlayerPrefsContainer playerPrefs;

    /// <summary>
    /// Copied from SaveVersion at the start of InitHospital, before any section of the save is
    /// applied, so code run during loading can read the version of the save being applied.
    /// </summary>
    internal static int CurrentSaveVersion { get; private set; }

    public static HospitalContainer LoadHospitalDataFromString(string serverData)
    {
        // Null or empty input gives null rather than an empty container, and so does any exception
        // during parsing. Callers cannot tell the two apart except through the logged exception.
        if (serverData == null || serverData.Length == 0) return null;
        HospitalContainer container = null;
        try
        {
            container = JsonConvert.DeserializeObject<HospitalContainer>(serverData, GetSerializationSettings());
        }
        catch (Exception e)
        {
            CrashManager.LogException("HospitalLoading", e.Message);
            return null;
        }

        return container;
    }

    public string ToJson()
    {
        return JsonConvert.SerializeObject(this, GetSerializationSettings());
    }

    /// <summary>
    /// Returns fresh default settings on each call. Save and load both go through here, so a
    /// setting added here applies to both directions.
    /// </summary>
    public static JsonSerializerSettings GetSerializationSettings()
    {
        var settings = new JsonSerializerSettings();
        return settings;
    }

    public static HospitalContainer HospitalFieldsToContainer()
    {
        Hospital hospital = Hospital.Instance;
        if (hospital == null)
        {
            Debug.LogWarning("Couldn't find hospital to serialize to container!");
            return null;
        }

        var container = new HospitalContainer();
        container.SaveVersion = (int)AppUtil.GetAppBundleCode();

        container.PlayerQuests = QuestProgressContainer.SavePlayerQuests();

        container.GachaTickets = new List<GiftBoxType>();
        // Each gift box type's count is expanded into that many list entries; a count of 0 or less
        // adds nothing. E.g. counts {A: 2, B: 0} give [A, A].
        foreach (var type in EnumUtil.GetValues<GiftBoxType>())
        {
            int countPlayerHas = GiftManager.Instance.GetGiftBoxCount(type);
            for (int i = countPlayerHas; i > 0; i--)
            {
                container.GachaTickets.Add(type);
            }
        }

        container.HappilyCuredPatients = GiftManager.Instance.HappilyCuredPatients;
        container.WarehouseContainer = new WarehouseContainer(Warehouse.PlayerWarehouse);
        container.CraftingContainer = new CraftingContainer(ResearchCraftManager.Instance);
        container.GlobalEffectsContainer = new GlobalEffectsContainer(HospitalGlobalEffects.Instance);
        container.DailyStoreContainer = new DailyStoreContainer(WarehouseDailyStore.Instance);
        container.BlueprintStoreContainer = new BlueprintStoreContainer(BlueprintStore.Instance);
        container.DailyLoginStreakContainer = new DailyLoginStreakContainer(DailyLoginManager.Instance);
        container.AchievementsContainer = new AchievementsContainer(AchievementsManager.Instance);
        container.PaintShopContainer = new PaintShopContainer(PaintShop.Instance);

        if (PremiumSubManager.CurrentSubData != null)
            container.PremiumSub = new PremiumSubscriptionContainer(PremiumSubManager.CurrentSubData);
        else
            container.PremiumSub = null;

        container.DiscoveredIllnesses = new List<IllnessType>();
        foreach (var illnessType in IllnessManager.DiscoveredIllnesses)
        {
            container.DiscoveredIllnesses.Add(illnessType);
        }

        container.playerPrefs = PlayerPrefsContainer.SavePlayerPrefs();

        return container;
    }

    public static HospitalContainer CompleteHospitalToContainer()
    {
        // This check keeps the lines below from running on the null that HospitalFieldsToContainer
        // returns when there is no hospital.
        Hospital hospital = Hospital.Instance;
        if (hospital == null)
        {
            Debug.LogWarning("Couldn't find hospital to serialize to container!");
            return null;
        }

        // Starts from the player-wide fields, then adds the placed world: static items, people,
        // the three patient generators and player stats.
        HospitalContainer container = HospitalFieldsToContainer();
        container.StaticItems = HospitalStaticContainer.GetHospitalStaticContainer();
        container.People = HospitalPeopleContainer.GetPeopleContainer();
        container.GeneratorContainer = new PatientGeneratorContainer(PatientGenerator.Instance);
        container.SpecialGeneratorContainer = new SpecialPatientGeneratorContainer(SpecialPatientGenerator.GetGenerator(PatientClass.Special));
        container.VipGeneratorContainer = new SpecialPatientGeneratorContainer(SpecialPatientGenerator.GetGenerator(PatientClass.Vip));
        container.PlayerStats = new PlayerStatsContainer(PlayerStatsManager.GetCurrentPlayerStats());
        // The stats container is built from the current stats first, and the illness stats from
        // the full stats set are added onto it afterwards.
        container.PlayerStats.SaveIllnessStats(PlayerStatsManager.GetAllStats());
        return container;
    }

    /// <summary>
    /// Method that gets called after you load the current game and the hospital instance is loaded.
    /// Everything from the save is already imported in the container, now it's time to apply them to the loaded hospital instances.
    /// </summary>
    // ReSharper disable once UnusedParameter.Global
    public void InitHospital(Hospital hospital)
    {
        CurrentSaveVersion = SaveVersion;
        // Base data is applied for any hospital being shown, including one being visited. The
        // player's own progress below is applied only when not visiting, so a visited hospital's
        // save is not loaded into the player's warehouse, currencies, quests and other
        // own-progress managers.
        InitBaseHospitalData();

        if (GameStateManager.IsVisitingHospital == false)
        {
            InitOwnHospitalData();
        }
    }

    private void InitBaseHospitalData()
    {
        // Reachable cells are recomputed after static items are placed and before people are
        // loaded, so the reachability search runs over the loaded layout.
        if (StaticItems != null) StaticItems.LoadHospitalStatic();
        GridManager.Instance.FindAllReachableCells();
        if (People != null) People.LoadPeople();
        // Unlike the other sections, the generator is initialised even when GeneratorContainer is
        // null, with the null passed through.
        PatientGenerator.Instance.Init(GeneratorContainer);
        if (SpecialGeneratorContainer != null) SpecialGeneratorContainer.InitSpecialPatientGenerator(SpecialPatientGenerator.GetGenerator(PatientClass.Special));
        if (VipGeneratorContainer != null) VipGeneratorContainer.InitSpecialPatientGenerator(SpecialPatientGenerator.GetGenerator(PatientClass.Vip));
        if (PaintShopContainer != null) PaintShopContainer.InitPaintShop(PaintShop.Instance);
    }

    private void InitOwnHospitalData()
    {
        // Each section here is optional: a null section leaves that manager as it was.
        if (playerPrefs != null) playerPrefs.InitPlayerPrefs();
        if (WarehouseContainer != null) WarehouseContainer.InitWarehouse(Warehouse.PlayerWarehouse);
        if (CraftingContainer != null) CraftingContainer.InitCraftingManager(ResearchCraftManager.Instance);
        if (GlobalEffectsContainer != null)
        {
            GlobalEffectsContainer.InitGlobalEffects(HospitalGlobalEffects.Instance);
            // The slots are restored first and the derived boost values are then recomputed from
            // them, since those values are only set by UpdateActiveGlobalEffects.
            HospitalGlobalEffects.Instance.UpdateActiveGlobalEffects();
        }
        if (DailyStoreContainer != null) DailyStoreContainer.InitDailyStore(WarehouseDailyStore.Instance);
        if (BlueprintStoreContainer != null) BlueprintStoreContainer.InitBlueprintStore(BlueprintStore.Instance);
        if (DailyLoginStreakContainer != null) DailyLoginStreakContainer.InitDailyLoginStreakData(DailyLoginManager.Instance);
        if (PlayerStats != null) PlayerStats.InitStats(PlayerStatsManager.GetCurrentPlayerStats());
        if (AchievementsContainer != null) AchievementsContainer.InitAchievementsManager(AchievementsManager.Instance);
        if (PremiumSub != null)
        {
            PremiumSubscription sub;
            sub = PremiumSub.CreateSubscription();
            PremiumSubManager.CurrentSubData = sub;
        }

        if (GachaTickets != null)
        {
            for (int i = 0; i < GachaTickets.Count; i++)
            {
                // AddGiftBox is called once per list entry, which turns the expanded list back
                // into per-type counts. The boxes are added on top of whatever GiftManager already
                // holds.
                GiftManager.Instance.AddGiftBox(GachaTickets[i]);
            }
        }

        // Assigned unconditionally, so a save without this key sets the count to 0.
        GiftManager.Instance.HappilyCuredPatients = HappilyCuredPatients;

        if (DiscoveredIllnesses != null)
        {
            for (int i = 0; i < DiscoveredIllnesses.Count; i++)
            {
                IllnessManager.DiscoverIllness(DiscoveredIllnesses[i]);
            }
        }

        if (PlayerQuests != null) PlayerQuests.InitPlayerQuests();
    }

    public int GetRoomsCount()
    {
        int count = 0;
        // All three references must be non-null. If either room list is missing, the count is 0
        // even when the other list holds rooms.
        if (StaticItems != null && StaticItems.Rooms != null && StaticItems.StoredRooms != null)
        {
            count = StaticItems.Rooms.Count + StaticItems.StoredRooms.Count;
        }

        return count;
    }

    public static bool IsFirstSaveMoreAdvanced(HospitalContainer first, HospitalContainer second)
    {
        // A null first save is never more advanced, and a non-null first always beats a null
        // second. Otherwise first must have strictly more rooms: 10 vs 8 rooms gives true, and 8
        // vs 8 gives false.
        if (first == null) return false;
        if (second == null) return true;
        int secondRoomCount = second.GetRoomsCount();
        int firstRoomCount = first.GetRoomsCount();
        if (secondRoomCount >= firstRoomCount) return false;
        return true;
    }

}
