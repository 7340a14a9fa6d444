/*
 * Maps the reply to an event registration: whether the player was already registered, plus a
 * leaderboard.
 */
using Newtonsoft.Json;

public class RegisterEventParticipantResponseData
{
    [JsonProperty("already_registered")]
    public bool IsAlreadyRegistered;
    [JsonProperty("leaderboard")]
    public GetLeaderboardResponseData Leaderboard;

    public RegisterEventParticipantResponseData() { }
}
