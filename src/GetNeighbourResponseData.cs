/*
 * The newer neighbour response format. When "hospital" is missing, HospitalContainer stays null
 * and the handler parses Data again in the older bare format.
 */
using Newtonsoft.Json;
/// <summary>
/// Class <c>GetNeighbourResponseData</c> is a response data container used in
/// neighbour retrieval server responses.
/// </summary>
public class GetNeighbourResponseData
{
    [JsonProperty("player_id")]
    public string PlayerId;
    [JsonProperty("hospital")]
    public HospitalContainer HospitalContainer;

    /// GetNeighbourResponseData constructor.
    public GetNeighbourResponseData()
    {

    }
}
