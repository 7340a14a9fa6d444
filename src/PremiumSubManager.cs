using System;

public class PremiumSubManager {

    public static PremiumSubscription CurrentSubData = null;

    private static bool isInitialized = false;

    public static bool IsInitialized {
        get {
            return isInitialized;
        }
    }

    public static void HospitalLoadingFinished () {
        CheckSubBonuses ();
        CheckSubExpiration ();
        isInitialized = true;
    }

    public static void CheckSubBonuses () {
        if (CurrentSubData == null) {
            return;
        }

        DateTime now = TimeManager.Now;
        
        var bonusesToApply = CurrentSubData.GetBonusesToApply (now);
        if (bonusesToApply > 0) {
            CurrentSubData.ApplyBonuses (bonusesToApply);

            //Save the last bonus date
            CurrentSubData.LastBonusDate = now;
        }
    }

    /// <summary> Check if the subscription has expired and remove the object if so. </summary>
    private static void CheckSubExpiration () {
        if (CurrentSubData == null) {
            return;
        }

        DateTime now = TimeManager.Now;

        //If subscription has expired, remove the data
        if (CurrentSubData.HasExpired (now)) {
            CurrentSubData = null;
        }
    }

    public static bool IsPremiumSubActive () {
        DateTime now = TimeManager.Now;
        
        return CurrentSubData != null && !CurrentSubData.HasExpired (now);
    }
    
    public static void Clear () {
        CurrentSubData = null;
        isInitialized = false;
    }

    /// <summary>
    /// Check purchase or sub data from billing and set the sub locally if the data does not match.
    /// </summary>
    /// <param name="isSubscribed"></param>
    /// <param name="purchaseDate"></param>
    /// <param name="expirationDate"></param>
    /// <param name="packageID"></param>
    public static void CheckStoreSubData (bool isSubscribed, DateTime purchaseDate, DateTime expirationDate, string packageID) {
        if (!isSubscribed) {
            return;
        }

        //The store reports sub as active, but we haven't processed that yet. Set our local sub as active.
        if (CurrentSubData == null) {

            //Find the package this belongs to
            PremiumShopSubscriptionPackage package = PremiumPackageDefinitions.GetSubscriptionPackageByID (packageID);

            if (package != null) {
                //Add bonuses
                PremiumSubDefinition subDefinition = PremiumSubDefinition.GetPremiumSubDefinition (package.PremiumSubType);

                if (subDefinition != null) {
                    PremiumSubscription subscription = subDefinition.CreateSubscription ();

                    subscription.SubStartDate = purchaseDate;
                    subscription.SubEndDate = expirationDate;
                    
                    CurrentSubData = subscription;
                    //Apply bonuses manually through a method call
                    CheckSubBonuses ();
                }
            }
        }
    }
}
