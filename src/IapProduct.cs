/// <summary>
/// A purchased store product as the game passes it on: the store id, title, local price and its
/// currency, and the store receipt. Serialized as it is into the purchase save request.
/// </summary>
public class IapProduct
{
    public string id;
    public string name;
    public float priceValue;
    public string currencyCode;
    public string receipt;
}
