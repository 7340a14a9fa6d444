/*
 * Maps the event calendar reply, a JSON list of city event containers.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

public class GetEventCalendarResponseData
{
    [JsonProperty("events")]
    public List<CityEventContainer> Events;

    public GetEventCalendarResponseData() { }
}
