/*
 * JSON container for one player in a city, holding a name, a level and a string id.
 */
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Network container for a player in a City.
/// </summary>
public class CityPlayerContainer
{
    [JsonProperty("player_name")]
    public string Name;

    [JsonProperty("level")]
    public int Level;

    /// <summary>
    /// The id is kept as a string exactly as it appears in the JSON.
    /// </summary>
    [JsonProperty("id")]
    public string Id;

    public CityPlayerContainer()
    {

    }

    public static CityPlayerContainer FromJson(string json)
    {
        CityPlayerContainer container = new CityPlayerContainer();
        return container;
    }
}
