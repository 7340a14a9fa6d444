/*
 * Maps a leaderboard reply: the listed players and the requesting player's rank.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

public class GetLeaderboardResponseData
{
    [JsonProperty("leaderboard")]
    public List<LeaderboardPlayerContainer> LeaderboardPlayers;
    [JsonProperty("player_rank")]
    public int PlayerRank;

    public GetLeaderboardResponseData() { }
}
