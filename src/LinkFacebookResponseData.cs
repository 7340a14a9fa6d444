/*
 * Facebook linking result. On a failed link, a non-null LinkedPlayer marks an existing hospital
 * and drives the choose-hospital dialog.
 */
using Newtonsoft.Json;

/// <summary>
/// Class <c>LinkFacebookResponseData</c> is a response data container used in
/// account linking server responses.
/// </summary>
public class LinkFacebookResponseData {
    [JsonProperty("linked_player")]
    public PlayerContainer LinkedPlayer;
    [JsonProperty("message")]
    public string Message;

    /// Linking data container constructor.
    public LinkFacebookResponseData() {
        // default constructor
    }
}
