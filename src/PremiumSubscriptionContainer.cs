/*
 * Converts a PremiumSubscription to and from a JSON-ready form. The constructor turns its three
 * dates into Unix timestamps through TimeManager, and CreateSubscription turns them back, copying
 * the type and the remaining bonuses as they are. Json.NET uses the parameterless constructor
 * marked JsonConstructor when reading, and fills the fields by their JsonProperty names.
 */
using Newtonsoft.Json;

/// <summary>
/// This class contains the data to download/upload for the player's premium subscription.
/// </summary>
public class PremiumSubscriptionContainer
{
    [JsonProperty("sub_type")]
    public PremiumSubType SubscriptionType;

    [JsonProperty("start_date")]
    public long SubStartDate;

    [JsonProperty("end_date")]
    public long SubEndDate;

    [JsonProperty("last_bonus_date")]
    public long LastBonusDate;

    [JsonProperty("bonuses_remaining")]
    public int BonusesRemaining;

    [JsonConstructor]
    public PremiumSubscriptionContainer()
    { }

    public PremiumSubscriptionContainer(PremiumSubscription subscription)
    {
        // A null subscription leaves every field at its default: the type's zero value, timestamps
        // of 0 and no bonuses remaining.
        if (subscription == null)
            return;

        SubscriptionType = subscription.SubscriptionType;
        SubStartDate = TimeManager.DateTimeToUnixTimeStamp(subscription.SubStartDate);
        SubEndDate = TimeManager.DateTimeToUnixTimeStamp(subscription.SubEndDate);
        LastBonusDate = TimeManager.DateTimeToUnixTimeStamp(subscription.LastBonusDate);
        BonusesRemaining = subscription.BonusesRemaining;
    }

    /// <summary>
    /// Creates the subscription from the container's data.
    /// </summary>
    public PremiumSubscription CreateSubscription()
    {
        // Each call builds a new subscription, and the container keeps no link to it.
        PremiumSubscription subscription = new PremiumSubscription();
        subscription.SubscriptionType = SubscriptionType;
        subscription.SubStartDate = TimeManager.UnixTimeStampToDateTime(SubStartDate);
        subscription.SubEndDate = TimeManager.UnixTimeStampToDateTime(SubEndDate);
        subscription.LastBonusDate = TimeManager.UnixTimeStampToDateTime(LastBonusDate);
        subscription.BonusesRemaining = BonusesRemaining;
        return subscription;
    }
}
