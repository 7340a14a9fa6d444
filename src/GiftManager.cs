/*
 * Tracks how many gift boxes of each type the player holds, rolls what goes in them, and describes
 * and grants reward bundles. GiftManager is a singleton created on first access, and its Init must
 * run before any count is read or changed, because the count dictionary and reward buffers are
 * built there. Happy cured patients fill a counter that becomes a Basic box once it reaches a
 * level-based threshold. GetGiftBoxRewards refills reusable packages through GiftRewardDefinition,
 * which makes one weighted random pick per package and writes it in. RewardItem holds one bundle's
 * amounts and grants, merges and formats them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using System.Text;

public class GiftManager
{
	/// <summary>
	/// Created by the Instance getter on first read. The getter does not call Init, so callers must
	/// run Init separately before using counts or rewards.
	/// </summary>
	private static GiftManager instance = null;
	public static GiftManager Instance
	{
		get
		{
			if(instance == null)
				instance = new GiftManager();
			
			return instance;
		}
	}

	/// <summary>
	/// Count per box type, capped to 0..100 on each change. It is null until Init runs, so every
	/// accessor that indexes it throws before then.
	/// </summary>
	private Dictionary<GiftBoxType, int> storedGifts;
    /// <summary>
    /// Cached sum of storedGifts. CountStoredTickets recomputes it after each add or remove, and
    /// Clear zeroes it.
    /// </summary>
    private int StoredGiftBoxes;

    /// <summary>
    /// Progress toward the next free Basic box. PatientCured raises it up to the current
    /// requirement and a claim resets it to 0; neither Init nor Clear touches it.
    /// </summary>
    public int HappilyCuredPatients;

    /// <summary>
    /// Lists the same three types that GiftBoxDefinitions has keys for.
    /// </summary>
    public static readonly List<GiftBoxType> PurchasableGifts = new List<GiftBoxType>
    {
        GiftBoxType.Basic, GiftBoxType.Super, GiftBoxType.Epic
    };

    // gift box definitions
    private static GiftBoxDefinition RedTicketDefinition = new GiftBoxDefinition(
        "GIFT_DEF_REGULAR_NAME",
        "GIFT_DEF_REGULAR_DESC",
        1000,
        Currency.Regular
    );

    /// <summary>
    /// Flat price of 20 in Premium. Only the Basic definition gets a level surcharge in
    /// GetGiftBoxPrice.
    /// </summary>
    private static GiftBoxDefinition GreenTicketDefinition = new GiftBoxDefinition(
        "GIFT_DEF_SUPER_NAME",
        "GIFT_DEF_SUPER_DESC",
        20,
        Currency.Premium
    );

    /// <summary>
    /// Flat price of 50 in Premium, with no level scaling.
    /// </summary>
    private static GiftBoxDefinition WhiteTicketDefinition = new GiftBoxDefinition(
        "GIFT_DEF_EPIC_NAME",
        "GIFT_DEF_EPIC_DESC",
        50,
        Currency.Premium
    );

    /// <summary>
    /// Has keys only for Basic, Super and Epic. Any other type, such as NONE, takes the error
    /// branch in the name, description, price and currency lookups.
    /// </summary>
    private static Dictionary<GiftBoxType, GiftBoxDefinition> GiftBoxDefinitions = new Dictionary<GiftBoxType, GiftBoxDefinition>
    {
        { GiftBoxType.Basic, RedTicketDefinition },
        { GiftBoxType.Super, GreenTicketDefinition },
        { GiftBoxType.Epic, WhiteTicketDefinition },
    };

    /// <summary>
    /// Number of placeholder packages that Init puts into giftPackages.
    /// </summary>
    public const int GachaPackagesCount = 65;
    private List<RewardItemWithQuality> giftPackages;

    /// <summary>
    /// Reused buffers for Basic, Super and Epic. Their sizes of 3, 4 and 3 match
    /// GetGiftBoxItemsCount. GetGiftBoxRewards regenerates and returns these same list objects, so
    /// a list held from an earlier call is overwritten by the next call for that type.
    /// </summary>
    private List<RewardItemWithQuality> basicRewards;
    private List<RewardItemWithQuality> superRewards;
    private List<RewardItemWithQuality> epicRewards;

    /// <summary>
    /// Replaces the count dictionary and every reward buffer with fresh ones, zeroing all box
    /// counts. HappilyCuredPatients keeps its value.
    /// </summary>
    public void Init()
	{
		storedGifts = new Dictionary<GiftBoxType, int>();
        // Seeds a zero for each value EnumUtil returns, so later indexing by those types finds a
        // key instead of throwing KeyNotFoundException.
        foreach (GiftBoxType box in EnumUtil.GetValues<GiftBoxType>())
		{
			storedGifts[box] = 0;
		}
        StoredGiftBoxes = 0;

        giftPackages = new List<RewardItemWithQuality>( GachaPackagesCount );
        for ( int i = 0; i < GachaPackagesCount; i++ )
        {
            // Each placeholder starts with all amounts at zero and both reward types at NONE.
            RewardItemWithQuality newPackage = new RewardItemWithQuality( new RewardItem( 0, 0, 0, 0, GiftBoxType.NONE, 0, WarehouseItemType.NONE, 0 ) );
            giftPackages.Add( newPackage );
        }

        basicRewards = new List<RewardItemWithQuality>();
        // Basic boxes hold 3 packages.
        for (int i = 0; i < 3; ++i)
        {
            RewardItemWithQuality newPackage = new RewardItemWithQuality(new RewardItem(0, 0, 0, 0, GiftBoxType.NONE, 0, WarehouseItemType.NONE, 0));
            basicRewards.Add(newPackage);
        }

        superRewards = new List<RewardItemWithQuality>();
        // Super boxes hold 4 packages.
        for (int i = 0; i < 4; ++i)
        {
            RewardItemWithQuality newPackage = new RewardItemWithQuality(new RewardItem(0, 0, 0, 0, GiftBoxType.NONE, 0, WarehouseItemType.NONE, 0));
            superRewards.Add(newPackage);
        }

        epicRewards = new List<RewardItemWithQuality>();
        // Epic boxes hold 3 packages.
        for (int i = 0; i < 3; ++i)
        {
            RewardItemWithQuality newPackage = new RewardItemWithQuality(new RewardItem(0, 0, 0, 0, GiftBoxType.NONE, 0, WarehouseItemType.NONE, 0));
            epicRewards.Add(newPackage);
        }
    }

	/// <summary>
	/// Does nothing before Init. Afterwards it zeroes the counts in place and keeps the existing
	/// dictionary and buffers.
	/// </summary>
	public void Clear()
	{
        if (storedGifts == null)
            return;

        foreach (GiftBoxType box in EnumUtil.GetValues<GiftBoxType>())
		{
			storedGifts[box] = 0;
		}

        StoredGiftBoxes = 0;
	}

	//store gifts
	public void AddGiftBox(GiftBoxType box)
	{
		// Adding to a type already at 100 computes 101 and clamps it back to 100, so the extra box
		// is dropped without notice.
		int currCount = storedGifts[box];
		int newCount = currCount + 1;
		storedGifts[box] = Mathf.Clamp(newCount, 0, 100);
        CountStoredTickets();
	}

    /// <summary>
    /// Uses up one box and adds one OpenBox achievement step. The step is added even when the count
    /// was already 0, since RemoveGiftBox clamps instead of failing.
    /// </summary>
    public void GiftBoxRewardsReceived(GiftBoxType box)
    {
        RemoveGiftBox(box);
        AchievementsManager.Instance.AddProgress(AchievementType.OpenBox, 1);
    }

	public void RemoveGiftBox(GiftBoxType box)
	{
		int currCount = storedGifts[box];
		// Removing from 0 computes -1, which the clamp turns back into 0.
		int newCount = currCount - 1;
		storedGifts[box] = Mathf.Clamp(newCount, 0, 100);
        CountStoredTickets();
	}

	public int GetGiftBoxCount(GiftBoxType ticket)
	{
		return storedGifts[ticket];
	}

    private void CountStoredTickets()
    {
        int storedGiftBoxes = 0;
        // Sums the count of every type EnumUtil returns, NONE included.
        foreach (GiftBoxType box in EnumUtil.GetValues<GiftBoxType>())
        {
            storedGiftBoxes += GetGiftBoxCount(box);
        }

        StoredGiftBoxes = storedGiftBoxes;
    }

    public int GetTotalStoredBoxes()
    {
        return StoredGiftBoxes;
    }

    /// <summary>
    /// Picks the buffer for the type. Any type other than Super or Epic, NONE included, uses
    /// basicRewards; for NONE, GenerateGiftBoxReward writes nothing, so the packages stay cleared.
    /// </summary>
    public List<RewardItemWithQuality> GetGiftBoxRewards(GiftBoxType type)
    {
        List<RewardItemWithQuality> rewards = basicRewards;
        if (type == GiftBoxType.Super)
        {
            rewards = superRewards;
        }
        else if (type == GiftBoxType.Epic)
        {
            rewards = epicRewards;
        }

        // Applies to Basic boxes only. Once a package rolls an equippable item, the remaining
        // packages are rolled without the two gear options. Super and Epic rolls ignore the flag.
        bool allowGear = true;
        for (int i = 0; i < rewards.Count; ++i)
        {
            InitGiftPackage(rewards[i], type, allowGear);
            if(rewards[i].Rewards.ItemRewardType != WarehouseItemType.NONE && type == GiftBoxType.Basic)
            {
                WarehouseItemType itemType = rewards[i].Rewards.ItemRewardType;
                if(WarehouseItemDefinition.IsItemEquippable(itemType))
                {
                    allowGear = false;
                }
            }
        }
        return rewards;
    }

	/// <summary>
	/// A null package is skipped. The package is cleared first because each reward action writes
	/// only the fields of its own reward and leaves the rest as they were.
	/// </summary>
	public void InitGiftPackage(RewardItemWithQuality package,
    GiftBoxType packageType, bool allowGear)
	{
        if (package == null) return;

        package.ClearRewards();

        GiftRewardDefinition.GenerateGiftBoxReward(package, packageType, allowGear);
    }

    /// <summary>
    /// Counts a cure toward the free box only under all of these conditions: the player is not
    /// visiting another hospital, the patient is cured successfully, the illness is not special,
    /// and happiness meets the setting. When auto-claim is on and the threshold is met, the box is
    /// granted immediately.
    /// </summary>
    public void PatientCured(Patient patient)
    {
        if (GameStateManager.IsVisitingHospital)
            return;

        if (patient == null || !patient.IsCured() || !patient.IsCuredSuccessfully)
            return;

        if ( !patient.IsIllnessSpecial )
        {
            if (patient.Happiness < HossimSettings.RequiredPatientHappinessForGift)
            {
                return;
            }

            // Caps the counter at the requirement. For example, with a requirement of 5, further
            // happy cures keep it at 5 until a claim resets it.
            if (HappilyCuredPatients < GetRequiredHappyPatientsForGift( PlayerProfile.CurrentPlayer.Level ) )
            {
                HappilyCuredPatients++;
            }

            if (HossimSettings.AutoClaimCuredPatientsGift
                && CanClaimHappyPatientsGift())
            {
                ClaimHappyPatientsGift();
            }

            // Runs for every qualifying non-special cure, including ones that find the counter
            // already full.
            UIController.Instance.MainUIController.UpdateGiftProgressBar();
        }
    }

    public void ClaimHappyPatientsGift()
    {
        // Below the threshold this does nothing. Otherwise it adds one Basic box, which the 100
        // cap can discard, and resets the counter to 0. Any count above the threshold is lost.
        if ( HappilyCuredPatients >= GetRequiredHappyPatientsForGift( PlayerProfile.CurrentPlayer.Level ) )
        {
            GiftManager.Instance.AddGiftBox(GiftBoxType.Basic);
            HappilyCuredPatients = 0;

            UIController.Instance.MainUIController.UpdateGiftProgressBar();
        }
    }

    public bool CanClaimHappyPatientsGift()
    {
        return HappilyCuredPatients >= GetRequiredHappyPatientsForGift( PlayerProfile.CurrentPlayer.Level );
    }

    /// <summary>
    /// Levels 1 to 7 use the base setting. From level 8 on, one step is added per level above 7.
    /// With base B and step S, level 7 needs B and level 10 needs B + 3S.
    /// </summary>
    public static int GetRequiredHappyPatientsForGift( int playerLevel )
    {
        if ( playerLevel < 8 )
        {
            return HossimSettings.HappilyCuredPatientsForGift;
        }
        else
        {
            return HossimSettings.HappilyCuredPatientsForGift + HossimSettings.HappilyCuredPatientsForGiftByLevelIncrease * ( playerLevel - 7 );
        }
    }

    /// <summary>
    /// Gives the package count per type, matching the buffer sizes made in Init. Any type that is
    /// neither Basic nor Super, NONE included, gets 3.
    /// </summary>
    public static int GetGiftBoxItemsCount(GiftBoxType type)
    {
        if (type == GiftBoxType.Basic)
        {
            return 3;
        }
        else if (type == GiftBoxType.Super)
        {
            return 4;
        }
        else
        {
            return 3;
        }
    }

    public static string GetGiftBoxName(GiftBoxType ticket)
    {
        // Reads the definition's Name property, so the text comes back localized. An unknown type
        // logs an error and returns an empty string.
        if (GiftBoxDefinitions.ContainsKey(ticket))
        {
            return GiftBoxDefinitions[ticket].Name;
        }
        else
        {
            Debug.LogError("No gift box name: " + ticket);
            return string.Empty;
        }
    }

    public static string GetGiftBoxDescription(GiftBoxType type)
    {
        if (GiftBoxDefinitions.ContainsKey(type))
        {
            return GiftBoxDefinitions[type].Description;
        }
        else
        {
            Debug.LogError("No gift box description: " + type);
            return string.Empty;
        }
    }

    /// <summary>
    /// Price depends on type and player's level
    /// </summary>
    public static int GetGiftBoxPrice(GiftBoxType type)
    {
        // For Basic the price is 1000 plus the truncated value of level^1.6, times 40; the cast
        // happens before the multiplication. At level 10, 10^1.6 ≈ 39.81, which becomes 39, and
        // 39*40 = 1560, so the price is 2560. At level 1 the price is 1040.
        if (GiftBoxDefinitions.ContainsKey(type))
        {
            // Compares by reference with the Basic definition object rather than by type.
            if (GiftBoxDefinitions[type] == RedTicketDefinition)
            {
                return GiftBoxDefinitions[type].Price + (int)Mathf.Pow(PlayerProfile.CurrentPlayer.Level, 1.6f) * 40;
            }
            else
            {
                return GiftBoxDefinitions[type].Price;
            }
        }
        else
        {
            Debug.LogError("No gift box price: " + type);
            // Returns -1 for types with no definition, so callers see a non-price value.
            return -1;
        }
    }

    public static Currency GetGiftBoxCurrency(GiftBoxType type)
    {
        if (GiftBoxDefinitions.ContainsKey(type))
        {
            return GiftBoxDefinitions[type].Currency;
        }
        else
        {
            Debug.LogError("No gift box currency: " + type);
            // Falls back to Regular currency after logging the missing type.
            return Currency.Regular;
        }
    }

    /// <summary>
    /// Any type other than Basic or Super, NONE included, gets the rare sprite.
    /// </summary>
    public static Sprite GetGiftBoxSprite(GiftBoxType type)
    {
        if (type == GiftBoxType.Basic)
        {
            return ResourcesManager.Instance.CommonBoxSprite;
        }
        else if (type == GiftBoxType.Super)
        {
            return ResourcesManager.Instance.UncommonBoxSprite;
        }
        else
        {
            return ResourcesManager.Instance.RareBoxSprite;
        }
    }

    /// <summary>
    /// Uses the same option lists as the actual rolls. The Basic listing includes the gear options,
    /// and the craftable option appears only once recipes are discovered. The shown chances are the
    /// raw weights, not normalized: the full Basic list adds up to 1.00, and the Super list without
    /// the craftable option adds up to 0.90.
    /// </summary>
    public static string GetGiftBoxChancesDesc(GiftBoxType type)
    {
        if (type == GiftBoxType.Basic)
        {
            // true - allowGear
            return FormGiftBoxChancesString(GiftRewardDefinition.GetBasicGiftBoxRewards(true));
        }
        else if (type == GiftBoxType.Super)
        {
            return FormGiftBoxChancesString(GiftRewardDefinition.GetSuperGiftBoxRewards());
        }
        else
        {
            return FormGiftBoxChancesString(GiftRewardDefinition.GetEpicGiftBoxRewards());
        }
    }

    /// <summary>
    /// Sorts the list it is given in place. The Basic and Super lists are fresh copies, but the
    /// Epic list is the shared static list itself.
    /// </summary>
    private static string FormGiftBoxChancesString(List<GiftRewardDefinition.RandomGiftReward> rewards)
    {
        if (rewards == null) return string.Empty;

        // An ascending sort followed by Reverse gives the highest chance first. List.Sort is not
        // stable, so options with equal chances can come out in any order.
        rewards.Sort((GiftRewardDefinition.RandomGiftReward r1, GiftRewardDefinition.RandomGiftReward r2) => { return r1.GiftChance.CompareTo(r2.GiftChance); });
        rewards.Reverse();

        StringBuilder sBuilder = new StringBuilder();
        for (int i = 0; i < rewards.Count; ++i)
        {
            GiftRewardDefinition.RandomGiftReward reward = rewards[i];
            if (reward == null) continue;

            sBuilder.Append(reward.GetRewardName());
            sBuilder.Append(" ");
            // "P0" formats as a whole percentage, so 0.44 shows as about 44%. Spacing and symbol
            // follow the current culture.
            sBuilder.Append(reward.GiftChance.ToString("P0"));
            sBuilder.Append("\n");
        }

        return sBuilder.ToString();
    }

    /// <summary>
    /// Holds raw localization keys. Name and Description look up the text on every read, so a
    /// language change applies without rebuilding the definition.
    /// </summary>
    private class GiftBoxDefinition
    {
        public int Price;
        public Currency Currency;

        private string name;
        public string Name 
        {
            get
            {
                return LocalizationManager.GetText(name);
            }
            set
            {
                name = value;
            }
        }

        private string description;
        public string Description 
        {
            get
            {
                return LocalizationManager.GetText(description);
            }
            set
            {
                description = value;
            }
        }

        /// <summary>
        /// Goes through the property setters, which store the raw keys unchanged.
        /// </summary>
        public GiftBoxDefinition(string name, string description, int price, Currency currency)
        {
            Name = name;
            Description = description;
            Price = price;
            Currency = currency;
        }
    }
}

/// <summary>
/// Static tables of weighted reward options for each box type, plus the code that rolls one option
/// into a package.
/// </summary>
public class GiftRewardDefinition
{
    /// <summary>
    /// A single weighted option: its weight, an action that writes the reward into a package, a
    /// name key for display, and the quality stamped on the package when the option is chosen.
    /// </summary>
    public class RandomGiftReward
    {
        /// <summary>
        /// A weight that GenerateRewardsFromList adds to a running total in list order. It is not
        /// normalized against the other weights.
        /// </summary>
        public float GiftChance;
        public Action<RewardItemWithQuality> GiftAction;
        private string localizationKey;
        public RewardItemQuality GiftQuality;

        public RandomGiftReward(float giftChance, Action<RewardItemWithQuality> giftAction, string localizationKey, RewardItemQuality giftQuality = RewardItemQuality.Regular)
        {
            this.GiftChance = giftChance;
            this.GiftAction = giftAction;
            this.localizationKey = localizationKey;
            this.GiftQuality = giftQuality;
        }

        public string GetRewardName()
        {
            return LocalizationManager.GetText(this.localizationKey);
        }
    }

    /// <summary>
    /// Holds no instance state; every member it uses is static.
    /// </summary>
    public GiftRewardDefinition()
    {
    }
    #region BASIC_GIFT

    private static RandomGiftReward BasicDiamondReward = new RandomGiftReward(
        0.1f,
        (RewardItemWithQuality target) =>
        {
            // Random.Range with integer bounds excludes the upper bound, so this gives 1 or 2
            // diamonds.
            target.Rewards.PremiumMoneyReward = UnityEngine.Random.Range(1, 3);
        },
        "REWARD_DIAMONDS_NAME"
    );

    private static RandomGiftReward BasicBlueprintReward = new RandomGiftReward(
        0.15f,
        (RewardItemWithQuality target) =>
        {
            target.Rewards.ItemRewardType = WarehouseItemType.Misc_Blueprint;
            target.Rewards.ItemCount = 1;
        },
        "UI_ROOMUPGRADE_BLUEPRINTS_TEXT"
    );

    /// <summary>
    /// The item type is chosen first, because the count depends on that item's production level.
    /// </summary>
    private static RandomGiftReward BasicCureReward = new RandomGiftReward(
        0.23f,
        (RewardItemWithQuality target) =>
        {
            WarehouseItemType itemType = GetRandomMedicalCureItemType();
            int itemCount = GetRandomMedicalCureItemCount(itemType);
            target.Rewards.ItemRewardType = itemType;
            target.Rewards.ItemCount = itemCount;
        },
        "GIFT_DEF_CURES_NAME"
    );

    private static RandomGiftReward BasicMoneyReward = new RandomGiftReward(
        0.44f,
        (RewardItemWithQuality target) =>
        {
            int level = PlayerProfile.CurrentPlayer.Level;

            // The cast truncates the sum before multiplying. At level 10, 5 + 10^1.3 ≈ 24.95
            // becomes 24, and a draw of 20 from 18..23 gives 480.
            int basicReward = (int)(5 + Mathf.Pow(level, 1.3f)) * UnityEngine.Random.Range(18, 24);

            // The league bonus applies only when both the league and its bonuses exist. With a
            // GiftBoxBonus of 0.1, 480 becomes 528.
            if (LeagueManager.Instance.CurrentLeague != null
                && LeagueManager.Instance.CurrentLeague.LeagueBonuses != null)
            {
                float bonusMult = 1.0f + LeagueManager.Instance.CurrentLeague.LeagueBonuses.GiftBoxBonus;
                basicReward = (int)(basicReward * bonusMult);
            }

            // Rounds down to a multiple of 5, so 528 becomes 525.
            basicReward -= (basicReward % 5);

            target.Rewards.MoneyReward = basicReward;
        },
        "REWARD_COINS_NAME"
    );

    /// <summary>
    /// Picks a random common-quality gear item and marks the package Rare.
    /// </summary>
    private static RandomGiftReward BasicCommonGearReward = new RandomGiftReward(
        0.05f,
        (RewardItemWithQuality target) =>
        {
            target.Rewards.ItemRewardType = WarehouseItemDefinition.GetRandomGearReward((int)(GearQuality.Common));
            target.Rewards.ItemCount = 1;
        },
        "GIFT_DEF_COMMON_GEAR_NAME",
        RewardItemQuality.Rare
    );

    private static RandomGiftReward BasicUncommonGearReward = new RandomGiftReward(
        0.01f,
        (RewardItemWithQuality target) =>
        {
            target.Rewards.ItemRewardType = WarehouseItemDefinition.GetRandomGearReward((int)(GearQuality.Uncommon));
            target.Rewards.ItemCount = 1;
        },
        "GIFT_DEF_RARE_GEAR_NAME",
        RewardItemQuality.Rare
    );

    private static RandomGiftReward BasicCraftableCureReward = new RandomGiftReward(
        0.02f,
        (RewardItemWithQuality target) =>
        {
            WarehouseItemType itemType = GetRandomCraftableItemReward();

            // When no recipe is available, the action writes nothing. The package stays cleared
            // but still gets the Rare quality set by the caller.
            if (itemType == WarehouseItemType.NONE)
                return;

            target.Rewards.ItemRewardType = GetRandomCraftableItemReward();
            target.Rewards.ItemCount = 1;
        },
        "UI_GLOBAL_TIMED_BOOSTERS_TITLE",
        RewardItemQuality.Rare
    );
    #endregion

    #region SUPER_GIFT
    /// <summary>
    /// Gives 5 to 7 diamonds, because the upper bound is exclusive.
    /// </summary>
    private static RandomGiftReward SuperDiamondReward = new RandomGiftReward(
        0.25f,
        (RewardItemWithQuality target) =>
        {
            target.Rewards.PremiumMoneyReward = UnityEngine.Random.Range(5, 8);
        },
        "REWARD_DIAMONDS_NAME"
    );

    private static RandomGiftReward SuperBlueprintReward = new RandomGiftReward(
        0.27f,
        (RewardItemWithQuality target) =>
        {
            // Gives 3 to 5 blueprints, because the upper bound is exclusive.
            int blueprintsCount = UnityEngine.Random.Range(3, 6);
            target.Rewards.ItemRewardType = WarehouseItemType.Misc_Blueprint;
            target.Rewards.ItemCount = blueprintsCount;
        },
        "UI_ROOMUPGRADE_BLUEPRINTS_TEXT"
    );

    private static RandomGiftReward SuperCraftableCureReward = new RandomGiftReward(
        0.1f,
        (RewardItemWithQuality target) =>
        {
            WarehouseItemType itemType = GetRandomCraftableItemReward();

            if (itemType == WarehouseItemType.NONE)
                return;

            target.Rewards.ItemRewardType = GetRandomCraftableItemReward();
            target.Rewards.ItemCount = 1;
        },
        "UI_GLOBAL_TIMED_BOOSTERS_TITLE",
        RewardItemQuality.Rare
    );

    private static RandomGiftReward SuperUncommonGearReward = new RandomGiftReward(
        0.33f,
        (RewardItemWithQuality target) =>
        {
            target.Rewards.ItemRewardType = WarehouseItemDefinition.GetRandomGearReward((int)(GearQuality.Uncommon));
            target.Rewards.ItemCount = 1;
        },
        "GIFT_DEF_RARE_GEAR_NAME",
        RewardItemQuality.Rare
    );

    private static RandomGiftReward SuperRareGearReward = new RandomGiftReward(
        0.05f,
        (RewardItemWithQuality target) =>
        {
            target.Rewards.ItemRewardType = WarehouseItemDefinition.GetRandomGearReward((int)(GearQuality.Rare));
            target.Rewards.ItemCount = 1;
        },
        "GIFT_DEF_RARE_GEAR_NAME",
        RewardItemQuality.Rare
    );
    #endregion

    #region EPIC_GIFT
    /// <summary>
    /// With a weight of 1, the Unity roll in 0..1 never exceeds it, so every Epic package gets rare
    /// gear.
    /// </summary>
    private static RandomGiftReward EpicRareGearReward = new RandomGiftReward(
        1,
        target =>
        {
            target.Rewards.ItemRewardType = WarehouseItemDefinition.GetRandomGearReward((int)(GearQuality.Rare));
            target.Rewards.ItemCount = 1;
        },
        "GIFT_DEF_RARE_GEAR_NAME",
        RewardItemQuality.Rare
    );
    #endregion

    /// <summary>
    /// The order matters for the running-total roll. Gear and craftable options are appended after
    /// these by GetBasicGiftBoxRewards.
    /// </summary>
    private static List<RandomGiftReward> basicGiftBoxRewards = new List<RandomGiftReward>
    {
        BasicDiamondReward,
        BasicBlueprintReward,
        BasicCureReward,
        BasicMoneyReward,
    };

    /// <summary>
    /// The craftable option is appended after these four when recipes are known, which brings the
    /// total to 1.00.
    /// </summary>
    private static List<RandomGiftReward> superGiftBoxRewards = new List<RandomGiftReward>
    {
        SuperDiamondReward,
        SuperBlueprintReward,
        SuperRareGearReward,
        SuperUncommonGearReward,
    };

    /// <summary>
    /// Returned directly by GetEpicGiftBoxRewards rather than copied.
    /// </summary>
    private static List<RandomGiftReward> epicGiftBoxRewards = new List<RandomGiftReward>
    {
        EpicRareGearReward,
    };

    /// <summary>
    /// Gets a medical item type.
    /// item rarity level may not be higher than player's level.
    /// </summary>
    private static WarehouseItemType GetRandomMedicalCureItemType()
    {
        // Keeps only producible items whose production level is at or below the player's level.
        // The filtered list is passed to Choose.
        List<WarehouseItemType> availableItems = new List<WarehouseItemType>();
        for (int i = 0; i < WarehouseItemDefinition.ProducableItems.Count; i++)
        {
            var temp = WarehouseItemDefinition.ProducableItems[i];
            int itemProductionLevel = WarehouseItemDefinition.GetItemProductionLevel(temp);
            if (itemProductionLevel <= PlayerProfile.CurrentPlayer.Level)
            {
                availableItems.Add(WarehouseItemDefinition.ProducableItems[i]);
            }
        }
        WarehouseItemType itemType = availableItems.Choose();
        return itemType;
    }

    /// <summary>
    /// The player's level is capped at 15 before taking the difference. Items at production level 6
    /// or higher gain one extra unit per 4 levels, and lower items gain one per 3 levels, using
    /// integer division. An item at level 6 for a level 15 player gives 1 + 11/4 = 3. An item at
    /// level 2 for a level 10 player gives 1 + 9/3 = 4.
    /// </summary>
    private static int GetRandomMedicalCureItemCount(WarehouseItemType rewardType)
    {
        int itemProductionLevel = WarehouseItemDefinition.GetItemProductionLevel(rewardType);
        int maxLevel = Mathf.Min(PlayerProfile.CurrentPlayer.Level, 15);
        int levelDifference = maxLevel - itemProductionLevel;
        int itemCount;
        if (itemProductionLevel >= 6)
        {
            itemCount = 1 + ((levelDifference + 2) / 4);
        }
        else
        {
            itemCount = 1 + ((levelDifference + 1) / 3);
        }

        return itemCount;
    }

    private static WarehouseItemType GetRandomCraftableItemReward()
    {
        if (!CanAddCraftableBooster())
        {
            return WarehouseItemType.NONE;
        }

        int playerLevel = PlayerProfile.CurrentPlayer.Level;
        List<WarehouseItemType> validCrafts = new List<WarehouseItemType>();

        // Collects the result item of each discovered recipe. Recipes that share a result add that
        // item more than once, which raises its odds in Choose.
        foreach (KeyValuePair<ResearchCraftType, int> kvp in ResearchCraftManager.Instance.DiscoveredRecipes)
        {
            WarehouseItemType itemType = CraftingDefinition.GetCraftRecipeDefinition(kvp.Key).Result;
            validCrafts.Add(itemType);
        }

        if (validCrafts.Count == 0)
        {
            return WarehouseItemType.NONE;
        }

        return validCrafts.Choose();
    }

    /// <summary>
    /// True only when the discovered-recipe collection exists and is not empty. It also decides
    /// whether the craftable options are offered at all.
    /// </summary>
    private static bool CanAddCraftableBooster()
    {
        return ResearchCraftManager.Instance.DiscoveredRecipes != null
                    && ResearchCraftManager.Instance.DiscoveredRecipes.Count > 0;
    }

    public static void GenerateGiftBoxReward(RewardItemWithQuality package,
        GiftBoxType packageType, bool allowGear = true)
    {
        // Types other than Basic, Super and Epic fall through to the default case and leave the
        // package as it was given.
        switch (packageType)
        {
            case GiftBoxType.Basic:
                List<RandomGiftReward> basicRewards = GetBasicGiftBoxRewards(allowGear);

                GenerateRewardsFromList(basicRewards, package);
                break;
            case GiftBoxType.Super:
                List<RandomGiftReward> superRewards = GetSuperGiftBoxRewards();
                GenerateRewardsFromList(superRewards, package);
                break;
            case GiftBoxType.Epic:
                List<RandomGiftReward> epicRewards = GetEpicGiftBoxRewards();
                GenerateRewardsFromList(epicRewards, package);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Builds a fresh list on each call, so appending the optional entries does not grow the static
    /// base list.
    /// </summary>
    public static List<RandomGiftReward> GetBasicGiftBoxRewards(bool allowGear = true)
    {
        List<RandomGiftReward> rewards = new List<RandomGiftReward>();
        rewards.AddRange(basicGiftBoxRewards);

        if (allowGear)
        {
            rewards.Add(BasicCommonGearReward);
            rewards.Add(BasicUncommonGearReward);
        }

        if (CanAddCraftableBooster())
        {
            rewards.Add(BasicCraftableCureReward);
        }

        return rewards;
    }

    /// <summary>
    /// Copies the static list for the same reason as the Basic version, then appends the craftable
    /// option when recipes are known.
    /// </summary>
    public static List<RandomGiftReward> GetSuperGiftBoxRewards()
    {
        List<RandomGiftReward> rewards = new List<RandomGiftReward>();
        rewards.AddRange(superGiftBoxRewards);

        if (CanAddCraftableBooster())
        {
            rewards.Add(SuperCraftableCureReward);
        }

        return rewards;
    }

    public static List<RandomGiftReward> GetEpicGiftBoxRewards()
    {
        return epicGiftBoxRewards;
    }

    private static void GenerateRewardsFromList(List<RandomGiftReward> rewards, RewardItemWithQuality package)
    {
        // Walks the options in order, adding each weight to a running total, and takes the first
        // option whose total reaches the roll. With the full Basic list the totals are 0.10, 0.25,
        // 0.48, 0.92, 0.97, 0.98 and 1.00, so a roll of 0.93 lands on common gear.
        float temp = UnityEngine.Random.value;
        float tempMaxValue = 0f;
        RandomGiftReward currReward = null;
        int maxI = rewards.Count;
        for (int i = 0; i < maxI; i++)
        {
            currReward = rewards[i];
            tempMaxValue += currReward.GiftChance;
            if (temp <= tempMaxValue)
            {
                currReward.GiftAction(package);
                package.Quality = currReward.GiftQuality;
                return;
            }
        }
        // A roll past the chances' sum (a box whose optional rewards are left out) gets the box's
        // most common reward.
        currReward = rewards.OrderByDescending(reward => reward.GiftChance).First();
        currReward.GiftAction(package);
        package.Quality = currReward.GiftQuality;
    }
}

// consists of positive rewards only
public class RewardItem
{
    /// <summary>
    /// Every amount defaults to zero and both types to NONE, so callers pass only what they grant.
    /// </summary>
    public RewardItem(int exp = 0, int money = 0, int premiumMoney = 0,
        int reputation = 0, GiftBoxType giftboxType = GiftBoxType.NONE, int giftboxCount = 0,
        WarehouseItemType itemType = WarehouseItemType.NONE, int itemCount = 0)
    {
        ExpReward = exp;
        MoneyReward = money;
        PremiumMoneyReward = premiumMoney;
        ReputationReward = reputation;
        GiftBoxRewardType = giftboxType;
        GiftBoxRewardCount = giftboxCount;
        ItemRewardType = itemType;
        ItemCount = itemCount;
    }

    /// <summary>
    /// Each numeric amount is stored as a SafeInt. Every set wraps the value in a new SafeInt and
    /// every get reads it back with GetValue, so the += in AddRewards goes through both.
    /// </summary>
    private SafeInt expReward;
    public int ExpReward
    {
        get { return expReward.GetValue(); }
        set { expReward = new SafeInt(value); }
    }

    private SafeInt moneyReward;
    public int MoneyReward
    {
        get { return moneyReward.GetValue(); }
        set { moneyReward = new SafeInt(value); }
    }

    private SafeInt premiumMoneyReward;
    public int PremiumMoneyReward
    {
        get { return premiumMoneyReward.GetValue(); }
        set { premiumMoneyReward = new SafeInt(value); }
    }

    private SafeInt reputationReward;
    public int ReputationReward
    {
        get { return reputationReward.GetValue(); }
        set { reputationReward = new SafeInt(value); }
    }

    // gift box rewards
    public GiftBoxType GiftBoxRewardType;
    /// <summary>
    /// Has effect only together with a type other than NONE; GrantRewards and the formatters check
    /// both.
    /// </summary>
    public int GiftBoxRewardCount;

    // item reward
    public WarehouseItemType ItemRewardType;
    public int ItemCount;

    /// <summary>
    /// Grants only positive amounts, so zero and negative values are skipped.
    /// </summary>
    public void GrantRewards()
    {
        if (ExpReward > 0)
        {
            PlayerProfile.CurrentPlayer.ReceiveExp(ExpReward);
        }

        if (MoneyReward > 0)
        {
            PlayerProfile.CurrentPlayer.ReceiveMoney(MoneyReward);
        }

        if (PremiumMoneyReward > 0)
        {
            PlayerProfile.CurrentPlayer.ReceivePremiumMoney(PremiumMoneyReward);
        }

        if (ReputationReward > 0)
        {
            PlayerProfile.CurrentPlayer.ReceiveReputation(ReputationReward);
        }

        if (GiftBoxRewardCount > 0 && GiftBoxRewardType != GiftBoxType.NONE)
        {
            // Adds boxes one at a time, so GiftManager's cap of 100 per type applies to each box.
            for (int i = 0; i < GiftBoxRewardCount; i++)
            {
                GiftManager.Instance.AddGiftBox(GiftBoxRewardType);
            }

        }

        if (ItemCount > 0 && ItemRewardType != WarehouseItemType.NONE)
        {
            Warehouse.PlayerWarehouse.AddItem(ItemRewardType, ItemCount);
        }
    }

    /// <summary>
    /// Adds the four numeric amounts together. The box slot and the item slot each hold one type.
    /// If the other bundle has a different type, the count here is replaced rather than added: 2
    /// Basic boxes merged with 1 Super box gives 1 Super box.
    /// </summary>
    public void AddRewards(RewardItem other)
    {
        if (other == null) return;

        ExpReward += other.ExpReward;
        MoneyReward += other.MoneyReward;
        PremiumMoneyReward += other.PremiumMoneyReward;
        ReputationReward += other.ReputationReward;
        if (other.GiftBoxRewardType != GiftBoxType.NONE)
        {
            GiftBoxRewardCount = (GiftBoxRewardType == other.GiftBoxRewardType ? GiftBoxRewardCount : 0) + other.GiftBoxRewardCount;
            GiftBoxRewardType = other.GiftBoxRewardType;
        }
        if (other.ItemRewardType != WarehouseItemType.NONE)
        {
            ItemCount = (ItemRewardType == other.ItemRewardType ? ItemCount : 0) + other.ItemCount;
            ItemRewardType = other.ItemRewardType;
        }
    }

    /// <summary>
    /// Keys are fixed labels, or a prefix plus the enum name for boxes and items. Only positive
    /// amounts and non-NONE types are included.
    /// </summary>
    public Dictionary<string, string> ToStringDict()
    {
        Dictionary<string, string> result = new Dictionary<string, string>();

        if (MoneyReward > 0)
        {
            result["Coins"] = MoneyReward.ToString();
        }
        if (ExpReward > 0)
        {
            result["Exp"] = ExpReward.ToString();
        }
        if (PremiumMoneyReward > 0)
        {
            result["Gems"] = PremiumMoneyReward.ToString();
        }
        if (ReputationReward > 0)
        {
            result["Reputation"] = ReputationReward.ToString();
        }
        if (GiftBoxRewardCount > 0 && GiftBoxRewardType != GiftBoxType.NONE)
        {
            string giftKey = "GiftBox_" + GiftBoxRewardType.ToString();
            result[giftKey] = GiftBoxRewardCount.ToString();
        }
        if (ItemCount > 0 && ItemRewardType != WarehouseItemType.NONE)
        {
            string itemKey = "WHItem_" + ItemRewardType.ToString();
            result[itemKey] = ItemCount.ToString();
        }

        return result;
    }
    /// <summary>
    /// A null or empty separator becomes two spaces. Only experience, coins, gems and reputation
    /// are shown; boxes and items are left out.
    /// </summary>
    public string GetRichRewardsString(string separator)
    {
        if (separator == null || separator.Length == 0)
        {
            separator = "  ";
        }

        string expString = string.Empty;
        if (ExpReward > 0)
        {
            expString = ExpReward + UIUtil.GetInlineIcon(UIUtil.IconType.Star);
        }

        string moneyString = string.Empty;
        if (MoneyReward > 0)
        {
            moneyString = MoneyReward + UIUtil.GetInlineIcon(UIUtil.IconType.Coin);
        }

        string gemsString = string.Empty;
        if (PremiumMoneyReward > 0)
        {
            gemsString = PremiumMoneyReward + UIUtil.GetInlineIcon(UIUtil.IconType.Diamond);
        }

        string reputationString = string.Empty;
        if (ReputationReward > 0)
        {
            reputationString = ReputationReward + UIUtil.GetInlineIcon(UIUtil.IconType.Heart);
        }

        // FindAll drops the empty parts before joining, so missing amounts leave no doubled
        // separators. With 50 experience and 100 coins the result is the star-iconed 50, the
        // separator, then the coin-iconed 100.
        string ret = string.Join(separator, Array.FindAll(new string[] { expString, moneyString, gemsString, reputationString }, s => s.Length > 0));
        return ret;
    }


    /// <summary>
    /// Creates particles for given rewards.
    /// If targetTransform is given, then particles will fly to that transform.
    /// </summary>
    public void CreateRewardParticles(Transform targetTransform = null)
    {
        Vector3 position;
        if (targetTransform != null)
        {
            // Turns the target's position into screen coordinates with the UI camera, so particles
            // start at that point. Without a target they start at the screen center.
            position = CameraManager.Instance.UICamera.WorldToScreenPoint(targetTransform.position);
        }
        else
        {
            position = CameraManager.Instance.GetScreenCenter();
        }

        // Particles are made only for the four numeric amounts; boxes and items get none.
        if (MoneyReward > 0)
        {
            VFXManager.Instance.CreateClaimParticles(position, ClaimVFXType.Coin, MoneyReward, false);
        }
        if (ExpReward > 0)
        {
            VFXManager.Instance.CreateClaimParticles(position, ClaimVFXType.Star, ExpReward, false);
        }
        if (PremiumMoneyReward > 0)
        {
            VFXManager.Instance.CreateClaimParticles(position, ClaimVFXType.Diamond, PremiumMoneyReward, false);
        }
        if (ReputationReward > 0)
        {
            VFXManager.Instance.CreateClaimParticles(position, ClaimVFXType.Heart, ReputationReward, false);
        }
    }

    /// <summary>
    /// Builds a compact text form for logging. For example, 100 coins, 5 experience and 2 Basic
    /// boxes give "100$ 5XP 2boxBasic ", which keeps a trailing space.
    /// </summary>
    public override string ToString()
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        if (MoneyReward > 0)
        {
            stringBuilder.Append(MoneyReward);
            stringBuilder.Append("$ ");
        }

        if (ExpReward > 0)
        {
            stringBuilder.Append(ExpReward);
            stringBuilder.Append("XP ");
        }

        if (PremiumMoneyReward > 0)
        {
            stringBuilder.Append(PremiumMoneyReward);
            stringBuilder.Append("\\/ ");
        }

        if (ReputationReward > 0)
        {
            stringBuilder.Append(ReputationReward);
            stringBuilder.Append("REP ");
        }

        if (GiftBoxRewardCount > 0 && GiftBoxRewardType != GiftBoxType.NONE)
        {
            stringBuilder.Append(GiftBoxRewardCount);
            stringBuilder.Append("box");
            stringBuilder.Append(GiftBoxRewardType.ToString());
            stringBuilder.Append(" ");
        }

        if (ItemCount > 0 && ItemRewardType != WarehouseItemType.NONE)
        {
            stringBuilder.Append(ItemCount.ToString());
            stringBuilder.Append(ItemRewardType.ToString());
            stringBuilder.Append(" ");
        }

        return stringBuilder.ToString();
    }
}
