/*
 * Holds league login data from JSON: the current league id, all leagues, the minimum level for
 * leagues, the league end timestamp and whether leagues are locked.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

public class LeagueLoginData : DataContainer
{

    [JsonProperty("current_league")]
    public int CurrentLeagueId;

    [JsonProperty("all_leagues")]
    public List<LeagueContainer> AllLeagues;

    [JsonProperty("min_leagues_level")]
    public int MinLeaguesLevel;

    [JsonProperty("league_end_time")]
    public long LeagueEndTimestamp;

    [JsonProperty("leagues_locked")]
    public bool AreLeaguesLocked;

    public LeagueLoginData() { }
}
