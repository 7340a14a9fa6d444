using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// This class contains the data of one league as the server sends it.
/// </summary>
public class LeagueContainer : DataContainer
{
    [JsonProperty("id")]
    public int LeagueId;

    [JsonProperty("name")]
    public string Name;

    [JsonProperty("promoted_players")]
    public int PromotedPlayers;

    [JsonProperty("relegated_players")]
    public int RelegatedPlayers;

    /// <summary>
    /// The gift box for each standing in the league group, from the first place down.
    /// </summary>
    [JsonProperty("group_standing_rewards")]
    public List<GiftBoxType> GroupStandingRewards;

    [JsonProperty("league_bonuses")]
    public LeagueBonusesContainer LeagueBonuses;

    [JsonConstructor]
    public LeagueContainer()
    { }
}
