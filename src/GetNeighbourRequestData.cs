/*
 * Identifies the neighbour to fetch by player id ("id") and Facebook id ("facebook_id"). Both are
 * sent as given, including null values.
 */
using Newtonsoft.Json;
/// <summary>
/// Class <c>GetNeighbourRequestData</c> is a request data container used in
/// neighbour retrieval server requests.
/// </summary>
public class GetNeighbourRequestData : ServerRequestData
{
    [JsonProperty("facebook_id")]
    public string FacebookId;
    [JsonProperty("id")]
    public string PlayerId;

    /// <summary>
    /// GetNeighbourRequestData constructor for the request.
    /// </summary>
    /// <param name="id">Neighbour's player id.</param>
    /// <param name="facebookId">Neighbour's facebook id.</param>
    public GetNeighbourRequestData(string id, string facebookId)
    {
        PlayerId = id;
        FacebookId = facebookId;
    }
}
