/*
 * Asks the server to link a Facebook id to the current account. The response is handled by
 * HandleLinkFacebookResponse.
 */
using Newtonsoft.Json;

/// <summary>
/// Class <c>LinkFacebookRequestData</c> is a request data container used in
/// server requests to try to link Facebook to an existing account. 
/// </summary>
public class LinkFacebookRequestData : ServerRequestData {
    [JsonProperty("facebook_id")]
    public string FacebookId;

    /// <summary>
    /// Constructor for the link facebook request data.
    /// </summary>
    /// <param name="facebookId">Provided facebook id</param>
    public LinkFacebookRequestData(string facebookId) {
        FacebookId = facebookId;
    }
}
