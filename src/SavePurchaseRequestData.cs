/*
 * Purchase save payload. The whole IapProduct is serialised into a JSON string placed in "data",
 * so that field holds JSON encoded inside JSON.
 */
using Newtonsoft.Json;
/// <summary>
/// Class <c>SavePurchaseRequestData</c> is a request data container used in
/// save purchases server requests.
/// </summary>
public class SavePurchaseRequestData : ServerRequestData {
    [JsonProperty("premium_money")]
    public int PremiumMoney;
    [JsonProperty("data")]
    public string ProductData;
    [JsonProperty("should_verify")]
    public bool ShouldVerify;

    /// <summary>
    /// SavePurchaseRequestData constructor for the request.
    /// </summary>
    public SavePurchaseRequestData(int amount, IapProduct product, bool shouldVerify) {
        PremiumMoney = amount;
        // Serialises the product right away, so later changes to the product object do not affect
        // this request.
        ProductData = JsonConvert.SerializeObject(product);
        ShouldVerify = shouldVerify;
    }
}
