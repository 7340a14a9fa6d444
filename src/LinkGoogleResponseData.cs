/*
 * Google linking result. On a failed link, a non-null LinkedPlayer marks an existing hospital and
 * drives the choose-hospital dialog.
 */
using Newtonsoft.Json;

/// <summary>
/// Class <c>LinkGoogleResponseData</c> is a response data container used in
/// account linking server responses.
/// </summary>
public class LinkGoogleResponseData {
    [JsonProperty("linked_player")]
    public PlayerContainer LinkedPlayer;
    [JsonProperty("message")]
    public string Message;

    /// Linking data container constructor.
    public LinkGoogleResponseData() {
        // default constructor
    }
}
