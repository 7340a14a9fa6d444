/*
 * Describes one premium sale: an end time, the diamond packages it covers and the bonuses granted
 * with them. The constructor normalizes its inputs so later code never sees null: missing targets
 * become every package type and missing bonus lists become empty arrays. IsActive combines the
 * timer with the IsCompleted flag, and the paint helpers report whether paints are included and
 * their total price.
 */
using System.Collections.Generic;

public class PremiumSale  {
    /// <summary>
    /// Timer object, duration of this sale
    /// </summary>
    public TimeObject SaleTimer;

    /// <summary>
    /// List of target packages,
    /// Null or empty list = applies to all packages
    /// </summary>
    public List<DiamondPackageType> TargetPackages;

    /// <summary>
    /// Bonus on diamonds as a fraction (1 = 100%)
    /// </summary>
    public float DiamondsBonus;

    /// <summary>
    /// Number of blueprints given
    /// </summary>
    public int BonusBlueprints;

    /// <summary>
    /// Bonus boxes given
    /// </summary>
    public GiftBoxType[] BonusBoxes;

    // Paint bonuses

    /// <summary>
    /// Inner walls given
    /// </summary>
    public InnerWallPaintType[] BonusInnerWalls;

    /// <summary>
    /// Outer walls given
    /// </summary>
    public OuterWallPaintType[] BonusOuterWalls;

    /// <summary>
    /// Floors given
    /// </summary>
    public FloorPaintType[] BonusFloors;

    public string SaleTitle;
    public string SaleDesc;

    public bool IsOneTimeSale;
    public bool IsCompleted;

    public PremiumSaleType SaleType;

    public PremiumSale(long saleTimer,
                        List<DiamondPackageType> targetPackages,
                        float diamondBonus, int bonusBlueprints,
                        GiftBoxType[] bonusBoxes,
                        InnerWallPaintType[] bonusInnerWalls,
                        OuterWallPaintType[] bonusOuterWalls,
                        FloorPaintType[] bonusFloors,
                        bool isOneTime,
                        string saleTitle,
                        string saleDesc,
                        PremiumSaleType saleType = PremiumSaleType.General)
    {
        // saleTimer is the Unix timestamp of the sale's end, not a duration; the timer spans from
        // now to that moment.
        SaleTimer = new TimeObject(TimeManager.Now, TimeManager.UnixTimeStampToDateTime(saleTimer));
        TargetPackages = targetPackages;
        // A null or empty list is expanded to every DiamondPackageType value, so membership checks
        // need no special case.
        if(TargetPackages == null || TargetPackages.IsEmpty())
            TargetPackages = new List<DiamondPackageType>(EnumUtil.GetValues<DiamondPackageType>());

        SaleType = saleType;

        DiamondsBonus = diamondBonus;
        BonusBlueprints = bonusBlueprints;

        // Empty arrays let HasBonusPaints and GetBonusPaintsValue read Length without null checks.
        BonusBoxes = bonusBoxes;
        if (BonusBoxes == null)
            BonusBoxes = new GiftBoxType[0];

        BonusOuterWalls = bonusOuterWalls;
        if (BonusOuterWalls == null)
            BonusOuterWalls = new OuterWallPaintType[0];

        BonusInnerWalls = bonusInnerWalls;
        if (BonusInnerWalls == null)
            BonusInnerWalls = new InnerWallPaintType[0];

        BonusFloors = bonusFloors;
        if (BonusFloors == null)
            BonusFloors = new FloorPaintType[0];

        SaleTitle = saleTitle;
        SaleDesc = saleDesc;

        IsOneTimeSale = isOneTime;
        // Nothing in this class sets this to true.
        IsCompleted = false;
    }

    public bool IsActive()
    {
        // Marking the sale completed deactivates it even while its timer is still running.
        return SaleTimer != null && !SaleTimer.HasFinished && !IsCompleted;
    }

    public bool HasBonusPaints()
    {
        return BonusInnerWalls.Length > 0 ||
                BonusOuterWalls.Length > 0 ||
                BonusFloors.Length > 0;
    }

    /// <summary>
    /// Sums the price of every bonus paint across the three lists; for example two inner walls
    /// priced 50 each plus one floor priced 30 give 130, and no paints give 0.
    /// </summary>
    public int GetBonusPaintsValue()
    {
        int value = 0;
        for(int i = 0; i < BonusInnerWalls.Length; ++i)
        {
            var def = PaintDefinition.GetInnerWallDefinition(BonusInnerWalls[i]);
            value += def.GetPrice();
        }

        for(int i = 0; i < BonusOuterWalls.Length; ++i)
        {
            var def = PaintDefinition.GetOuterWallDefinition(BonusOuterWalls[i]);
            value += def.GetPrice();
        }

        for(int i = 0; i < BonusFloors.Length; ++i)
        {
            var def = PaintDefinition.GetFloorDefinition(BonusFloors[i]);
            value += def.GetPrice();
        }

        return value;
    }
}
