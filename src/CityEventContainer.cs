/*
 * Holds one city event as read from JSON and turns it into a CityEvent. The event details arrive
 * as a JSON string in the "details" field. EventDetails parses that string on first read and
 * caches the result. When the string is null, it caches a placeholder whose art type is Epidemic
 * instead. EventArtType and CreateEvent both read through EventDetails, so the first call to
 * either one triggers the parse.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;

public class CityEventContainer : DataContainer
{
    [JsonProperty("start_date")]
    public DateTime StartDate;
    [JsonProperty("end_date")]
    public DateTime EndDate;
    [JsonProperty("name")]
    public string Name;
    [JsonProperty("desc")]
    public string Description;
    [JsonProperty("id")]
    public int Id;

    // Can manually set details to null if city event is upcoming
    [JsonProperty("details")]
    string eventDetailsString;
    /// <summary>
    /// Cache for the parsed details. It stays null until EventDetails is first read.
    /// </summary>
    [JsonIgnore]
    CityEventDetailsContainer eventDetails;

    public CityEventContainer() { }

    public CityEventDetailsContainer EventDetails
    {
        get
        {
            // Parsing happens only once. Later reads return the cached object, so changing
            // eventDetailsString afterwards has no effect.
            if (eventDetails == null)
            {
                if (eventDetailsString != null)
                {
                    eventDetails = JsonConvert.DeserializeObject<CityEventDetailsContainer>(eventDetailsString);
                }
                else // Set it to whatever, it's not being used (its either an upcoming event or shouldn't appear)
                {
                    eventDetails = new CityEventDetailsContainer();
                    eventDetails.EventArtType = CityEventArtType.Epidemic;
                }
            }
            return eventDetails;
        }
    }

    [JsonIgnore]
    public CityEventArtType EventArtType
    {
        get { return EventDetails == null ? CityEventArtType.None : EventDetails.EventArtType; }
    }

    public CityEvent CreateEvent()
    {
        CityEvent cityEvent = new CityEvent();
        cityEvent.EventTimer = new TimeObject(StartDate, EndDate);
        cityEvent.Title = Name;
        cityEvent.Description = Description;
        cityEvent.Id = Id;

        // Could be null if upcoming result
        if (EventDetails != null)
        {
            // A null Goals array adds no goals. Otherwise each goal container builds one goal, in
            // array order.
            for (int i = 0; EventDetails.Goals != null && i < EventDetails.Goals.Length; i++)
            {
                cityEvent.Goals.Add(EventDetails.Goals[i].CreateGoal());
            }

            cityEvent.EventArtType = EventDetails.EventArtType;
        }

        return cityEvent;
    }
}
