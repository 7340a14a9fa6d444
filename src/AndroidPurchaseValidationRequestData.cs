/*
 * Builds the Android purchase check from a Unity IAP receipt. The outer receipt JSON is parsed,
 * its Payload string is parsed again, and the Google Play "json" and "signature" values are copied
 * into a string dictionary. That dictionary is sent together with the app identifier and a public
 * key.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

/// <summary>
/// Class <c> AndroidPurchaseValidationRequestData </c> is a class used to contain validation data for Android purchases
/// </summary>
public class AndroidPurchaseValidationRequestData : PurchaseValidationRequestData {
    [JsonProperty("receipt")]
    public Dictionary<string, string> Receipt;
    [JsonProperty("publicKey")]
    public string PublicKey;

    /// Creates an Android purchase validation request sent to the server
    /// <param name="product">Data of purchase</param>
    public AndroidPurchaseValidationRequestData(IapProduct product) {
        Receipt = GetPurchaseReceiptData(product);
        // The key comes from AppUtil.GetPublicKey and is sent alongside the receipt under
        // "publicKey".
        PublicKey = AppUtil.GetPublicKey();
    }

    private Dictionary<string, string> GetPurchaseReceiptData(IapProduct product) {
        // The receipt is nested JSON: Payload is itself a JSON string, so it must be parsed a
        // second time to reach "json" and "signature".
        JObject parentObject = JObject.Parse(product.receipt);
        JToken payload = parentObject["Payload"];

        JObject payloadObject = JObject.Parse(payload.ToString());
        JToken signature = payloadObject["signature"];
        JToken json = payloadObject["json"];

        // Sends "data" and "signature" exactly as text, with the app identifier under
        // "gameBundle".
        Dictionary<string, string> returnValue = new Dictionary<string, string> {
            { "gameBundle", AppUtil.GetAppIdentifier() },
            { "data", json.ToString() },
            { "signature", signature.ToString() },
        };

        return returnValue;
    }
}
