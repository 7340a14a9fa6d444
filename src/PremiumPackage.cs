/*
 * Describes the premium shop's coin, diamond and subscription packages and keeps one static
 * catalog of them. Diamond and subscription packages share a base holding the store id, name and
 * display price. PremiumPackageDefinitions builds each package once and files them in dictionaries
 * keyed by package type. Its static constructor then writes each key back into the package's
 * PackageType. Lookups by type log an error and return null when absent, lookups by store id scan
 * the dictionary values, and UpdateDiamondPackageShownPrice overwrites the display price of
 * whichever subscription or diamond package owns an id.
 */
using UnityEngine;

public enum CoinPackageType
{
    CoinSmall,
    CoinMedium
}

public enum DiamondPackageType
{
    DiamondSmall,
    DiamondMedium,
    DiamondLarge,
    DiamondVeryLarge,
    DiamondXL,
    DiamondXXXL
}

public enum SubscriptionPackageType
{
    WeeklyDiamonds
}

/// <summary>
/// Price is a display string, not a number. The catalog seeds values such as "1.99", and
/// UpdateDiamondPackageShownPrice replaces them.
/// </summary>
public abstract class PremiumPackage
{
    public PremiumPackage(string iapID, string iapName, string price)
    {
        IapID = iapID;
        IapName = iapName;
        Price = price;
    }
    
    /// <summary>
    /// The id of the IAP in the app store, if non-existant then it is an IngamePackage
    /// </summary>
    public string IapID;

    public string IapName;

    public string Price;
}

/// <summary>
/// Does not derive from PremiumPackage and has no store id. Its Price is an int, and the shown name
/// is looked up from nameKey on each read.
/// </summary>
public class PremiumShopCoinPackage
{
    public int Price;
    /// <summary>
    /// Assigned by PremiumPackageDefinitions' static constructor from the dictionary key, not by
    /// this class's constructor.
    /// </summary>
    public CoinPackageType PackageType;

    public PremiumShopCoinPackage(string nameKey, int price)
    {
        this.nameKey = nameKey;
        Price = price;
    }

    public string Name
    {
        get { return LocalizationManager.GetText(nameKey); }
    }

    private string nameKey;
}

public class PremiumShopDiamondPackage : PremiumPackage
{
    public int DiamondValue;
    /// <summary>
    /// Left at its default by the constructor; the catalog's static constructor assigns it.
    /// </summary>
    public DiamondPackageType PackageType;

    public PremiumShopDiamondPackage(
        string iapID, 
        string iapName,
        string price,
        int diamondValue, string nameKey)
        : base (iapID, iapName,price)
    {
        IapID = iapID;
        IapName = iapName;
        Price = price;
        DiamondValue = diamondValue;
        NameKey = nameKey;

    }

    /// <summary>
    /// Looked up through LocalizationManager on every read; nothing is cached.
    /// </summary>
    public string Name => LocalizationManager.GetText(NameKey);
    public string NameKey { get; private set; }
}


/// <summary>
/// Holds only the subscription type. Name, daily diamonds and duration are read from the matching
/// PremiumSubDefinition on each access, so a type with no definition makes those getters throw a
/// NullReferenceException.
/// </summary>
public class PremiumShopSubscriptionPackage : PremiumPackage
{
    public PremiumSubType PremiumSubType;
    /// <summary>
    /// Assigned by the catalog's static constructor from the dictionary key.
    /// </summary>
    public SubscriptionPackageType PackageType;

    public PremiumShopSubscriptionPackage(string iapID, string iapName, string price, PremiumSubType subscriptionType):base(iapID, iapName, price)
    {
        this.PremiumSubType = subscriptionType;
    }

    public string Name
    {
        get
        {
            string packageName = PremiumSubDefinition.GetPremiumSubDefinition(this.PremiumSubType).Name;
            return packageName;
        }
    }

    /// <summary>
    /// This is the per-day amount, not the total. For WeeklyDiamonds it is 80, while the whole
    /// subscription pays 7 × 80 = 560.
    /// </summary>
    public int DiamondValue
    {
        get
        {
            int daily = PremiumSubDefinition.GetPremiumSubDefinition(this.PremiumSubType).DailyDiamonds;
            return daily;
        }
    }

    public int Duration
    {
        get
        {
            int days = PremiumSubDefinition.GetPremiumSubDefinition(this.PremiumSubType).DurationDays;
            return days;
        }
    }
}

public class PremiumPackageDefinitions
{
    #region Iap Ids

    /// <summary>
    /// Purchases are mapped back to packages by comparing the product id against these strings, so
    /// they must stay identical to the ids reported for purchases.
    /// </summary>
    public static string GetSmallDiamondPackageIapId()
    {
        return "dreamhospital.products.diamond_pack_01";
    }

    public static string GetMediumDiamondPackageIapId()
    {
        return "dreamhospital.products.diamond_pack_02";
    }

    public static string GetLargeDiamondPackageIapId()
    {
        return "dreamhospital.products.diamond_pack_03";
    }

    public static string GetVeryLargeDiamondPackageIapId()
    {
        return "dreamhospital.products.diamond_pack_04";
    }

    public static string GetXLDiamondPackageIapId()
    {
        return "dreamhospital.products.diamond_pack_05";
    }

    public static string GetXXXLDiamondPackageIapId()
    {
        return "dreamhospital.products.diamond_pack_06";
    }

    public static string GetWeeklyDiamondSubPackageIapID()
    {
        return "com.pu.dream.hospital.diamond_sub_01";
    }

    #endregion

    #region Package Data

    /// <summary>
    /// Static field initializers run in text order, so these fields must stay above the
    /// dictionaries that reference them. Otherwise the dictionaries would hold nulls.
    /// </summary>
    static PremiumShopCoinPackage SmallMoneyPackage = new PremiumShopCoinPackage("PREMIUM_SHOP_MONEY_PACKAGE_SMALL_NAME", 10);
    static PremiumShopCoinPackage MediumMoneyPackage = new PremiumShopCoinPackage("PREMIUM_SHOP_MONEY_PACKAGE_MEDIUM_NAME", 20);
    static PremiumShopCoinPackage LargeMoneyPackage = new PremiumShopCoinPackage("PREMIUM_SHOP_MONEY_PACKAGE_LARGE_NAME", 40);

    static PremiumShopDiamondPackage SmallDiamondPackage = new PremiumShopDiamondPackage(
        GetSmallDiamondPackageIapId(), "Small Pack of Diamonds", "1.99", 100, "PREMIUM_SHOP_DIAMOND_PACKAGE_SMALL_NAME");
    static PremiumShopDiamondPackage MediumDiamondPackage = new PremiumShopDiamondPackage(
        GetMediumDiamondPackageIapId(), "Medium Pack of Diamonds", "4.99", 300, "PREMIUM_SHOP_DIAMOND_PACKAGE_MEDIUM_NAME");
    static PremiumShopDiamondPackage LargeDiamondPackage = new PremiumShopDiamondPackage(
        GetLargeDiamondPackageIapId(), "Large Pack of Diamonds", "9.99", 750, "PREMIUM_SHOP_DIAMOND_PACKAGE_LARGE_NAME");
    static PremiumShopDiamondPackage VeryLargeDiamondPackage = new PremiumShopDiamondPackage(
       GetVeryLargeDiamondPackageIapId(), "Very Large Pack of Diamonds", "19.99", 1600, "PREMIUM_SHOP_DIAMOND_PACKAGE_VERYLARGE_NAME");
    static PremiumShopDiamondPackage XLDiamondPackage = new PremiumShopDiamondPackage(
       GetXLDiamondPackageIapId(), "XL Pack of Diamonds", "49.99", 4250, "PREMIUM_SHOP_DIAMOND_PACKAGE_XL_NAME");
    static PremiumShopDiamondPackage XXXLDiamondPackage = new PremiumShopDiamondPackage(
       GetXXXLDiamondPackageIapId(), "XXXL Pack of Diamonds", "99.99", 9000, "PREMIUM_SHOP_DIAMOND_PACKAGE_XXXL_NAME");

    static PremiumShopSubscriptionPackage WeeklyDiamondsSubscription = new PremiumShopSubscriptionPackage(
        GetWeeklyDiamondSubPackageIapID(), "Weekly Diamond Subscription", "4.99", PremiumSubType.WeeklyDiamonds);
    

    #endregion

    #region Packages Dictionary

    /// <summary>
    /// One entry per package type; the static constructor also copies each key into its package's
    /// PackageType.
    /// </summary>
    static System.Collections.Generic.Dictionary<CoinPackageType, PremiumShopCoinPackage> CoinPackages
        = new System.Collections.Generic.Dictionary<CoinPackageType, PremiumShopCoinPackage>()
    {
        { CoinPackageType.CoinSmall,SmallMoneyPackage},
        { CoinPackageType.CoinMedium,MediumMoneyPackage},
    };

    static System.Collections.Generic.Dictionary<DiamondPackageType, PremiumShopDiamondPackage> DiamondPackages
    = new System.Collections.Generic.Dictionary<DiamondPackageType, PremiumShopDiamondPackage>()
    {
        { DiamondPackageType.DiamondSmall   ,SmallDiamondPackage},
        { DiamondPackageType.DiamondMedium  ,MediumDiamondPackage},
        { DiamondPackageType.DiamondLarge   ,LargeDiamondPackage},
        { DiamondPackageType.DiamondVeryLarge   ,VeryLargeDiamondPackage},
        { DiamondPackageType.DiamondXL   ,XLDiamondPackage},
        { DiamondPackageType.DiamondXXXL   , XXXLDiamondPackage},
    };

    static System.Collections.Generic.Dictionary<SubscriptionPackageType, PremiumShopSubscriptionPackage> SubscriptionPackages
        = new System.Collections.Generic.Dictionary<SubscriptionPackageType, PremiumShopSubscriptionPackage>()
    {
        { SubscriptionPackageType.WeeklyDiamonds,WeeklyDiamondsSubscription},
    };




    /// <summary>
    /// Runs after all the field initializers above, so every dictionary value already exists. It
    /// stamps each package with the key it is filed under; for example, XLDiamondPackage gets
    /// DiamondPackageType.DiamondXL.
    /// </summary>
    static PremiumPackageDefinitions()
    {
        foreach(CoinPackageType pType in CoinPackages.Keys)
        {
            CoinPackages[pType].PackageType = pType;
        }

        foreach (DiamondPackageType pType in DiamondPackages.Keys)
        {
            DiamondPackages[pType].PackageType = pType;
        }

        foreach (SubscriptionPackageType pType in SubscriptionPackages.Keys)
        {
            SubscriptionPackages[pType].PackageType = pType;
        }
    }


    #endregion

    /// <summary>
    /// A type with no entry logs an error and returns null, so callers must handle null.
    /// </summary>
    public static PremiumShopCoinPackage GetCoinPackage(CoinPackageType packageType)
    {
        if (CoinPackages.ContainsKey(packageType))
        {
            return CoinPackages[packageType];
        }
        UnityEngine.Debug.LogError("No coin package defined for "+packageType);
        return null;
    }

    public static PremiumShopDiamondPackage GetDiamondPackage(DiamondPackageType packageType)
    {
        if (DiamondPackages.ContainsKey(packageType))
        {
            return DiamondPackages[packageType];
        }
        UnityEngine.Debug.LogError("No Diamond package defined for " + packageType);
        return null;
    }

    public static PremiumShopSubscriptionPackage GetPremiumSubPackage(SubscriptionPackageType subType)
    {
        if (SubscriptionPackages.ContainsKey(subType))
        {
            return SubscriptionPackages[subType];
        }
        UnityEngine.Debug.LogError("No premium sub package defined for " + subType);
        return null;
    }

    #region PriceUpdateMethods

    /// <summary>
    /// Checks subscriptions first, then diamond packages, and sets the display price on the first
    /// match. For example, the weekly subscription's id updates WeeklyDiamondsSubscription.Price
    /// and never reaches the diamond lookup. iapName is used only in the error message.
    /// </summary>
    public static void UpdateDiamondPackageShownPrice(string iapID, string iapName, string price)
    {
        PremiumShopSubscriptionPackage subPackage = PremiumPackageDefinitions.GetSubscriptionPackageByID(iapID);

        if (subPackage != null)
        {
            subPackage.Price = price;
            return;
        }

        PremiumShopDiamondPackage diamondPackage = PremiumPackageDefinitions.GetDiamondPackageByID(iapID);

        if (diamondPackage == null)
        {
            //3.if not, log error & exit
            UnityEngine.Debug.LogError("No package defined with name " + iapName);
            return;
        }

        diamondPackage.Price = price;
    }

    #endregion

    #region GetPackagesByIDMethods

    /// <summary>
    /// A linear scan that returns the first package whose IapID compares equal under
    /// case-sensitive, culture-aware string.Compare. No match gives null, and a null id matches
    /// only a package whose IapID is also null.
    /// </summary>
    public static PremiumShopDiamondPackage GetDiamondPackageByID(string iapID)
    {
        PremiumShopDiamondPackage premiumPackage = null;
        foreach (PremiumShopDiamondPackage package in DiamondPackages.Values)
        {
            int compValue = string.Compare(package.IapID, iapID);
            if (compValue == 0)
            {
                premiumPackage = package;
                break;
            }
        }
        return premiumPackage;
    }

    /// <summary>
    /// Same scan as GetDiamondPackageByID, but over the subscription packages.
    /// </summary>
    public static PremiumShopSubscriptionPackage GetSubscriptionPackageByID(string iapID)
    {
        PremiumShopSubscriptionPackage premiumPackage = null;
        foreach (PremiumShopSubscriptionPackage package in SubscriptionPackages.Values)
        {
            int compValue = string.Compare(package.IapID, iapID);
            if (compValue == 0)
            {
                premiumPackage = package;
                break;
            }
        }
        return premiumPackage;
    }

    #endregion
}
