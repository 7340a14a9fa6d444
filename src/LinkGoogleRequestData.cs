/*
 * Asks the server to link a Google id to the current account. The response is handled by
 * HandleLinkGoogleResponse.
 */
using Newtonsoft.Json;

/// <summary>
/// Class <c>LinkGoogleRequestData</c> is a request data container used in
/// server requests to try to link Google to an existing account. 
/// </summary>
public class LinkGoogleRequestData : ServerRequestData {
    [JsonProperty("google_id")]
    public string GoogleId;

    /// <summary>
    /// Constructor for the link google request data.
    /// </summary>
    /// <param name="googleId">Provided Google id</param>
    public LinkGoogleRequestData(string googleId) {
        GoogleId = googleId;
    }
}
