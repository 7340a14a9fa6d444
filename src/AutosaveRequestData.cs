/*
 * Autosave payload that sends the hospital, its lifetime statistics, the player and the beauty
 * value together under snake_case JSON keys. All four values are taken as-is from the constructor.
 */
using Newtonsoft.Json;

/// <summary>
/// Class <c>AutosaveRequestData</c> is a class that contains the
/// request data for an autosave request.
/// </summary>
public class AutosaveRequestData : ServerRequestData
{
    [JsonProperty("hospital")]
    public HospitalContainer Hospital;
    [JsonProperty("lifetime_stats")]
    public HospitalAnalyticsContainer HospitalLifetimeStats;
    [JsonProperty("player")]
    public PlayerContainer Player;
    [JsonProperty("beauty")]
    public int Beauty;

    /// Autosave data constructor.
    public AutosaveRequestData(HospitalContainer hospital,
                                HospitalAnalyticsContainer lifetimeStats,
                                PlayerContainer player,
                                int beauty)
    {
        this.Hospital = hospital;
        this.HospitalLifetimeStats = lifetimeStats;
        this.Player = player;
        this.Beauty = beauty;
    }
}
