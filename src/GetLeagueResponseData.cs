/*
 * Holds a JSON league group reply: the group's player entries and the counts of promoted and
 * relegated players.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

public class GetLeagueResponseData
{
    [JsonProperty("group_players")]
    public List<LeaderboardPlayerContainer> GroupPlayers;
    [JsonProperty("promoted_players")]
    public int PromotedPlayers;
    [JsonProperty("relegated_players")]
    public int RelegatedPlayers;

    public GetLeagueResponseData() { }
}
