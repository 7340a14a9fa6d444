/*
 * Sends the Facebook ids to rank together, serialised as the "facebook_ids" array. The array is
 * stored by reference exactly as passed.
 */
using Newtonsoft.Json;
/// <summary>
/// Class <c>GetFacebookLeaderboardRequestData</c> is a request data container
/// used in Facebook Leaderboard retrieval server requests.
/// </summary>
public class GetFacebookLeaderboardRequestData : ServerRequestData {
    [JsonProperty("facebook_ids")]
    public string[] FacebookIds;

    /// <summary>
    /// GetFacebookLeaderboardRequestData constructor for the request.
    /// </summary>
    /// <param name="facebookIds">Facebook ids of the player's friends that are active as well.</param>
    public GetFacebookLeaderboardRequestData(string[] facebookIds) {
        FacebookIds = facebookIds;
    }
}
