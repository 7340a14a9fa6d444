/*
 * Holds a static catalogue of placeable props. Each prop type maps to a PropDefinition with
 * placement traits shared by all its variations: shape, walkability, interaction, rotation and
 * collider. Each definition also holds a list of PropVariationDefinition entries with the
 * per-variation price, currency, unlock level, model, icon and gameplay values. Static field
 * initializers build the variations first, then group them into definitions; InitPropInventory
 * registers those definitions in the PropDefinitions dictionary the first time any lookup finds it
 * null. Callers address a variation by prop type plus an index into that definition's Variations
 * list, which GetPropVariation clamps into range before reading.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Describes the traits that every variation of one prop type shares. The static members further
/// down build one instance per registered type and expose its data through the lookup methods at
/// the end of the class.
/// </summary>
public class PropDefinition
{
	/// <summary>
	/// Data for one variation. The name, plural and description strings are passed to
	/// LocalizationManager.GetText by the text accessors, and the numbers are read back unchanged
	/// by the matching GetProp methods. Instances are reached through a definition's Variations
	/// list by position.
	/// </summary>
	public class PropVariationDefinition
	{
		/// <summary>
		/// Backing cache for Icon. It starts null and is filled on the first read of Icon.
		/// </summary>
		Sprite icon;
		public string Name;
		public string PluralName;
		public string ModelName;
		public string IconName;
		public Sprite Icon
		{
			get
			{
				// The icon is loaded through ResourcesManager on first access, not at
				// construction. If that lookup yields null, the cache stays null and the next read
				// tries again. Unity's overloaded == also treats a destroyed sprite as null, so
				// such a sprite is fetched again as well.
				if (icon == null)
				{
					icon = ResourcesManager.Instance.GetPropIcon(IconName);
				}
				
				return icon;
			}
		}
		public string Description;
		/// <summary>
		/// Counted in this variation's Currency, so Premium prices such as 12 and Regular prices
		/// such as 2850 are on different scales and must be read together with Currency.
		/// </summary>
		public int Price;
		public Currency Currency;
		public int HappinessOnUse;
		public int HappinessWalkModifier;
		public int HealthLossWalkModifier;
		public int GlobalBeauty;
		public int FilthWalkModifier;
		public int FilthCapacity;
		public int BeautyRange;
		/// <summary>
		/// Player level at which the variation opens. GetPropVariationWhichUnlocksAtLevel compares
		/// it for exact equality, while GetUnlockedPropVariations accepts any value at or below the
		/// player level.
		/// </summary>
		public int LevelUnlocked;
		public int UseCost;
		/// <summary>
		/// When set, GetPropsWhichUnlockAtLevel leaves the type out for a matching level unless
		/// includeExtraContent is true. GetUnlockedPropVariations does not look at this flag.
		/// </summary>
		public bool IsExtraContent;
		
		/// <summary>
		/// Only the first seven arguments are required. Currency defaults to Regular and every
		/// modifier, the use cost and the extra-content flag default to zero or false, so a
		/// variation that passes none of them carries all-zero gameplay values.
		/// </summary>
		public PropVariationDefinition(
			string name,
			string pluralName,
			string modelName,
			string iconName,
			string description,
			int price,
			int levelUnlocked,
			Currency currency = Currency.Regular,
			int happinessOnUse = 0,
			int happinessWalkModifier = 0,
			int healthLossWalkModifier = 0,
			int globalBeauty = 0,
			int filthWalkModifier = 0,
			int filthCapacity = 0,
			int beautyRange = 0,
			int useCost = 0,
			bool isExtraContent = false)
		{
			Name = name;
			PluralName = pluralName;
			Description = description;
			// The stored model path always gains the Props/ prefix, e.g. "Plants/Plant_1" becomes
			// "Props/Plants/Plant_1"; GetPropModelName returns it in that prefixed form.
			ModelName = string.Concat("Props/", modelName);
			IconName = iconName;
			Price = price;
			Currency = currency;
			HappinessOnUse = happinessOnUse;
			HappinessWalkModifier = happinessWalkModifier;
			HealthLossWalkModifier = healthLossWalkModifier;
			GlobalBeauty = globalBeauty;
			FilthWalkModifier = filthWalkModifier;
			FilthCapacity = filthCapacity;
			BeautyRange = beautyRange;
			LevelUnlocked = levelUnlocked;
			UseCost = useCost;
			IsExtraContent = isExtraContent;
		}
	}
	
	#region Fields
	/// <summary>
	/// Shown in place of a variation name when GetPropName receives a negative variation index. The
	/// desk, construction sites and centre props leave it empty.
	/// </summary>
	public string GenericName;
	public string GenericPluralName;
	/// <summary>
	/// The caller's list is stored as given, not copied. Its order fixes the variation indices used
	/// by every accessor and by constants such as VendingMachineDrinks.
	/// </summary>
	public List<PropVariationDefinition> Variations;
	public bool IsWalkable;
	public bool IsInteractable;
	/// <summary>
	/// Returned unchanged by GetPropInteractionTime. Among the registered definitions only bins
	/// (20) and vending machines (2) set it above zero.
	/// </summary>
	public float InteractionTime;
	public bool IsRotatable;
	/// <summary>
	/// Returned by GetPropShape. Every definition built without a shape holds the very same
	/// DefaultPropShape list instance.
	/// </summary>
	public List<Vector2> Shape;
	/// <summary>
	/// Returned by GetPropInteractionPosition. The constructor replaces a zero vector here, so a
	/// (0,0) offset has to be set after construction, as BinDefinition does.
	/// </summary>
	public Vector2 InteractionOffset;
	public Vector2 ColliderSize;
	/// <summary>
	/// Single point at the origin, shared by reference. Adding to or editing this list would change
	/// the shape of every definition that received it through a null shape argument.
	/// </summary>
	public static readonly List<Vector2> DefaultPropShape = 
		new List<Vector2> {
		     new Vector2(0f, 0f)
			};
	#endregion

	/// <summary>
	/// Stores the arguments, but treats three of them as not supplied when they hold their default
	/// value. A null shape becomes DefaultPropShape, and a zero interaction offset or collider size
	/// becomes (1,1). The variations list itself is kept by reference.
	/// </summary>
	public PropDefinition(
		List<PropVariationDefinition> variations,
		string genericName = "",
		string pluralName = "",
		List<Vector2> shape = null,
		bool isWalkable = false,
		bool isInteractable = false,
		float interactionTime = 0f,
		bool isRotatable = true,
		Vector2 interactionOffset = default(Vector2),
		Vector2 colliderSize = default(Vector2))
	{
		Variations = variations;
		GenericName = genericName;
		GenericPluralName = pluralName;
		IsWalkable = isWalkable;
		IsInteractable = isInteractable;
		InteractionTime = interactionTime;
		IsRotatable = isRotatable;

		if (shape == null)
		{
			shape = DefaultPropShape;
		}
		Shape = shape;

		// default(Vector2) is (0,0), so an explicit zero offset cannot be stored through this
		// parameter and silently becomes (1,1).
		if (interactionOffset == default(Vector2))
		{
			interactionOffset = new Vector2(1f, 1f);
		}
		InteractionOffset = interactionOffset;

		// The same rule applies to the collider. None of the definitions below passes
		// colliderSize, so each of them ends up with (1,1).
		if (colliderSize == default(Vector2))
		{
			colliderSize = new Vector2(1f, 1f);
		}
		ColliderSize = colliderSize;
	}
	
	#region Variation Instances
	/// <summary>
	/// Static field initializers run in textual order. Each variation must therefore be declared
	/// above the definition whose list names it; a variation declared later would still be null
	/// when the list is built, and that null would sit in Variations.
	/// </summary>
	private static PropVariationDefinition PlantVariation_Basic = new PropVariationDefinition(
		"PROP_DEF_PLANT_POTTED_NAME",
		"PROP_DEF_PLANT_POTTED_PLURAL",
		"Plants/Plant_1",
        "plant_00_ui",
		"PROP_DEF_PLANT_POTTED_DESC",
		200,
		1,
		Currency.Regular,
        happinessOnUse: 0,
        happinessWalkModifier: 0,
        healthLossWalkModifier: 3,
        globalBeauty: 4,
        filthWalkModifier: 0,
        filthCapacity: 0,
        beautyRange: 4,
        useCost: 0
    );
	
	private static PropVariationDefinition PlantVariation_Large = new PropVariationDefinition(
		"PROP_DEF_PLANT_LARGE_POTTED_NAME",
		"PROP_DEF_PLANT_LARGE_POTTED_PLURAL",
		"Plants/Plant_Large_1",
        "plant_01_ui",
		"PROP_DEF_PLANT_LARGE_POTTED_DESC",
		500,
		2,
		Currency.Regular,
        happinessOnUse: 0,
        happinessWalkModifier: 0,
        healthLossWalkModifier: 6,
        globalBeauty: 8,
        filthWalkModifier: 0,
        filthCapacity: 0,
        beautyRange: 5,
        useCost: 0
    );

	private static PropVariationDefinition PlantVariation_WhiteBush = new PropVariationDefinition(
		"PROP_DEF_PLANT_WHITE_BUSH_NAME",
		"PROP_DEF_PLANT_WHITE_BUSH_PLURAL",
		"Plants/Plant_Bush_White_1",
        "plant_06_ui",
		"PROP_DEF_PLANT_WHITE_BUSH_DESC",
		1400,
		3,
		Currency.Regular,
        happinessOnUse: 0,
        happinessWalkModifier: 0,
        healthLossWalkModifier: 12,
        globalBeauty: 18,
        filthWalkModifier: 0,
        filthCapacity: 0,
        beautyRange: 5,
        useCost: 0
    );

	/// <summary>
	/// Unlock levels in the plant list do not rise with the index. Bamboo (level 6) sits at index
	/// 3, ahead of SmallCactus (level 5) at index 4, and Cactus also unlocks at level 6 at index 5.
	/// An exact-level lookup for 6 therefore stops at index 3.
	/// </summary>
	private static PropVariationDefinition PlantVariation_Bamboo = new PropVariationDefinition(
		"PROP_DEF_PLANT_BAMBOO_NAME",
		"PROP_DEF_PLANT_BAMBOO_PLURAL",
		"Plants/Plant_Bamboo_1",
        "plant_04_ui",
		"PROP_DEF_PLANT_BAMBOO_DESC",
		800,
		6,
		Currency.Regular,
        happinessOnUse: 0,
        happinessWalkModifier: 0,
        healthLossWalkModifier: 5,
        globalBeauty: 12,
        filthWalkModifier: 0,
        filthCapacity: 0,
        beautyRange: 8,
        useCost: 0
    );

	private static PropVariationDefinition PlantVariation_SmallCactus = new PropVariationDefinition(
		"PROP_DEF_PLANT_CACTUS_SMALL_NAME",
		"PROP_DEF_PLANT_CACTUS_SMALL_PLURAL",
		"Plants/Plant_Cactus_2",
        "plant_03_ui",
		"PROP_DEF_PLANT_CACTUS_SMALL_DESC",
		1200,
		5,
		Currency.Regular,
        happinessOnUse: 0,
        happinessWalkModifier: 0,
        healthLossWalkModifier: 9,
        globalBeauty: 16,
        filthWalkModifier: 0,
        filthCapacity: 0,
        beautyRange: 6,
        useCost: 0
    );

	private static PropVariationDefinition PlantVariation_Cactus = new PropVariationDefinition(
		"PROP_DEF_PLANT_CACTUS_NAME",
		"PROP_DEF_PLANT_CACTUS_PLURAL",
		"Plants/Plant_Cactus_1",
        "plant_02_ui",
		"PROP_DEF_PLANT_CACTUS_DESC",
		1800,
		6,
		Currency.Regular,
        happinessOnUse: 0,
        happinessWalkModifier: 0,
        healthLossWalkModifier: 10,
        globalBeauty: 22,
        filthWalkModifier: 0,
        filthCapacity: 0,
        beautyRange: 7,
        useCost: 0
    );

	private static PropVariationDefinition PlantVariation_RedBush = new PropVariationDefinition(
		"PROP_DEF_PLANT_RED_BUSH_NAME",
		"PROP_DEF_PLANT_RED_BUSH_PLURAL",
		"Plants/Plant_Bush_Red_1",
        "plant_05_ui",
		"PROP_DEF_PLANT_RED_BUSH_DESC",
		2500,
		7,
		Currency.Regular,
        happinessOnUse: 0,
        happinessWalkModifier: 0,
        healthLossWalkModifier: 18,
        globalBeauty: 30,
        filthWalkModifier: 0,
        filthCapacity: 0,
        beautyRange: 5,
        useCost: 0
    );


	private static PropVariationDefinition PlantVariation_Pot1 = new PropVariationDefinition(
		"PROP_DEF_PLANT_RED_BUSH_NAME",
		"PROP_DEF_PLANT_RED_BUSH_PLURAL",
		"Plants/Plant_Pottery_1",
        "pottery_003_ui",
		"PROP_DEF_PLANT_RED_BUSH_DESC",
		2850,
		25,
		Currency.Regular,
        happinessOnUse: 0,
        happinessWalkModifier: 0,
        healthLossWalkModifier: 20,
        globalBeauty: 22,
        filthWalkModifier: 0,
        filthCapacity: 0,
        beautyRange: 5,
        useCost: 0
    );

	/// <summary>
	/// Premium variation: the price of 12 is in Currency.Premium, unlike the Regular prices in the
	/// thousands around it.
	/// </summary>
	private static PropVariationDefinition PlantVariation_Pot2 = new PropVariationDefinition(
		"PROP_DEF_PLANT_WHITE_BUSH_NAME",
		"PROP_DEF_PLANT_WHITE_BUSH_PLURAL",
		"Plants/Plant_Pottery_2",
        "pottery_006_ui",
		"PROP_DEF_PLANT_WHITE_BUSH_DESC",
		12,
		28,
		Currency.Premium,
        happinessOnUse: 0,
        happinessWalkModifier: 0,
        healthLossWalkModifier: 23,
        globalBeauty: 40,
        filthWalkModifier: 0,
        filthCapacity: 0,
        beautyRange: 6,
        useCost: 0
    );

	private static PropVariationDefinition PlantVariation_Pot3 = new PropVariationDefinition(
		"PROP_DEF_PLANT_YELLOW_LILY_NAME",
		"PROP_DEF_PLANT_YELLOW_LILY_PLURAL",
		"Plants/Plant_Pottery_3",
        "pottery_002_ui",
		"PROP_DEF_PLANT_YELLOW_LILY_DESC",
		3500,
		30,
		Currency.Regular,
        happinessOnUse: 0,
        happinessWalkModifier: 0,
        healthLossWalkModifier: 20,
        globalBeauty: 40,
        filthWalkModifier: 0,
        filthCapacity: 0,
        beautyRange: 6,
        useCost: 0
    );

	private static PropVariationDefinition PlantVariation_Pot4 = new PropVariationDefinition(
		"PROP_DEF_PLANT_POTTED_DAISIES_NAME",
		"PROP_DEF_PLANT_POTTED_DAISIES_PLURAL",
		"Plants/Plant_Pottery_4",
        "pottery_005_ui",
		"PROP_DEF_PLANT_POTTED_DAISIES_DESC",
		2250,
		27,
		Currency.Regular,
        happinessOnUse: 0,
        happinessWalkModifier: 0,
        healthLossWalkModifier: 18,
        globalBeauty: 30,
        filthWalkModifier: 0,
        filthCapacity: 0,
        beautyRange: 7,
        useCost: 0
    );

	private static PropVariationDefinition PlantVariation_Pot5 = new PropVariationDefinition(
		"PROP_DEF_PLANT_YELLOW_BAMBOO_NAME",
		"PROP_DEF_PLANT_YELLOW_BAMBOO_PLURAL",
		"Plants/Plant_Pottery_5",
        "pottery_007_ui",
		"PROP_DEF_PLANT_YELLOW_BAMBOO_DESC",
		12,
		29,
		Currency.Premium,
        happinessOnUse: 0,
        happinessWalkModifier: 0,
        healthLossWalkModifier: 23,
        globalBeauty: 45,
        filthWalkModifier: 0,
        filthCapacity: 0,
        beautyRange: 6,
        useCost: 0
    );

	private static PropVariationDefinition PlantVariation_Pot6 = new PropVariationDefinition(
		"PROP_DEF_PLANT_SMALL_POTTED_DAISIES_NAME",
		"PROP_DEF_PLANT_SMALL_POTTED_DAISIES_PLURAL",
		"Plants/Plant_Pottery_6",
		"pottery_004_ui",
		"PROP_DEF_PLANT_SMALL_POTTED_DAISIES_DESC",
		1900,
		22,
		Currency.Regular,
		happinessOnUse: 0,
		happinessWalkModifier: 0,
		healthLossWalkModifier: 11,
		globalBeauty: 32,
		filthWalkModifier: 0,
		filthCapacity: 0,
		beautyRange: 5,
		useCost: 0
	);

	/// <summary>
	/// Flagged as extra content, so GetPropsWhichUnlockAtLevel skips it by default. At level 7 the
	/// exact-level scan reaches RedBush at index 6 before Pumpkin at index 13, so Plant is still
	/// reported for that level.
	/// </summary>
	private static PropVariationDefinition PlantVariation_Pumpkin = new PropVariationDefinition(
		"PROP_DEF_PLANT_PUMPKIN_NAME",
		"PROP_DEF_PLANT_PUMPKIN_PLURAL",
		"Plants/Plant_Pumpkin",
		"pumpkin_inside_ui",
		"PROP_DEF_PLANT_PUMPKIN_DESC",
		3500,
		7,
		Currency.Regular,
		happinessOnUse: 0,
		happinessWalkModifier: 0,
		healthLossWalkModifier: 20,
		globalBeauty: 40,
		filthWalkModifier: 0,
		filthCapacity: 0,
		beautyRange: 4,
		useCost: 0,
		isExtraContent: true
	);
	#endregion Variations
	#region Definition
	/// <summary>
	/// Plants are neither interactable nor rotatable and keep the default single-point shape, a
	/// (1,1) offset and a (1,1) collider. List order fixes the indices: Basic is 0, the pottery
	/// entries are 7 to 12 and Pumpkin is 13.
	/// </summary>
	private static PropDefinition PlantDefinition = new PropDefinition( 
		variations: new List<PropVariationDefinition>
			{
				PlantVariation_Basic,
				PlantVariation_Large,
				PlantVariation_WhiteBush,
				PlantVariation_Bamboo,
				PlantVariation_SmallCactus,
				PlantVariation_Cactus,
				PlantVariation_RedBush,
				PlantVariation_Pot1,
				PlantVariation_Pot2,
				PlantVariation_Pot3,
				PlantVariation_Pot4,
				PlantVariation_Pot5,
				PlantVariation_Pot6,
				PlantVariation_Pumpkin
			},
		genericName: "PROP_DEF_GENERIC_PLANT_NAME",
		pluralName: "PROP_DEF_GENERIC_PLANT_PLURAL_NAME",
		isWalkable: false,
		isRotatable: false);
	#endregion Definition
	
	#region BIN definition
	#region Variation Instances
	/// <summary>
	/// The bins are the only variations in this class with non-zero filth values. Both have
	/// FilthWalkModifier 20; FilthCapacity is 75 for the small bin and 95 for the medium one.
	/// </summary>
	private static PropVariationDefinition BinVariation_Small = new PropVariationDefinition(
			"PROP_DEF_BIN_SMALL_NAME",
		 	"PROP_DEF_BIN_SMALL_PLURAL",
			"Bins/small_bin",
	        "small_trash_can_ui",
			"PROP_DEF_BIN_SMALL_DESC",
			800,
			5,
			Currency.Regular,
	        happinessOnUse: 0,
	        happinessWalkModifier: 0,
	        healthLossWalkModifier: 0,
	        globalBeauty: 4,
	        filthWalkModifier: 20,
	        filthCapacity: 75,
	        beautyRange: 5,
	        useCost: 0
		);
	
	private static PropVariationDefinition BinVariation_Medium = new PropVariationDefinition(
			"PROP_DEF_BIN_MEDIUM_NAME",
		 	"PROP_DEF_BIN_MEDIUM_PLURAL",
			"Bins/medium_bin",
	        "medium_trash_can_ui",
			"PROP_DEF_BIN_MEDIUM_DESC",
			1750,
			10,
			Currency.Regular,
	        happinessOnUse: 0,
	        happinessWalkModifier: 0,
	        healthLossWalkModifier: 0,
	        globalBeauty: 4,
	        filthWalkModifier: 20,
	        filthCapacity: 95,
	        beautyRange: 6,
	        useCost: 0
		);
	#endregion Variations

	#region Definition
	/// <summary>
	/// Passing interactionOffset (0,0) to the constructor is turned into (1,1). The object
	/// initializer runs after the constructor and sets InteractionOffset back to (0,0); without it,
	/// bins would report (1,1) from GetPropInteractionPosition. Bins are interactable, with an
	/// interaction time of 20.
	/// </summary>
	private static PropDefinition BinDefinition = new PropDefinition( 
		variations: new List<PropVariationDefinition>
			{
				BinVariation_Small,
				BinVariation_Medium
			},
      		genericName: "PROP_DEF_GENERIC_BIN_NAME",
			pluralName: "PROP_DEF_GENERIC_BIN_PLURAL_NAME",
			interactionOffset: new Vector2(0f, 0f),
			isWalkable: false,
			isInteractable: true,
			interactionTime: 20f,
			isRotatable: false
		) { InteractionOffset = new Vector2(0f, 0f) };
	#endregion Definition
    #endregion BIN definition

    #region VENDING MACHINE definition
    #region Variation instances
    /// <summary>
    /// Vending machines are the only variations here with a non-zero UseCost. Each pairs it with a
    /// HappinessOnUse value: drinks cost 10 for 3, coffee 20 for 6 and snacks 35 for 9.
    /// </summary>
    private static readonly PropVariationDefinition VendingMachine_Drinks = new PropVariationDefinition(
		"PROP_DEF_DRINKS_MACHINE_NAME",
		"PROP_DEF_DRINKS_MACHINE_PLURAL",
		"DrinkMachine_1",
        "drinks_machine_front_00_ui",
		"PROP_DEF_DRINKS_MACHINE_DESC",
		800,
		4,
		Currency.Regular,
        happinessOnUse: 3,
        happinessWalkModifier: 0,
        healthLossWalkModifier: 0,
        globalBeauty: 8,
        filthWalkModifier: 0,
        filthCapacity: 0,
        beautyRange: 0,
        useCost: 10
    );


	private static readonly PropVariationDefinition VendingMachine_Coffee = new PropVariationDefinition(
		"PROP_DEF_COFFEE_MACHINE_NAME",
		"PROP_DEF_COFFEE_MACHINE_PLURAL",
		"CoffeeMachine_1",
        "coffe_machine_front_00_ui",
		"PROP_DEF_COFFEE_MACHINE_DESC",
		2000,
		6,
		Currency.Regular,
        happinessOnUse: 6,
        happinessWalkModifier: 0,
        healthLossWalkModifier: 0,
        globalBeauty: 17,
        filthWalkModifier: 0,
        filthCapacity: 0,
        beautyRange: 0,
        useCost: 20
    );

	private static readonly PropVariationDefinition VendingMachine_Snacks = new PropVariationDefinition(
		"PROP_DEF_SNACKS_MACHINE_NAME",
		"PROP_DEF_SNACKS_MACHINE_PLURAL",
		"SnacksMachine_1",
        "snacks_machine_front_00_ui",
		"PROP_DEF_SNACKS_MACHINE_DESC",
		3500,
		12,
		Currency.Regular,
        happinessOnUse: 9,
        happinessWalkModifier: 0,
        healthLossWalkModifier: 0,
        globalBeauty: 28,
        filthWalkModifier: 0,
        filthCapacity: 0,
        beautyRange: 0,
        useCost: 35
    );
    #endregion Variation instances
    #region Definition instance
    /// <summary>
    /// The (-1,0) offset is non-zero, so the constructor keeps it. The machines are interactable,
    /// with an interaction time of 2, and are the only type in VendingMachineTypes.
    /// </summary>
    private static readonly PropDefinition VendingMachineDefinition = new PropDefinition(
		variations: new List<PropVariationDefinition>
        {
			VendingMachine_Drinks,
			VendingMachine_Coffee,
			VendingMachine_Snacks
        },
		genericName: "PROP_DEF_GENERIC_VENDING_NAME",
		pluralName: "PROP_DEF_GENERIC_VENDING_PLURAL_NAME",
		interactionOffset: new Vector2(-1f, 0f),
		isWalkable: false,
		isInteractable: true,
		interactionTime: 2f,
		isRotatable: true);

    #region vending machine variations
	/// <summary>
	/// Index constants into VendingMachineDefinition.Variations. They stay correct only while that
	/// list keeps the order Drinks, Coffee, Snacks; inserting or reordering entries would make them
	/// name a different machine.
	/// </summary>
	public const int VendingMachineDrinks = 0;
	public const int VendingMachineCoffee = 1;
	public const int VendingMachineSnacks = 2;
	#endregion
    #endregion Definition instance
    #endregion vending machines definition

    #region BENCH definition
    #region Variation instances
    /// <summary>
    /// Declared public, unlike most variation fields here, so it can be referred to from outside
    /// this class as well as through WaitingBenchDefinition, where it is index 0.
    /// </summary>
    public static readonly PropVariationDefinition BenchDefinition1 = new PropVariationDefinition(
		"PROP_DEF_BASIC_BENCH_NAME",
		"PROP_DEF_BASIC_BENCH_PLURAL",
		"Benches/WaitingBench_1",
        "stool_02_blue_ui",
        "PROP_DEF_BASIC_BENCH_DESC",
		200,
		1,
		Currency.Regular,
        happinessOnUse: 1,
        happinessWalkModifier: 0,
        healthLossWalkModifier: 0,
        globalBeauty: 2,
        filthWalkModifier: 0,
        filthCapacity: 0,
        beautyRange: 0,
        useCost: 0
    );
		
    public static readonly PropVariationDefinition BenchDefinition2 = new PropVariationDefinition(
		"PROP_DEF_GREEN_BENCH_NAME",
		"PROP_DEF_GREEN_BENCH_PLURAL",
		"Benches/WaitingBench_2",
        "stool_02_green_ui",
        "PROP_DEF_GREEN_BENCH_DESC",
		450,
		2,
		Currency.Regular,
        happinessOnUse: 2,
        happinessWalkModifier: 0,
        healthLossWalkModifier: 0,
        globalBeauty: 4,
        filthWalkModifier: 0,
        filthCapacity: 0,
        beautyRange: 0,
        useCost: 0
    );


    /// <summary>
    /// Premium price of 2 with unlock level 4. GetUnlockedPropVariations(WaitingBench, 4) returns
    /// indices 0, 1 and 2, because the first three benches have LevelUnlocked 1, 2 and 4 and the
    /// rest are higher.
    /// </summary>
    public static readonly PropVariationDefinition BenchDefinition3 = new PropVariationDefinition(
		"PROP_DEF_BASIC_YELLOW_NAME",
		"PROP_DEF_BASIC_YELLOW_PLURAL",
		"Benches/WaitingBench_3",
        "stool_01_ui",
        "PROP_DEF_BASIC_YELLOW_DESC",
		2,
		4,
		Currency.Premium,
        happinessOnUse: 3,
        happinessWalkModifier: 0,
        healthLossWalkModifier: 0,
        globalBeauty: 7,
        filthWalkModifier: 0,
        filthCapacity: 0,
        beautyRange: 0,
        useCost: 0
    );

    public static readonly PropVariationDefinition BenchDefinition4 = new PropVariationDefinition(
		"PROP_DEF_RED_BENCH_NAME",
		"PROP_DEF_RED_BENCH_PLURAL",
		"Benches/WaitingBench_4",
        "stool_03_ui",
        "PROP_DEF_RED_BENCH_DESC",
		3, 
		5,
		Currency.Premium,
        happinessOnUse: 3,
        happinessWalkModifier: 0,
        healthLossWalkModifier: 0,
        globalBeauty: 10,
        filthWalkModifier: 0,
        filthCapacity: 0,
        beautyRange: 0,
        useCost: 0
    );

    public static readonly PropVariationDefinition FancyBenchDefinition1 = new PropVariationDefinition(
		"PROP_DEF_RECLINER_BENCH_NAME",
		"PROP_DEF_RECLINER_BENCH_PLURAL",
		"Benches/FancyWaitingBench_1",
        "chair_fancy_00_front_ui",
        "PROP_DEF_RECLINER_BENCH_DESC",
		4,
		7,
		Currency.Premium,
        happinessOnUse: 4,
        happinessWalkModifier: 0,
        healthLossWalkModifier: 0,
        globalBeauty: 12,
        filthWalkModifier: 0,
        filthCapacity: 0,
        beautyRange: 0,
        useCost: 0
    );

    /// <summary>
    /// A Regular-priced entry between Premium ones, unlocking at level 9 at index 5. It is the
    /// match through which GetPropsWhichUnlockAtLevel(9) reports WaitingBench.
    /// </summary>
    public static readonly PropVariationDefinition FancyBenchDefinition2 = new PropVariationDefinition(
		"PROP_DEF_FOLDING_BENCH_NAME",
		"PROP_DEF_FOLDING_BENCH_PLURAL",
		"Benches/FancyWaitingBench_2",
        "chair_00_front_ui",
        "PROP_DEF_FOLDING_BENCH_DESC",
		1200,
		9,
		Currency.Regular,
        happinessOnUse: 5,
        happinessWalkModifier: 0,
        healthLossWalkModifier: 0,
        globalBeauty: 9,
        filthWalkModifier: 0,
        filthCapacity: 0,
        beautyRange: 0,
        useCost: 0
    );

    public static readonly PropVariationDefinition FancyBenchDefinition3 = new PropVariationDefinition(
		"PROP_DEF_WOODEN_BENCH_NAME",
		"PROP_DEF_WOODEN_BENCH_PLURAL",
		"Benches/FancyWaitingBench_3",
        "chair_fancy_01_front_ui",
        "PROP_DEF_WOODEN_BENCH_DESC",
		1800,
		13,
		Currency.Regular,
        happinessOnUse: 5,
        happinessWalkModifier: 0,
        healthLossWalkModifier: 0,
        globalBeauty: 12,
        filthWalkModifier: 0,
        filthCapacity: 0,
        beautyRange: 0,
        useCost: 0
    );

    public static readonly PropVariationDefinition FancyBenchDefinition4 = new PropVariationDefinition(
		"PROP_DEF_SOFA_BENCH_NAME",
		"PROP_DEF_SOFA_BENCH_PLURAL",
		"Benches/FancyWaitingBench_4",
        "chair_fancy_02_front_ui",
        "PROP_DEF_SOFA_BENCH_DESC",
		5,
		19,
		Currency.Premium,
        happinessOnUse: 8,
        happinessWalkModifier: 0,
        healthLossWalkModifier: 0,
        globalBeauty: 15,
        filthWalkModifier: 0,
        filthCapacity: 0,
        beautyRange: 0,
        useCost: 0
    );
		
    #endregion 
    #region Definition instances
    /// <summary>
    /// Benches are interactable with an interaction time of 0 and use the (-1,0) offset, which the
    /// constructor keeps because it is non-zero. List order gives the four plain benches indices 0
    /// to 3 and the fancy ones 4 to 7.
    /// </summary>
    private static PropDefinition WaitingBenchDefinition =
				new PropDefinition( 
					variations: new List<PropVariationDefinition>
						{
							BenchDefinition1,
							BenchDefinition2,
							BenchDefinition3,
							BenchDefinition4,
							FancyBenchDefinition1,
							FancyBenchDefinition2,
							FancyBenchDefinition3,
							FancyBenchDefinition4
						},
     				genericName: "PROP_DEF_GENERIC_BENCH_NAME",
					pluralName: "PROP_DEF_GENERIC_BENCH_PLURAL_NAME",
					isWalkable: false,
					isInteractable: true,
					interactionTime: 0f,
					interactionOffset: new Vector2(-1f, 0f),
					isRotatable: true);
    #endregion Definition instances
    #endregion BENCH definition

    #region STATUE definition
    #region Variation instances
    private static PropVariationDefinition BasicStatueVariation = new PropVariationDefinition(
		"PROP_DEF_STATUE_NAME",
		"PROP_DEF_STATUE_PLURAL",
		"Statues/Statue_Basic",
		"statue_00_ui",
        "PROP_DEF_STATUE_DESC", 
		2500,
		13,
		Currency.Regular,
        happinessOnUse: 0,
        happinessWalkModifier: 14,
        healthLossWalkModifier: 0,
        globalBeauty: 30,
        filthWalkModifier: 0,
        filthCapacity: 0,
        beautyRange: 6,
        useCost: 0
    );
		
	/// <summary>
	/// Declared after BasicStatueVariation but placed first in StatueDefinition's list. It is
	/// therefore index 0 and the basic statue index 1, because indices follow list order, not
	/// declaration order.
	/// </summary>
	private static PropVariationDefinition StatueVariationGreenCurve = new PropVariationDefinition(
		"PROP_DEF_STATUE_GREEN_CURVE_NAME",
		"PROP_DEF_STATUE_GREEN_CURVE_PLURAL",
		"Statues/Statue_Green_Curve",
        "statue_004_ui",
		"PROP_DEF_STATUE_GREEN_CURVE_DESC",
		2150,
		10,
		Currency.Regular,
        happinessOnUse: 0,
        happinessWalkModifier: 17,
        healthLossWalkModifier: 0,
        globalBeauty: 25,
        filthWalkModifier: 0,
        filthCapacity: 0,
        beautyRange: 4,
        useCost: 0
    );

	private static PropVariationDefinition StatueVariationFractal = new PropVariationDefinition(
		"PROP_DEF_STATUE_FRACTAL_NAME",
		"PROP_DEF_STATUE_FRACTAL_PLURAL",
		"Statues/Statue_Modern_Fractal", 
        "statue_007_ui",
        "PROP_DEF_STATUE_FRACTAL_DESC",  
		10,
		15,
		Currency.Premium,
        happinessOnUse: 0,
        happinessWalkModifier: 14,
        healthLossWalkModifier: 10,
        globalBeauty: 40,
        filthWalkModifier: 0,
        filthCapacity: 0,
        beautyRange: 7,
        useCost: 0
    );

	private static PropVariationDefinition StatueVariationGrayMetal = new PropVariationDefinition(
		"PROP_DEF_STATUE_GRAY_METAL_NAME",
		"PROP_DEF_STATUE_GRAY_METAL_PLURAL",
		"Statues/Statue_Modern_Gray_Metal",
		"statue_modern_007_ui",
		"PROP_DEF_STATUE_GRAY_METAL_DESC",
		6000,
		17,
		Currency.Regular,
		happinessOnUse: 0,
		happinessWalkModifier: 17,
		healthLossWalkModifier: 0,
		globalBeauty: 45,
		filthWalkModifier: 0,
		filthCapacity: 0,
		beautyRange: 8,
		useCost: 0
	);

	private static PropVariationDefinition StatueVariationRings = new PropVariationDefinition(
		"PROP_DEF_STATUE_RINGS_NAME",
		"PROP_DEF_STATUE_RINGS_PLURAL",
		"Statues/Statue_Rings",
		"statue_005_ui",
		"PROP_DEF_STATUE_RINGS_DESC",
		14,
		19,
		Currency.Premium,
		happinessOnUse: 0,
		happinessWalkModifier: 20,
		healthLossWalkModifier: 14,
		globalBeauty: 50,
		filthWalkModifier: 0,
		filthCapacity: 0,
		beautyRange: 6,
		useCost: 0
	);

	/// <summary>
	/// Unlocks at level 27 but sits at index 5, before Doctor (level 26) at index 6. The unlock
	/// lookups scan every entry, so they do not depend on levels rising along the list.
	/// </summary>
	private static PropVariationDefinition StatueVariationCoral = new PropVariationDefinition(
		"PROP_DEF_STATUE_CORAL_NAME",
		"PROP_DEF_STATUE_CORAL_PLURAL",
		"Statues/Statue_Coral",
		"modern_statue_004",
		"PROP_DEF_STATUE_CORAL_DESC",
		7000,
		27,
		Currency.Regular,
		happinessOnUse: 0,
		happinessWalkModifier: 19,
		healthLossWalkModifier: 0,
		globalBeauty: 50,
		filthWalkModifier: 0,
		filthCapacity: 0,
		beautyRange: 7,
		useCost: 0
	);

	private static PropVariationDefinition StatueVariationDoctor = new PropVariationDefinition(
		"PROP_DEF_STATUE_DOCTOR_NAME",
		"PROP_DEF_STATUE_DOCTOR_PLURAL",
		"Statues/Statue_Doctor",
		"dr_sculpture_ui",
		"PROP_DEF_STATUE_DOCTOR_DESC",
		50,
		26,
		Currency.Premium,
		happinessOnUse: 0,
		happinessWalkModifier: 30,
		healthLossWalkModifier: 29,
		globalBeauty: 120,
		filthWalkModifier: 0,
		filthCapacity: 0,
		beautyRange: 9,
		useCost: 0
	);

	private static PropVariationDefinition StatueVariationModernCircles = new PropVariationDefinition(
		"PROP_DEF_STATUE_MODERN_CIRCLES_NAME",
		"PROP_DEF_STATUE_MODERN_CIRCLES_PLURAL",
		"Statues/Statue_modern_circles",
		"modern_sculpture_006_ui",
		"PROP_DEF_STATUE_MODERN_CIRCLES_DESC",
		6500,
		21,
		Currency.Regular,
		happinessOnUse: 0,
		happinessWalkModifier: 22,
		healthLossWalkModifier: 0,
		globalBeauty: 48,
		filthWalkModifier: 0,
		filthCapacity: 0,
		beautyRange: 6,
		useCost: 0
	);

	private static PropVariationDefinition StatueVariationPearl = new PropVariationDefinition(
		"PROP_DEF_STATUE_PEARL_NAME",
		"PROP_DEF_STATUE_PEARL_PLURAL",
		"Statues/Statue_Pearl",
		"modern_sculpture_007_ui",
		"PROP_DEF_STATUE_PEARL_DESC",
		10,
		24,
		Currency.Premium,
		happinessOnUse: 0,
		happinessWalkModifier: 25,
		healthLossWalkModifier: 9,
		globalBeauty: 40,
		filthWalkModifier: 0,
		filthCapacity: 0,
		beautyRange: 7,
		useCost: 0
	);

	/// <summary>
	/// The three extra-content statues sit at the end of StatueDefinition's list as Cauldron 9,
	/// Dracula 10 and Pumpkinhead 11. All three unlock at level 9.
	/// </summary>
	private static PropVariationDefinition StatueVariationPumpkinhead = new PropVariationDefinition(
		"PROP_DEF_STATUE_PUMPKINHEAD_NAME",
		"PROP_DEF_STATUE_PUMPKINHEAD_PLURAL",
		"Statues/Statue_Doctor_halloween_pumpkin",
		"dr_pumpkin_ui",
		"PROP_DEF_STATUE_PUMPKINHEAD_DESC",
		25,
		9,
		Currency.Premium,
		happinessOnUse: 0,
		happinessWalkModifier: 20,
		healthLossWalkModifier: 14,
		globalBeauty: 60,
		filthWalkModifier: 0,
		filthCapacity: 0,
		beautyRange: 7,
		useCost: 0,
		isExtraContent: true
	);

	private static PropVariationDefinition StatueVariationDracula = new PropVariationDefinition(
		"PROP_DEF_STATUE_DRACULA_NAME",
		"PROP_DEF_STATUE_DRACULA_PLURAL",
		"Statues/Statue_Doctor_halloween",
		"dr_acula_ui",
		"PROP_DEF_STATUE_DRACULA_DESC",
		50,
		9,
		Currency.Premium,
		happinessOnUse: 0,
		happinessWalkModifier: 30,
		healthLossWalkModifier: 28,
		globalBeauty: 120,
		filthWalkModifier: 0,
		filthCapacity: 0,
		beautyRange: 9,
		useCost: 0,
		isExtraContent: true
	);

	private static PropVariationDefinition StatueVariationCauldron = new PropVariationDefinition(
		"PROP_DEF_STATUE_CAULDRON_NAME",
		"PROP_DEF_STATUE_CAULDRON_PLURAL",
		"Statues/Statue_Cauldron",
		"cauldron_ui",
		"PROP_DEF_STATUE_CAULDRON_DESC",
		25,
		9,
		Currency.Premium,
		happinessOnUse: 0,
		happinessWalkModifier: 24,
		healthLossWalkModifier: 18,
		globalBeauty: 80,
		filthWalkModifier: 0,
		filthCapacity: 0,
		beautyRange: 7,
		useCost: 0,
		isExtraContent: true
	);
	#endregion Variations
    #region Definition
    /// <summary>
    /// At level 9 the exact-level scan first matches Cauldron at index 9, which is extra content,
    /// so GetPropsWhichUnlockAtLevel(9) leaves Statue out unless includeExtraContent is true.
    /// Statues keep the default shape, offset and collider and cannot be rotated.
    /// </summary>
    private static PropDefinition StatueDefinition = new PropDefinition( 
				variations: new List<PropVariationDefinition>
					{
						StatueVariationGreenCurve,
						BasicStatueVariation,
						StatueVariationFractal,
						StatueVariationGrayMetal,
						StatueVariationRings,
						StatueVariationCoral,
						StatueVariationDoctor,
						StatueVariationModernCircles,
						StatueVariationPearl,
						StatueVariationCauldron,
						StatueVariationDracula,
						StatueVariationPumpkinhead
					},
     			genericName: "PROP_DEF_GENERIC_STATUE_NAME",
				pluralName: "PROP_DEF_GENERIC_STATUE_PLURAL_NAME",
				isWalkable: false,
				isRotatable: false);
    #endregion Definition
    #endregion STATUE definition

    #region DESK definition
    /// <summary>
    /// The lobby desk has one variation with price 0, unlock level 0 and an empty icon name. Its
    /// name and description are plain text rather than PROP_DEF_ keys, yet they still pass through
    /// LocalizationManager.GetText. LobbyDesk is not in PurchasableProps, so unlock reports leave
    /// it out.
    /// </summary>
    private static PropDefinition LobbyDeskDefinition = new PropDefinition(
		variations: new List<PropVariationDefinition>
			{
				new PropVariationDefinition(
					"Lobby desk",
					"Lobby desks",
					"LobbyDesk_1",
					string.Empty,
					"Used to admit patients to the hospital.",
					0,
					0)
			},
		genericName: string.Empty,
		pluralName: string.Empty,
		isWalkable: false,
		interactionTime: 0f,
		isRotatable: true);
    #endregion DESK definition

    #region CENTER definition
    /// <summary>
    /// Nine points forming a 3x3 block from (-1,-1) to (1,1) around the origin.
    /// </summary>
    private static List<Vector2> CenterPropShape = new List<Vector2> {
        new Vector2(-1f, 1f),
        new Vector2(0f, 1f),
        new Vector2(1f, 1f),
        new Vector2(-1f, 0f),
        new Vector2(0f, 0f),
        new Vector2(1f, 0f),
        new Vector2(-1f, -1f),
        new Vector2(0f, -1f),
        new Vector2(1f, -1f)
    };
		
	/// <summary>
	/// Each room centre prop has a single variation with price 0 and level 0. Each is walkable,
	/// keeps DefaultPropShape and the (1,1) offset and collider, and has empty generic names. With
	/// one variation, GetPropVariation clamps any index to 0, so asking for variation 3 reads the
	/// same entry.
	/// </summary>
	private static PropDefinition GPCenterPropDefinition = 
		new PropDefinition(
			variations: new List<PropVariationDefinition>
				{
					new PropVariationDefinition(
						"Gp prop",
						string.Empty,
						"Rooms/GP/GPCenterProp_1",
						string.Empty,
						string.Empty,
						0,
						0)
				},
			genericName: string.Empty,
			pluralName: string.Empty,
			isWalkable: true);

	/// <summary>
	/// Many centre props share the same display name string; only the model path, and the PropType
	/// key they are registered under, tells them apart.
	/// </summary>
	private static PropDefinition ORLCenterPropDefinition = 
		new PropDefinition(
			variations: new List<PropVariationDefinition>
				{
					new PropVariationDefinition(
						"ENT prop",
						string.Empty,
						"Rooms/ORL/004 ORL L1",
						string.Empty,
						string.Empty,
						0,
						0)
				},
			genericName: string.Empty,
			pluralName: string.Empty,
			isWalkable: true);

	private static PropDefinition PharmacyCenterPropDefinition = 
		new PropDefinition(
			variations: new List<PropVariationDefinition>
				{
					new PropVariationDefinition(
						"ENT prop",
						string.Empty,
						"Rooms/Pharma/PHARMA L1",
						string.Empty,
						string.Empty,
						0,
						0)
				},
			genericName: string.Empty,
			pluralName: string.Empty,
			isWalkable: true);

	private static PropDefinition MRICenterPropDefinition = 
		new PropDefinition(
			variations: new List<PropVariationDefinition>
				{
					new PropVariationDefinition(
						"ENT prop",
						string.Empty,
						"Rooms/MRI/012 MRI L1",
						string.Empty,
						string.Empty,
						0,
						0)
				},
			genericName: string.Empty,
			pluralName: string.Empty,
			isWalkable: true);
		
	private static PropDefinition ORCenterPropDefinition = 
		new PropDefinition(
			variations: new List<PropVariationDefinition>
				{
					new PropVariationDefinition(
						"ENT prop",
						string.Empty,
						"Rooms/OR/011 OPERATION L1",
						string.Empty,
						string.Empty,
						0,
						0)
				},
			genericName: string.Empty,
			pluralName: string.Empty,
			isWalkable: true);

	private static PropDefinition PulmoCenterPropDefinition = 
		new PropDefinition(
			variations: new List<PropVariationDefinition>
				{
					new PropVariationDefinition(
						"ENT prop",
						string.Empty,
						"Rooms/PLM/005 PLM L1",
						string.Empty,
						string.Empty,
						0,
						0)
				},
			genericName: string.Empty,
			pluralName: string.Empty,
			isWalkable: true);

	private static PropDefinition LabCenterPropDefinition = 
		new PropDefinition(
			variations: new List<PropVariationDefinition>
				{
					new PropVariationDefinition(
						"ENT prop",
						string.Empty,
						"Rooms/Lab/003 LAB L1",
						string.Empty,
						string.Empty,
						0,
						0)
				},
			genericName: string.Empty,
			pluralName: string.Empty,
			isWalkable: true);
		
	private static PropDefinition XRayCenterPropDefinition = 
		new PropDefinition(
			variations: new List<PropVariationDefinition>
				{
					new PropVariationDefinition(
						"ENT prop",
						string.Empty,
						"Rooms/XRay/006 XRAY L1",
						string.Empty,
						string.Empty,
						0,
						0)
				},
			genericName: string.Empty,
			pluralName: string.Empty,
			isWalkable: true);
		
	private static PropDefinition InfirmaryCenterPropDefinition = 
		new PropDefinition(
			variations: new List<PropVariationDefinition>
				{
					new PropVariationDefinition(
						"ENT prop",
						string.Empty,
						"Rooms/Infirmary/INF L1",
						string.Empty,
						string.Empty,
						0,
						0)
				},
			genericName: string.Empty,
			pluralName: string.Empty,
			isWalkable: true);

	private static PropDefinition CardioCenterPropDefinition = 
		new PropDefinition(
			variations: new List<PropVariationDefinition>
				{
					new PropVariationDefinition(
						"ENT prop",
						string.Empty,
						"Rooms/Cardio/008 CARDIO L1",
						string.Empty,
						string.Empty,
						0,
						0)
				},
			genericName: string.Empty,
			pluralName: string.Empty,
			isWalkable: true);

	private static PropDefinition HandyCenterPropDefinition = 
		new PropDefinition(
			variations: new List<PropVariationDefinition>
				{
					new PropVariationDefinition(
						"ENT prop",
						string.Empty,
						"Rooms/Handyman/017 HANDY L1",
						string.Empty,
						string.Empty,
						0,
						0)
				},
			genericName: string.Empty,
			pluralName: string.Empty,
			isWalkable: true);

	private static PropDefinition StaffRoomCenterPropDefinition = 
		new PropDefinition(
			variations: new List<PropVariationDefinition>
				{
					new PropVariationDefinition(
						"ENT prop",
						string.Empty,
						"Rooms/Staff/015 STAFF L1",
						string.Empty,
						string.Empty,
						0,
						0)
				},
			genericName: string.Empty,
			pluralName: string.Empty,
			isWalkable: true);

	private static PropDefinition PsychologistCenterPropDefinition = 
		new PropDefinition(
			variations: new List<PropVariationDefinition>
				{
					new PropVariationDefinition(
						"ENT prop",
						string.Empty,
						"Rooms/Psy/009 PSY L1",
						string.Empty,
						string.Empty,
						0,
						0)
				},
			genericName: string.Empty,
			pluralName: string.Empty,
			isWalkable: true);
		
	private static PropDefinition WardCenterPropDefinition = 
		new PropDefinition(
			variations: new List<PropVariationDefinition>
				{
					new PropVariationDefinition(
						"ENT prop",
						string.Empty,
						"Rooms/Ward/010 WARD L1",
						string.Empty,
						string.Empty,
						0,
						0)
				},
			genericName: string.Empty,
			pluralName: string.Empty,
			isWalkable: true);

	private static PropDefinition GastrologistCenterPropDefinition = 
		new PropDefinition(
			variations: new List<PropVariationDefinition>
				{
					new PropVariationDefinition(
						"ENT prop",
						string.Empty,
						"Rooms/Gastro/016 GASTRO L1",
						string.Empty,
						string.Empty,
						0,
						0)
				},
			genericName: string.Empty,
			pluralName: string.Empty,
			isWalkable: true);
		
	private static PropDefinition UltrasoundCenterPropDefinition = 
		new PropDefinition(
			variations: new List<PropVariationDefinition>
				{
					new PropVariationDefinition(
						"Ultrasound prop",
						string.Empty,
						"Rooms/Ultrasound/ULTRA L1",
						string.Empty,
						string.Empty,
						0,
						0)
				},
			genericName: string.Empty,
			pluralName: string.Empty,
			isWalkable: true);

	private static PropDefinition DermatologyCenterPropDefinition = 
		new PropDefinition(
			variations: new List<PropVariationDefinition>
				{
					new PropVariationDefinition(
						"Dermatology prop",
						string.Empty,
						"Rooms/Dermatology/DERMA L1",
						string.Empty,
						string.Empty,
						0,
						0)
				},
			genericName: string.Empty,
			pluralName: string.Empty,
			isWalkable: true);

	private static PropDefinition OphtamologyCenterPropDefinition = 
		new PropDefinition(
			variations: new List<PropVariationDefinition>
				{
					new PropVariationDefinition(
						"Ophtamology prop",
						string.Empty,
						"Rooms/Ophtamology/OPHTA L1",
						string.Empty,
						string.Empty,
						0,
						0)
				},
			genericName: string.Empty,
			pluralName: string.Empty,
			isWalkable: true);

	private static PropDefinition LaserCenterPropDefinition = 
		new PropDefinition(
			variations: new List<PropVariationDefinition>
				{
					new PropVariationDefinition(
						"Laser prop",
						string.Empty,
						"Rooms/Laser/LASER L1",
						string.Empty,
						string.Empty,
						0,
						0)
				},
			genericName: string.Empty,
			pluralName: string.Empty,
			isWalkable: true);

	private static PropDefinition CTCenterPropDefinition = 
		new PropDefinition(
			variations: new List<PropVariationDefinition>
				{
					new PropVariationDefinition(
						"CT prop",
						string.Empty,
						"Rooms/CT/CT L1",
						string.Empty,
						string.Empty,
						0,
						0)
				},
			genericName: string.Empty,
			pluralName: string.Empty,
			isWalkable: true);

	private static PropDefinition CafePropDefinition = 
		new PropDefinition(
			variations: new List<PropVariationDefinition>
				{
					new PropVariationDefinition(
						"ENT prop",
						string.Empty,
						"Rooms/Cafe/013 CAFFE L1",
						string.Empty,
						string.Empty,
						0,
						0)
				},
			genericName: string.Empty,
			pluralName: string.Empty,
			isWalkable: true);

	private static PropDefinition ToiletCenterPropDefinition = 
		new PropDefinition(
			variations: new List<PropVariationDefinition>
				{
					new PropVariationDefinition(
						"ENT prop",
						string.Empty,
						"Rooms/Toilet/014 TOILET L1",
						string.Empty,
						string.Empty,
						0,
						0)
				},
			genericName: string.Empty,
			pluralName: string.Empty,
			isWalkable: true);
    #endregion
    #region Construction site
    /// <summary>
    /// The three construction site sizes have price -1, unlock level 0 and a null icon name. They
    /// are told apart by their positions 0, 1 and 2 in ConstructionSiteDefinition.
    /// </summary>
    private static PropVariationDefinition ConstructionSite_3 = new PropVariationDefinition(
			"Small construction site",
			string.Empty,
			"ConstructionSite_3",
			null,
			string.Empty,
			-1,
			0);

	private static PropVariationDefinition ConstructionSite_5 = new PropVariationDefinition(
			"Medium construction site",
			string.Empty,
			"ConstructionSite_5",
			null,
			string.Empty,
			-1,
			0);

	private static PropVariationDefinition ConstructionSite_7 = new PropVariationDefinition(
			"Large construction site",
			string.Empty,
			"ConstructionSite_7",
			null,
			string.Empty,
			-1,
			0);

	/// <summary>
	/// Construction sites are rotatable and not interactable, with the default shape. With level 0
	/// on every entry, GetUnlockedPropVariations returns all three indices for any level of 0 or
	/// more.
	/// </summary>
	private static PropDefinition ConstructionSiteDefinition = new PropDefinition(
			variations: new List<PropVariationDefinition>
				{
					ConstructionSite_3,
					ConstructionSite_5,
					ConstructionSite_7
				},
			genericName: string.Empty,
			pluralName: string.Empty,
			isWalkable: false,
			interactionTime: 0f,
			isRotatable: true);
	#endregion
	#region Props dictionary
    /// <summary>
    /// Null until InitPropInventory runs. Every method that reads it either checks for null first
    /// or goes through GetPropVariation, which does, so the first such call builds the catalogue.
    /// </summary>
    public static Dictionary<PropType, PropDefinition> PropDefinitions = null;
	
	/// <summary>
	/// The types that GetPropsWhichUnlockAtLevel considers. LobbyDesk, ConstructionSite and the
	/// centre props are absent, so they never appear in its result. PropTypeComparer is passed as
	/// the set's equality comparer.
	/// </summary>
	public static HashSet<PropType> PurchasableProps = new HashSet<PropType>(
		new List<PropType>
		{
			PropType.WaitingBench,
			PropType.Bin,
			PropType.Plant,
			PropType.VendingMachine,
			PropType.Statue
		}, new PropTypeComparer());

	/// <summary>
	/// Membership set read by IsPropTypeBench; it holds WaitingBench alone.
	/// </summary>
	public static HashSet<PropType> BenchTypes = new HashSet<PropType>(
		new List<PropType>
		{
			PropType.WaitingBench
		}, new PropTypeComparer());

	/// <summary>
	/// Membership set read by IsPropTypeVendingMachine; it holds VendingMachine alone.
	/// </summary>
	public static HashSet<PropType> VendingMachineTypes = new HashSet<PropType>(
		new List<PropType>
		{
			PropType.VendingMachine
		}, new PropTypeComparer());
		
    /// <summary>
    /// Builds a fresh dictionary and adds 29 entries: 7 prop definitions and 22 centre props.
    /// Dictionary.Add throws on a repeated key, so registering a type twice fails on the first
    /// lookup. A type not added here makes the dictionary indexer in the accessors throw
    /// KeyNotFoundException. Because this runs only when a lookup first finds the field null, every
    /// static definition it reads is already initialized by then.
    /// </summary>
    private static void InitPropInventory()
    {
		PropDefinitions = new Dictionary<PropType, PropDefinition>(new PropTypeComparer()); 

		PropDefinitions.Add(PropType.VendingMachine, VendingMachineDefinition);
        PropDefinitions.Add(PropType.WaitingBench, WaitingBenchDefinition);
		PropDefinitions.Add(PropType.Statue, StatueDefinition);
		PropDefinitions.Add(PropType.LobbyDesk, LobbyDeskDefinition);
		PropDefinitions.Add(PropType.Plant, PlantDefinition);
		PropDefinitions.Add(PropType.Bin, BinDefinition);
		PropDefinitions.Add(PropType.ConstructionSite, ConstructionSiteDefinition);
	
		PropDefinitions.Add(PropType.GPCenterProp, GPCenterPropDefinition);
		PropDefinitions.Add(PropType.ORLCenterProp, ORLCenterPropDefinition);
		PropDefinitions.Add(PropType.MRICenterProp, MRICenterPropDefinition);
		PropDefinitions.Add(PropType.ORCenterProp, ORCenterPropDefinition);
		PropDefinitions.Add(PropType.PharmacyCenterProp, PharmacyCenterPropDefinition);
		PropDefinitions.Add(PropType.PulmoCenterProp, PulmoCenterPropDefinition);
		PropDefinitions.Add(PropType.LabCenterProp, LabCenterPropDefinition);
		PropDefinitions.Add(PropType.XRayCenterProp, XRayCenterPropDefinition);
		PropDefinitions.Add(PropType.InfirmaryCenterProp, InfirmaryCenterPropDefinition);
		PropDefinitions.Add(PropType.CardioCenterProp, CardioCenterPropDefinition);
		PropDefinitions.Add(PropType.HandyCenterProp, HandyCenterPropDefinition);
		PropDefinitions.Add(PropType.StaffRoomCenterProp, StaffRoomCenterPropDefinition);
		PropDefinitions.Add(PropType.ToiletCenterProp, ToiletCenterPropDefinition);
		PropDefinitions.Add(PropType.CafeCenterProp, CafePropDefinition);
		PropDefinitions.Add(PropType.PsychiatristCenterProp, PsychologistCenterPropDefinition);
		PropDefinitions.Add(PropType.WardCenterProp, WardCenterPropDefinition);
		PropDefinitions.Add(PropType.GastrologistCenterProp, GastrologistCenterPropDefinition);
		PropDefinitions.Add(PropType.UltrasoundCenterProp, UltrasoundCenterPropDefinition);
		PropDefinitions.Add(PropType.OphtamologyCenterProp, OphtamologyCenterPropDefinition);
		PropDefinitions.Add(PropType.DermatologyCenterProp, DermatologyCenterPropDefinition);
		PropDefinitions.Add(PropType.CTCenterProp, CTCenterPropDefinition);
		PropDefinitions.Add(PropType.LaserCenterProp, LaserCenterPropDefinition);
    }
    #endregion
    #region Definitions accessors
    #region PREFABS

    /// <summary>
    /// Ensures the catalogue exists, then asks PooledResourceManager for a model by type and a
    /// single index: the larger of level and modelVariation. For example, level 2 with
    /// modelVariation 0 gives index 2. This method neither reads ModelName nor clamps the index
    /// against the variation count.
    /// </summary>
    public static GameObject GetPropModel(PropType propType, int level = 0, int modelVariation = 0)
    {
        if (PropDefinitions == null)
        {
			InitPropInventory();
        }

        var index = Mathf.Max(level, modelVariation);

        return PooledResourceManager.Instance.GetPropModel(propType, index);
    }

	/// <summary>
	/// Returns the Props/-prefixed path from the clamped variation, so an index past the end yields
	/// the last variation's model path.
	/// </summary>
	public static string GetPropModelName(PropType propType, int modelVariation)
	{
		if (PropDefinitions == null)
		{
			InitPropInventory();
		}

		var variation = GetPropVariation(propType, modelVariation);
		return variation.ModelName;
	}

    /// <summary>
    /// Reads the dictionary directly, so a type that InitPropInventory did not register throws
    /// KeyNotFoundException here.
    /// </summary>
    public static int GetPropVariationsCount(PropType propType)
    {
		if (PropDefinitions == null)
		{
			InitPropInventory();
		}

		return PropDefinitions[propType].Variations.Count;
    }

    /// <summary>
    /// Clamps instead of failing: a negative index becomes 0 and one at or past the end becomes
    /// Count - 1. For example, index 20 on the eight benches returns index 7. Every per-variation
    /// accessor below relies on this, so an out-of-range index quietly reads the nearest end of the
    /// list.
    /// </summary>
    public static PropVariationDefinition GetPropVariation(PropType propType, int variation)
    {
        if (PropDefinitions == null)
        {
			InitPropInventory();
        }


        if (variation < 0)  
        {
            variation = 0;
        }

        if (variation >= GetPropVariationsCount(propType))
        {
            variation = GetPropVariationsCount(propType) - 1;
        }

        return PropDefinitions[propType].Variations[variation];
    }
#endregion
    #region Shapes
    /// <summary>
    /// Returns the stored list itself; for most types this is the shared DefaultPropShape instance.
    /// </summary>
    public static List<Vector2> GetPropShape(PropType propType)
    {
		if (PropDefinitions == null)
		{
			InitPropInventory();
		}

        return PropDefinitions[propType].Shape;
    }
    #endregion

    /// <summary>
    /// Returns (1,1) for every registered definition, because none sets a collider size.
    /// </summary>
    public static Vector2 GetPropColliderSize(PropType propType)
    {
		if (PropDefinitions == null)
		{
			InitPropInventory();
		}

        return PropDefinitions[propType].ColliderSize;
    }

    /// <summary>
    /// Returns the stored InteractionOffset: (-1,0) for vending machines and benches, (0,0) for
    /// bins, and (1,1) for the rest.
    /// </summary>
    public static Vector2 GetPropInteractionPosition(PropType propType)
    {
        if (PropDefinitions == null)
        {
			InitPropInventory();
        }

        return PropDefinitions[propType].InteractionOffset;
    }

    /// <summary>
    /// Among the registered definitions, only the room centre props return true.
    /// </summary>
    public static bool GetIsPropWalkable(PropType propType)
    {
		if (PropDefinitions == null)
		{
			InitPropInventory();
		}

        return PropDefinitions[propType].IsWalkable;
    }

    #region Props names and texts
    /// <summary>
    /// A negative variation selects the type-wide generic name, where GetPropVariation on its own
    /// would clamp it to 0. Any non-negative index is clamped and that variation's Name is
    /// localized.
    /// </summary>
    public static string GetPropName(PropType propType, int variation = 0)
    {
        if (variation < 0)
        {
            return GetPropGenericName(propType);
        }

        var propVariation = GetPropVariation(propType, variation);
        if (propVariation == null)
        {
            return string.Empty;
        }

        return LocalizationManager.GetText(propVariation.Name);
    }

    /// <summary>
    /// Same split as GetPropName, using the plural fields: a negative index gives the generic
    /// plural, otherwise the clamped variation's PluralName.
    /// </summary>
    public static string GetPropPluralName(PropType propType, int variation = 0)
    {
        if (variation < 0)
        {
            return GetPropGenericPluralName(propType);
        }

        var propVariation = GetPropVariation(propType, variation);
        if (propVariation == null)
        {
            return string.Empty;
        }

        return LocalizationManager.GetText(propVariation.PluralName);
    }

    /// <summary>
    /// For the desk, construction sites and centre props the generic name is empty, so an empty
    /// string is what reaches LocalizationManager.GetText.
    /// </summary>
    public static string GetPropGenericName(PropType propType)
    {
		if (PropDefinitions == null)
		{
			InitPropInventory();
		}

        return LocalizationManager.GetText(PropDefinitions[propType].GenericName);
    }

    public static string GetPropGenericPluralName(PropType propType)
    {
		if (PropDefinitions == null)
		{
			InitPropInventory();
		}

        return LocalizationManager.GetText(PropDefinitions[propType].GenericPluralName);
    }

    /// <summary>
    /// There is no negative-index fallback here: -1 is clamped and reads variation 0's description.
    /// </summary>
    public static string GetPropDescription(PropType propType, int variation = 0)
    {
        var propVariation = GetPropVariation(propType, variation);
        if (propVariation == null)
        {
            return string.Empty;
        }

        return LocalizationManager.GetText(propVariation.Description);
    }
    #endregion

    /// <summary>
    /// True for bins, vending machines and benches; the other registered definitions keep the
    /// constructor default of false.
    /// </summary>
    public static bool GetIsPropInteractable(PropType propType)
    {
		if (PropDefinitions == null)
		{
			InitPropInventory();
		}

        return PropDefinitions[propType].IsInteractable;
    }

    /// <summary>
    /// Gives 20 for bins, 2 for vending machines and 0 for every other registered definition.
    /// </summary>
    public static float GetPropInteractionTime(PropType propType)
    {
		if (PropDefinitions == null)
		{
			InitPropInventory();
		}

        return PropDefinitions[propType].InteractionTime;
    }

    /// <summary>
    /// False for plants, bins and statues. The other registered definitions pass true or keep the
    /// constructor default of true.
    /// </summary>
    public static bool GetIsPropRotatable(PropType propType)
    {
		if (PropDefinitions == null)
		{
			InitPropInventory();
		}

        return PropDefinitions[propType].IsRotatable;
    }

    /// <summary>
    /// The value is in the variation's own currency, so read it with GetPropCurrency. For example,
    /// Statue index 5 costs 7000 Regular while index 6 costs 50 Premium.
    /// </summary>
    public static int GetPropPrice(PropType propType, int variation = 0)
    {
        var propVariation = GetPropVariation(propType, variation);
        if (propVariation == null)
        {
            return 0;
        }

        return propVariation.Price;
    }

    /// <summary>
    /// Most variations are Regular; only entries built with Currency.Premium return Premium.
    /// </summary>
    public static Currency GetPropCurrency(PropType propType, int variation = 0)
    {
        var propVariation = GetPropVariation(propType, variation);
        if (propVariation == null)
        {
            return Currency.Regular;
        }

        return propVariation.Currency;
    }

    /// <summary>
    /// Non-zero only for vending machines; for example, index VendingMachineCoffee returns 20.
    /// </summary>
    public static int GetPropUseCost(PropType propType, int variation = 0)
    {
        var propVariation = GetPropVariation(propType, variation);
        if (propVariation == null)
        {
            return 0;
        }

        return propVariation.UseCost;
    }

    /// <summary>
    /// For example, Plant index 0 returns 4 and Statue index 6 returns 120. Any out-of-range index
    /// reads the clamped end entry.
    /// </summary>
    public static int GetPropGlobalBeautyValue(PropType propType, int variation = 0)
    {
        var propVariation = GetPropVariation(propType, variation);
        if (propVariation == null)
        {
            return 0;
        }

        return propVariation.GlobalBeauty;
    }
    
    /// <summary>
    /// Set on statues only, e.g. 14 for Statue index 1. Plants, bins, benches and vending machines
    /// return 0.
    /// </summary>
    public static int GetPropHappinessWalkModifier(PropType propType, int variation = 0)
    {
        var propVariation = GetPropVariation(propType, variation);
        if (propVariation == null)
        {
            return 0;
        }

        return propVariation.HappinessWalkModifier;
    }

    /// <summary>
    /// Set on plants and on some statues, e.g. 3 for the basic plant and 29 for Statue index 6.
    /// </summary>
    public static int GetPropHealthLossWalkModifier(PropType propType, int variation = 0)
    {
        var propVariation = GetPropVariation(propType, variation);
        if (propVariation == null)
        {
            return 0;
        }

        return propVariation.HealthLossWalkModifier;
    }

    /// <summary>
    /// The statue at Statue index 6 has the largest range here, 9. Vending machines, benches and
    /// centre props return 0.
    /// </summary>
    public static int GetPropBeautyRange(PropType propType, int variation = 0)
    {
        var propVariation = GetPropVariation(propType, variation);
        if (propVariation == null)
        {
            return 0;
        }

        return propVariation.BeautyRange;
    }

    /// <summary>
    /// Returns 20 for both bins and 0 for every other registered variation.
    /// </summary>
    public static int GetPropFilthWalkModifier(PropType propType, int variation = 0)
    {
        var propVariation = GetPropVariation(propType, variation);
        if (propVariation == null)
        {
            return 0;
        }

        return propVariation.FilthWalkModifier;
    }

    /// <summary>
    /// Returns 75 or 95 for the two bins and 0 for every other registered variation.
    /// </summary>
    public static int GetPropFilthCapacity(PropType propType, int variation = 0)
    {
        var propVariation = GetPropVariation(propType, variation);
        if (propVariation == null)
        {
            return 0;
        }

        return propVariation.FilthCapacity;
    }

    /// <summary>
    /// Set for benches (1 to 8) and vending machines (3, 6, 9); every other variation returns 0.
    /// </summary>
    public static int GetPropHappinessOnUseValue(PropType propType, int variation = 0)
    {
        var propVariation = GetPropVariation(propType, variation);
        if (propVariation == null)
        {
            return 0;
        }

        return propVariation.HappinessOnUse;
    }

    /// <summary>
    /// Returns the variation's LevelUnlocked; centre props, the desk and construction sites all
    /// give 0.
    /// </summary>
    public static int GetPropUnlockLevel(PropType propType, int variation = 0)
    {
        var propVariation = GetPropVariation(propType, variation);
        if (propVariation == null)
        {
            return 0;
        }

        return propVariation.LevelUnlocked;
    }

    /// <summary>
    /// Fetches the prop icon
    /// </summary>
    /// <returns>The prop icon (sprite)</returns>
    /// <param name="propType">Prop type (enum)</param>
    /// <param name="variation">Prop variation</param>
    public static Sprite GetPropIcon(PropType propType, int variation)
    {
        // Reading Icon triggers the lazy load on the chosen variation. Clamping still applies, so
        // an out-of-range index returns the icon of the variation at the nearest end of the list.
        var propVariation = GetPropVariation(propType, variation);
        if (propVariation == null)
        {
            return null;
        }
        return propVariation.Icon;
    }

    /// <summary>
    /// True only for Pumpkin among plants and for Cauldron, Dracula and Pumpkinhead among statues;
    /// every other index is clamped to a variation that returns false.
    /// </summary>
    public static bool GetIsPropExtraContent(PropType propType, int variation)
    {
        var propVariation = GetPropVariation(propType, variation);
        if (propVariation == null)
        {
            return false;
        }
        return propVariation.IsExtraContent;
    }

    /// <summary>
    /// Returns the list of prop types which unlock for the specified player level
    /// </summary>
    /// <returns>The prop types.</returns>
    /// <param name="playerLevel">Level.</param>
    public static List<PropType> GetPropsWhichUnlockAtLevel(int playerLevel, bool includeExtraContent = false)
    {
        //suppress 0 and all those below it
        if (playerLevel <= 0)
        {
            // Returns null here rather than an empty list, so callers get null for levels at or
            // below zero and a possibly empty list otherwise.
            return null;
        }

        // Each purchasable type is added at most once, judged only by its first variation whose
        // level matches exactly. For example, at level 9 WaitingBench is added through index 5,
        // while Statue is skipped by default because its first match, Cauldron at index 9, is
        // extra content.
        var propTypes = new List<PropType>();
        // EnumUtil.GetValues supplies the PropType values to scan, and the result keeps the order
        // in which they are returned.
        var propTypeValues = EnumUtil.GetValues<PropType>();
        foreach (var propType in propTypeValues)
        {
            if (!PurchasableProps.Contains(propType))
            {
                continue;
            }
            
			var variationIndex = GetPropVariationWhichUnlocksAtLevel(propType, playerLevel);
            if (variationIndex >= 0)
			{
				// With includeExtraContent false, the type is kept only when that first matching
				// variation is not extra content; a later non-extra variation at the same level is
				// not examined.
				if (includeExtraContent || !GetIsPropExtraContent(propType, variationIndex))
				{
					propTypes.Add(propType);
				}
			}
		}

		return propTypes;
	}
		
	/// <summary>
	/// Linear scan for the first variation whose LevelUnlocked equals the level exactly. For
	/// example, Plant at level 6 returns 3 (Bamboo), even though Cactus at index 5 also matches.
	/// The result is -1 both when nothing matches and, after an error is logged, when the type has
	/// no definition.
	/// </summary>
	public static int GetPropVariationWhichUnlocksAtLevel(PropType propType, int playerLevel)
	{
		if (PropDefinitions == null)
		{
			InitPropInventory();
		}

		if (!PropDefinitions.ContainsKey(propType))
        {
            Debug.LogError("No definition for " + propType);

			return -1;
		}

        var definition = PropDefinitions[propType];
        for (int i = 0; i < definition.Variations.Count; ++i)
        {
            var variation = definition.Variations[i];
            if (variation.LevelUnlocked == playerLevel)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Collects every index whose LevelUnlocked is at or below the level, in list order, with no
    /// extra-content filter. For example, Statue at level 10 gives 0, 9, 10 and 11. A missing
    /// definition logs an error and yields an empty list rather than null.
    /// </summary>
    public static List<int> GetUnlockedPropVariations(PropType propType, int playerLevel)
    {
        var variations = new List<int>();
		if (PropDefinitions == null)
		{
			InitPropInventory();
		}

		if (!PropDefinitions.ContainsKey(propType))
		{
			Debug.LogError("No definition for " + propType);

			return variations;
		}

		var definition = PropDefinitions[propType];
		for (int i = 0; i < definition.Variations.Count; ++i)
		{
			var variation = definition.Variations[i];
			if (variation.LevelUnlocked <= playerLevel)
			{
				variations.Add(i);
			}
		}

		return variations;
    }

    /// <summary>
    /// Plain set membership against BenchTypes; it does not touch PropDefinitions.
    /// </summary>
    public static bool IsPropTypeBench(PropType propType)
    {
        return BenchTypes.Contains(propType);
    }

    /// <summary>
    /// Plain set membership against VendingMachineTypes; it does not touch PropDefinitions.
    /// </summary>
    public static bool IsPropTypeVendingMachine(PropType propType)
    {
        return VendingMachineTypes.Contains(propType);
    }
    #endregion
}
