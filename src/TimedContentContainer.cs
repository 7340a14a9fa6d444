using Newtonsoft.Json;
using System;

/// <summary>
/// This class contains the timed content data to download/upload.
/// </summary>
public class TimedContentContainer : DataContainer
{
    /// <summary>
    /// The date in which the timed content is set to start.
    /// </summary>
    [JsonProperty("start_date")]
    public DateTime StartDate;

    /// <summary>
    /// The date in which the timed content is set to end.
    /// </summary>
    [JsonProperty("end_date")]
    public DateTime EndDate;

    /// <summary>
    /// The data container for timed content. This is the container we download from the server.
    /// </summary>
    [JsonIgnore]
    private TimedContentDataContainer contentData;

    /// <summary>
    /// The field to store the string version of content data.
    /// </summary>
    [JsonProperty("content_data")]
    public string contentDataString;

    public TimedContentContainer()
    { }

    /// <summary>
    /// The timed content data is deserialized in this container.
    /// </summary>
    [JsonIgnore]
    public TimedContentDataContainer ContentData
    {
        get
        {
            if (!string.IsNullOrEmpty(contentDataString))
            {
                contentData = JsonConvert.DeserializeObject<TimedContentDataContainer>(contentDataString);
            }

            return contentData;
        }
    }

    /// <summary>
    /// Checks if the timed content is still available by checking its end date.
    /// </summary>
    public bool IsAvailable()
    { 
        return EndDate > TimeManager.Now;
    }
}
