/*
 * Builds the iOS purchase check from the Unity IAP receipt's Payload string, the advertising id
 * and the app identifier.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// Class <c> IosPurchaseValidationRequestData </c> is a class used to contain validation data for Ios purchases
/// </summary>
public class IosPurchaseValidationRequestData : PurchaseValidationRequestData {
    [JsonProperty("receipt")]
    public string Receipt;
    [JsonProperty("advertisingId")]
    public string AdvertisingId;
    [JsonProperty("gameBundle")]
    public string GameBundle;


    /// Creates a Ios purchase validation request sent to the server
    /// <param name="product">Data of purchase</param>
    public IosPurchaseValidationRequestData(IapProduct product) {
        JObject parentObject = JObject.Parse(product.receipt);
        JToken payload = parentObject["Payload"];
        // Only the Payload value is kept. The surrounding receipt JSON is not sent.
        Receipt = payload.ToString();

        AdvertisingId = AppUtil.GetAppAdvertisingId();
        GameBundle = AppUtil.GetAppIdentifier();
    }
}
