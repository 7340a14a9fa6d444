/*
 * Holds the current_utc and time_spent_away values read from a session-refresh reply's JSON.
 */
using Newtonsoft.Json;

public class RefreshSessionResponseData
{
    [JsonProperty("current_utc")]
    public long CurrentUtc;
  
    [JsonProperty("time_spent_away")]
    public long TimeSpentAway;
}
