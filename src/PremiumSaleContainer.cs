using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// This class creates a container of the premium sale info in premium store
/// </summary>
public class PremiumSaleContainer
{
    /// <summary>
    /// The end time of the premium sale
    /// </summary>
    [JsonProperty("end_date")]
    public long EndTime;

    /// <summary>
    /// The types of the packages that includes the premium sale
    /// </summary>
    [JsonProperty("target_packages")]
    public List<DiamondPackageType> TargetPackages;

    /// <summary>
    /// The title of the premium sale
    /// </summary>
    [JsonProperty("title")]
    public string SaleTitle;

    /// <summary>
    /// The description of the premium sale
    /// </summary>
    [JsonProperty("desc")]
    public string SaleDescription;

    /// <summary>
    /// The container of the bonuses in the premium sale
    /// </summary>
    [JsonProperty("sale_bonuses")]
    public PremiumSaleBonusContainer SaleBonuses;

    /// <summary>
    /// To save in the server, the type tells if the monthly or the daily sale showed up once a time
    /// </summary>
    [JsonProperty("is_one_time")]
    public bool IsOneTimeSale;

    /// <summary>
    /// The type of the premium sale
    /// </summary>
    [JsonProperty("sale_type")]
    public PremiumSaleType SaleType;

    /// <summary>
    /// The constructor of the premium sale with the type
    /// </summary>
    [JsonConstructor]
    public PremiumSaleContainer()
    {
        SaleType = PremiumSaleType.General;
    }
}
