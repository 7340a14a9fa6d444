/*
 * JSON container for a city with a name and its list of players under the key "players".
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Network container for City.
/// </summary>
public class CityContainer
{
    [JsonProperty("name")]
    public string Name;

    /// <summary>
    /// Each entry deserializes as a CityPlayerContainer.
    /// </summary>
    [JsonProperty("players")]
    public List<CityPlayerContainer> CityPlayers;

    public CityContainer()
    {

    }

    public static CityContainer FromJson(string json)
    {
        CityContainer container = new CityContainer();
        return container;
    }
}
