using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class PremiumShopManager
{
    #region Static methods

    public static int GetCoinValue(int playerLevel, int diamondAmount)
    {
        return (10 + playerLevel) * 15 * diamondAmount;
    }

    public static int GetDiamondValue(int playerLevel, long coins)
    {
        return Mathf.RoundToInt(coins / ((10 + playerLevel) * 11.5f));
    }

    #endregion

    #region Player purchased

    public static void PlayerPurchasedPremiumPackage(IapProduct product)
    {
        string iapID = product.id;
        string purchaseName = product.name;

        PremiumPackage package = null;
        //1.check if iap is premium subscription
        PremiumShopSubscriptionPackage subPackage = PremiumPackageDefinitions.GetSubscriptionPackageByID(iapID);
        if (subPackage != null)
        {
            HandleSubscriptionPackagePurchase(subPackage);
            package = subPackage;
        }
        else
        {
            //2.check if iap is diamond package
            PremiumShopDiamondPackage diamondPackage = PremiumPackageDefinitions.GetDiamondPackageByID(iapID);
            if (diamondPackage == null)
            {
                //3.if not, log error & exit
                CrashManager.LogException("InvalidPurchase", "Could not find package with ID " + iapID + ",named " +
                                                             purchaseName);
                return;
            }
            package = diamondPackage;
            HandleDiamondPackagePurchase(diamondPackage);
        }

        // save game to be sure
        if (GameLoopController.Instance != null)
        {
            // Perform instant save, we must be sure that diamonds are given properly and recorded to local file
            // so that the player don' lose his purchases if he can't give a complete response in localization
            GameLoopController.Instance.AutoSaveGame(true, true);
        }

        RefreshShopUI();
        LogPurchaseEvent(package, product.priceValue,product.currencyCode);
    }

    static void HandleSubscriptionPackagePurchase(PremiumShopSubscriptionPackage package)
    {
        PremiumSubDefinition def = PremiumSubDefinition.GetPremiumSubDefinition(package.PremiumSubType);
        if (def != null)
        {
            PremiumSubscription sub = def.CreateSubscription();
            PremiumSubManager.CurrentSubData = sub;
            PremiumSubManager.CheckSubBonuses();
        }
        else
        {
            Debug.LogError("could not create subscription : no def found for "+package.PremiumSubType);
        }
    }

    static void HandleDiamondPackagePurchase(PremiumShopDiamondPackage package)
    {
        if (package == null) return;

        // Ask how much the player received with the premium package purchase
        // This is to handle premium sales
        int amount = PremiumSaleManager.Instance.GetPremiumPurchaseAmount(package.PackageType);

        // Set the premium amount to the player profile
        PlayerProfile.CurrentPlayer.ReceivePremiumMoney(amount);

        // Send feedback
        if (UIController.Instance != null)
        {
            UIController.Instance.PlayerReceivedPremiumMoney(amount);
        }

        // This is to display the capitol crash effect
        DisplayPremiumPurchaseInfo(package.PackageType, amount);

        bool wasOnSale = PremiumSaleManager.Instance.IsPackageAffectedByCurrentSale(package.PackageType);

        // notify the premium sale manager of the purchase
        PremiumSaleManager.Instance.PremiumPackagePurchased(package.PackageType);

    }

    #endregion

    #region Misc

    static void LogPurchaseEvent(PremiumPackage package, float priceValue, string currencyCode)
    {
        if(currencyCode == null) currencyCode = "USD";

        FabricAnswersManager.LogPurchaseEvent(priceValue, package.IapName, currencyCode, true);
        FacebookManager.LogFBPurchaseEvent(package.Price, priceValue, package.IapName, currencyCode, true);

        AnalyticsManager.SendUnityAnalytics("IAPurchase");

        string purchaseType = string.Empty;
        if (package is PremiumShopDiamondPackage)
        {
            purchaseType = "premium_diamond_package";
        }
        else if (package is PremiumShopSubscriptionPackage)
        {
            purchaseType = "premium_subscription";
        }

        var firebaseParams = new System.Collections.Generic.Dictionary<string, string>
        {
            {"af_content_id", package.IapID},
            {"af_content_type", purchaseType},
            {"af_revenue", priceValue.ToString()},
            {"af_price", priceValue.ToString()},
            {"af_currency",currencyCode},
        };

        AnalyticsManager.SendAppsFlyerAnalytics("af_purchase", firebaseParams);
    }

    static void DisplayPremiumPurchaseInfo(DiamondPackageType packageType, int amount)
    {
        if (!HossimSettings.IsTesting)
        {

            // If the purchased diamond package is on sale, our feedback is different than the normal crystal purchase.
            // Display the premium sale purchase dialog, and show the extra "free" diamonds we just gave.
            if (PremiumSaleManager.Instance.IsPackageAffectedByCurrentSale(packageType) == true)
            {
                PremiumSalePurchaseDialog purchaseDialog = UIController.Instance.ShopUIController.SalePurchaseDialog;
                purchaseDialog.Refresh(packageType);

            }
            else if (UIController.Instance != null)
            {
                string purchaseMsgTextKey = LocalizationManager.GetText("INFOMESSAGES_DIAMOND_PURCHASE_COMPLETED_TEXT");
                string purchaseMsg = string.Format(purchaseMsgTextKey, amount);
                UIController.Instance.ShowInfoMessage(purchaseMsg);
            }
        }
    }

    private static void RefreshShopUI()
    {
        if (!HossimSettings.IsTesting && UIController.Instance!=null && UIController.Instance.ShopUIController != null)
        {
            UIController.Instance.ShopUIController.RefreshPremiumShop(0f);
        }
    }

    public static Sprite GetCoinPackageSprite(CoinPackageType packageType)
    {
        return ResourcesManager.Instance.GetCoinPackageIcon(packageType);
    }

    public static Sprite GetDiamondPackageSprite(DiamondPackageType packageType)
    {
        return ResourcesManager.Instance.GetDiamondPackageIcon(packageType);
    }

    public static bool ArePremiumSubsEnabled()
    {
        return Application.isEditor || HossimSettings.IsDebug;
    }
    
    #endregion
}
