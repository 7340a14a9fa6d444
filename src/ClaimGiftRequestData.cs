/*
 * Carries the id of the gift to claim, sent as "id". It derives from DataContainer rather than
 * ServerRequestData.
 */
using Newtonsoft.Json;

/// <summary>
/// Class <c>ClaimGiftRequestData</c> is a request data container used in
/// Claim Gift server requests.
/// </summary>
public class ClaimGiftRequestData : DataContainer {
    [JsonProperty("id")]
    public int Id;

    /// <summary>
    /// Claim gift request data constructor.
    /// <param name="id">Gift id to claim.</param>
    /// </summary>
    public ClaimGiftRequestData(int id) {
        Id = id;
    }
}
