/*
 * Ping result flags for maintenance and lost session. Each flag is false when its key is missing.
 */
using Newtonsoft.Json;

/// <summary>
/// Class <c>PingResponseData</c> is a response data container used in
/// ping responses. 
/// </summary>
public class PingResponseData {
    [JsonProperty("maintenance")]
    public bool IsMaintenance;
    [JsonProperty("lost_session")]
    public bool HasLostSession;

    /// Ping response data container constructor.
    public PingResponseData() {
        // default constructor
    }
}
