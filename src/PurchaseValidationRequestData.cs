using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// Class <c>PurchaseValidationRequestData</c> is a base class used to contain validation data
/// for purchases
/// </summary>
public class PurchaseValidationRequestData : DataContainer {
    /// Basic constructor.
    public PurchaseValidationRequestData() {

    }
    /// Creates appropriate purchase validation request data for type of product
    public static PurchaseValidationRequestData CreateValidationRequestData(IapProduct product) {
        #if UNITY_IOS
        return new IosPurchaseValidationRequestData(product);
        #else
        return new AndroidPurchaseValidationRequestData(product);
        #endif
    }
}
