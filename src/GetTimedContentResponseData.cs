/*
 * Holds the array of timed content parsed from "content". HandleTimedContentInfoResponse passes it
 * to TimedContentManager.
 */
using Newtonsoft.Json;

/// <summary>
/// Class <c>GetTimedContentResponseData</c> is a response data container
/// used in Timed content retrieval server responses.
/// </summary>
public class GetTimedContentResponseData {
    [JsonProperty("content")]
    public TimedContentContainer[] TimedContent;

    /// Timed content data retrieval response data constructor.
    public GetTimedContentResponseData() {

    }
}
