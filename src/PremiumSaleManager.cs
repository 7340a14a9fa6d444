/*
 * Applies the current premium sale to diamond package purchases. CurrentSale is a public field
 * that other code sets. Every getter returns the plain value, or zero, NONE or null, when there is
 * no sale, the sale is inactive or the package is not targeted. PremiumPackagePurchased grants the
 * blueprint, box and paint bonuses but not extra diamonds. GetPremiumPurchaseAmount adds those to
 * the package value instead.
 */
using System;

public class PremiumSaleManager 
{
    private static PremiumSaleManager instance;
    public PremiumSale CurrentSale;

    public static PremiumSaleManager Instance 
    {
        get 
        {
            if (instance == null) 
            {
                instance = new PremiumSaleManager();
            }

            return instance;
        }
    }

    /// <summary>
    /// Sale info is requested only in online play in the player's own hospital.
    /// </summary>
    public void GameLoadingCompleted() 
    {
        if (GameStateManager.LocalPlay || GameStateManager.IsVisitingHospital) 
        {
            return;
        }

        ServerCommunicator.Instance.RequestSaleInfo();
    }

    public void Clear() 
    {
        CurrentSale = null;
    }

    /// <summary>
    /// For example, a 100-diamond package with DiamondsBonus 0.5 under an active sale aimed at it
    /// yields 150; without such a sale it yields 100.
    /// </summary>
    public int GetPremiumPurchaseAmount(DiamondPackageType type) 
    {
        int amount = PremiumPackageDefinitions.GetDiamondPackage(type).DiamondValue;
                    
        if (CurrentSale == null || !CurrentSale.IsActive()) 
        {
            return amount;
        }

        if (CurrentSale.TargetPackages.Contains(type)) 
        {
            int bonus = GetBonusSaleDiamonds(type);
            amount = amount + bonus;
        }

        return amount;
    }

    public void PremiumPackagePurchased(DiamondPackageType type) 
    {
        // Returns when the sale is missing, inactive or not aimed at this package, so CurrentSale
        // is non-null in the steps below.
        if (!IsPackageAffectedByCurrentSale(type)) 
        {
            return;
        }

        // Only one-time sales are marked completed by a purchase.
        if (CurrentSale.IsOneTimeSale) 
        {
            CurrentSale.IsCompleted = true;
        }

        if (CurrentSale.BonusBlueprints > 0) 
        {
            Warehouse.PlayerWarehouse.AddItem(WarehouseItemType.Misc_Blueprint, CurrentSale.BonusBlueprints);
        }

        // Each array entry grants one gift box, so a repeated entry grants several boxes of that
        // type.
        if (CurrentSale.BonusBoxes != null) 
        {
            for (int i = 0; i < CurrentSale.BonusBoxes.Length; i++) 
            {
                GiftManager.Instance.AddGiftBox(CurrentSale.BonusBoxes[i]);
            }
        }

        if (CurrentSale.BonusOuterWalls != null) 
        {
            for (int i = 0; i < CurrentSale.BonusOuterWalls.Length; i++) 
            {
                PaintShop.Instance.BuyOuterWallPaint(CurrentSale.BonusOuterWalls[i], false);
            }
        }

        if (CurrentSale.BonusInnerWalls != null) 
        {
            for (int i = 0; i < CurrentSale.BonusInnerWalls.Length; i++) 
            {
                PaintShop.Instance.BuyInnerWallPaint(CurrentSale.BonusInnerWalls[i], false);
            }
        }

        if (CurrentSale.BonusFloors != null) 
        {
            for (int i = 0; i < CurrentSale.BonusFloors.Length; i++) 
            {
                PaintShop.Instance.BuyFloorPaint(CurrentSale.BonusFloors[i], false);
            }
        }

        LogPersonalSaleEvent(type, CurrentSale.SaleType);
    }

    private void LogPersonalSaleEvent(DiamondPackageType packageType, PremiumSaleType saleType)
    {
        if (HossimSettings.IsTesting || HossimSettings.IsDebug) return;
    }

    /// <summary>
    /// Only the first entry's type is reported; GetBonusSaleBoxCount gives the number of entries.
    /// </summary>
    public GiftBoxType GetBonusSaleBoxType(DiamondPackageType type) 
    {
        if (CurrentSale == null || !CurrentSale.IsActive() 
            || CurrentSale.BonusBoxes.IsEmpty()
            || !CurrentSale.TargetPackages.Contains(type)) 
        {
            return GiftBoxType.NONE;
        }

        return CurrentSale.BonusBoxes[0];
    }

    public int GetBonusSaleBoxCount(DiamondPackageType type) 
    {
        if (CurrentSale == null || !CurrentSale.IsActive() 
            || CurrentSale.BonusBoxes.IsEmpty()
            || !CurrentSale.TargetPackages.Contains(type)) 
        {
            return 0;
        }

        return CurrentSale.BonusBoxes.Length;
    }

    public int GetBonusSaleBlueprintsCount(DiamondPackageType type) 
    {
        if (CurrentSale == null || !CurrentSale.IsActive()
            || !CurrentSale.TargetPackages.Contains(type))
        {
            return 0;
        }

        return CurrentSale.BonusBlueprints;
    }

    public FloorPaintType[] GetBonusFloors(DiamondPackageType type) 
    {
        if (CurrentSale == null || !CurrentSale.IsActive()
            || !CurrentSale.TargetPackages.Contains(type))
        {
            return null;
        }

        return CurrentSale.BonusFloors;
    }

    public InnerWallPaintType[] GetBonusInnerWalls(DiamondPackageType type) 
    {
        if (CurrentSale == null || !CurrentSale.IsActive()
            || !CurrentSale.TargetPackages.Contains(type))
        {
            return null;
        }

        return CurrentSale.BonusInnerWalls;
    }

    public OuterWallPaintType[] GetBonusOuterWalls(DiamondPackageType type) 
    {
        if (CurrentSale == null || !CurrentSale.IsActive()
            || !CurrentSale.TargetPackages.Contains(type))
        {
            return null;
        }

        return CurrentSale.BonusOuterWalls;
    }

    public int GetBonusSaleDiamonds(DiamondPackageType type) 
    {
        if (CurrentSale == null || !CurrentSale.IsActive() || !CurrentSale.TargetPackages.Contains(type)) 
        {
            return 0;
        }

        int diamonds = PremiumPackageDefinitions.GetDiamondPackage(type).DiamondValue;
        // The product is cut toward zero. For example, 75 diamonds with a bonus of 0.1 gives 7.5,
        // which becomes 7.
        return (int)((float)diamonds * CurrentSale.DiamondsBonus);
    }

    public bool IsPackageAffectedByCurrentSale(DiamondPackageType type) 
    {
        if (CurrentSale == null || !CurrentSale.IsActive()) 
        {
            return false;
        }

        // A sale without a target list counts as not affecting any package.
        return CurrentSale.TargetPackages != null && CurrentSale.TargetPackages.Contains(type);
    }

    public bool IsCurrentSaleActive() 
    {
        return CurrentSale != null && CurrentSale.IsActive();
    }
}
