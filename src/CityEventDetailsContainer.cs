/*
 * Holds the parsed contents of a city event's details JSON: the goal containers that become event
 * goals, and the art type.
 */
using Newtonsoft.Json;
using UnityEngine;

public class CityEventDetailsContainer
{
    [JsonProperty("goals")]
    public CityEventGoalContainer[] Goals;
    [JsonProperty("art_type")]
    public CityEventArtType EventArtType;

    public CityEventDetailsContainer() { }
}
