/*
 * Maps the active_sale field of a sale-info reply onto a PremiumSaleContainer.
 */
using Newtonsoft.Json;

public class SaleInfoResponseData
{
    [JsonProperty("active_sale")]
    public PremiumSaleContainer ActiveSale;
}
