/*
 * Receives the city's neighbour list from "neighbours". HandleGetCityResponse passes it on to the
 * neighbour manager.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// Class <c>GetCityResponseData</c> is a response data container used in 
/// City retrieval server responses.
/// </summary>
public class GetCityResponseData {
    [JsonProperty("neighbours")]
    public List<PlayerContainer> CityNeighbours;

    /// City data retrieval response data constructor.
    public GetCityResponseData() {
        // default constructor
    }
}
