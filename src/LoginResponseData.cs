/*
 * Deserialization target for the server's login reply: Newtonsoft.Json maps each snake_case key to
 * the field named in its JsonProperty attribute.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// Appropriate container for responses for login requests - all initialized and set in here
/// </summary>
public class LoginResponseData
{
    [JsonProperty("player")]
    public PlayerContainer PlayerContainer;

    [JsonProperty("hospital")]
    public HospitalContainer HospitalContainer;

    [JsonProperty("lifetime_stats")]
    public HospitalAnalyticsContainer LifetimeStats;

    [JsonProperty("support_gifts")]
    public List<SupportGiftContainer> SupportGifts;

    [JsonProperty("leagues")]
    public LeagueLoginData LeaguesData;

    [JsonProperty("event_data")]
    public GetCurrentEventResponseData CurrentEventData;

    [JsonProperty("time_spent_away")]
    public long TimeSpentAway;

    [JsonProperty("current_utc")]
    public long CurrentUtc;

    [JsonProperty("is_maintenance")]
    public bool IsMaintenance;

    [JsonProperty("should_update_game")]
    public bool ShouldUpdateGame;

    [JsonProperty("should_register")]
    public bool ShouldRegister;

    [JsonProperty("active_session_exists")]
    public bool ActiveSessionExists;

    [JsonProperty("soomla_enabled")]
    public bool SoomlaEnabled;

    /// <summary>
    /// Json.NET builds the object through this empty constructor and then fills fields; a key
    /// missing from the reply leaves its field at the default, null for containers and lists, 0 for
    /// the timestamps and false for the flags.
    /// </summary>
    [JsonConstructor]
    public LoginResponseData()
    {
    }
}
