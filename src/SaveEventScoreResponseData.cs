/*
 * Maps the leaderboard field of a save-event-score reply onto leaderboard data.
 */
using Newtonsoft.Json;

public class SaveEventScoreResponseData
{
    [JsonProperty("leaderboard")]
    public GetLeaderboardResponseData Leaderboard;
}
