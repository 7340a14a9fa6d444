/*
 * Holds one player's serializable subscription state and the fixed definitions it is created from.
 * A PremiumSubDefinition builds a subscription that starts now. GetBonusesToApply and ApplyBonuses
 * then work together to pay DailyDiamonds per elapsed calendar day until BonusesRemaining runs
 * out.
 */
using System;

[Serializable]
public class PremiumSubscription
{
    public DateTime SubStartDate;
    public DateTime SubEndDate;
    public DateTime LastBonusDate;
    public int BonusesRemaining = 0;
    public PremiumSubType SubscriptionType;

    /// <summary> Whole days since the last bonus, no more than the bonuses left. </summary>
    public int GetBonusesToApply(DateTime now)
    {
        // Uses calendar dates only, so 23:59 yesterday to 00:01 today counts as one day. The
        // result is clamped between zero and BonusesRemaining, so a now earlier than LastBonusDate
        // gives 0.
        int days = (int)(now.Date - LastBonusDate.Date).TotalDays;
        return Math.Max(0, Math.Min(days, BonusesRemaining));
    }

    /// <summary> Pays the daily diamonds for each bonus. </summary>
    public void ApplyBonuses(int count)
    {
        // Cast to long before multiplying. For example, 80 daily diamonds × 3 gives 240, and
        // BonusesRemaining drops by 3.
        long diamonds = (long)PremiumSubDefinition.GetPremiumSubDefinition(SubscriptionType).DailyDiamonds * count;
        BonusesRemaining -= count;
        PlayerProfile.CurrentPlayer.ReceivePremiumMoney(diamonds);
        UIController.Instance.PlayerReceivedPremiumMoney(diamonds);
    }

    public bool HasExpired(DateTime now)
    {
        // Counts as expired from SubEndDate onward, inclusive.
        return now >= SubEndDate;
    }
}

public enum PremiumSubType
{
    WeeklyDiamonds
}

internal class PremiumSubDefinition
{
    public static System.Collections.Generic.Dictionary<PremiumSubType, PremiumSubDefinition> DefinedSubscriptions;

    static PremiumSubDefinition()
    {
        DefinedSubscriptions = new System.Collections.Generic.Dictionary<PremiumSubType, PremiumSubDefinition>()
        {
            {PremiumSubType.WeeklyDiamonds, new PremiumSubDefinition(7, 80, "PREMIUMSALE_MORE_TEXT")}
        };

        // Stamps each definition with the key it is filed under.
        foreach (PremiumSubType subType in DefinedSubscriptions.Keys)
        {
            DefinedSubscriptions[subType].SubscriptionType = subType;
        }
    }

    public PremiumSubDefinition(int durationDays, int dailyDiamonds, string nameKey)
    {
        DurationDays = durationDays;
        DailyDiamonds = dailyDiamonds;
        NameKey = nameKey;
    }

    public PremiumSubscription CreateSubscription()
    {
        PremiumSubscription ret = new PremiumSubscription();
        DateTime now = TimeManager.Now;
        ret.SubStartDate = now;
        ret.SubEndDate = now.AddDays(DurationDays);
        // we set the lastBonusDate to yesterday, since we want to award the player some initial diamonds
        ret.LastBonusDate = now.AddDays(-1);
        // With LastBonusDate one day back, GetBonusesToApply at once returns 1 of the 7 bonuses
        // for WeeklyDiamonds.
        ret.BonusesRemaining = DurationDays;
        ret.SubscriptionType = SubscriptionType;
        return ret;
    }

    public int DailyDiamonds;
    public int DurationDays;
    public PremiumSubType SubscriptionType;
    public string Name => LocalizationManager.GetText(NameKey);
    public string NameKey { get; private set; }

    /// <summary>
    /// Returns null for a type with no definition.
    /// </summary>
    public static PremiumSubDefinition GetPremiumSubDefinition(PremiumSubType subType)
    {
        if (DefinedSubscriptions.ContainsKey(subType))
        {
            return DefinedSubscriptions[subType];
        }
        return null;
    }
    
}
