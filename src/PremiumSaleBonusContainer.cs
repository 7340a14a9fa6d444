using Newtonsoft.Json;

/// <summary>
/// This class creates a container of the premium sale bonus info in premium store
/// </summary>
public class PremiumSaleBonusContainer : DataContainer
{
    /// <summary>
    /// The number of bonus diamonds if the package is premium sale
    /// </summary>
    [JsonProperty("bonus_diamonds")]
    public float BonusDiamonds;

    /// <summary>
    /// The types of the boxes as bonus if the package is premium sale
    /// </summary>
    [JsonProperty("bonus_boxes")]
    public GiftBoxType[] BonusBoxes;

    /// <summary>
    /// The number of blueprints as bonus if the package is premium sale
    /// </summary>
    [JsonProperty("bonus_blueprints")]
    public int BonusBlueprints;

    /// <summary>
    /// The types of inner walls as bonus if the package is premium sale
    /// </summary>
    [JsonProperty("bonus_inner_walls")]
    public InnerWallPaintType[] BonusInnerWalls;

    /// <summary>
    /// The types of outer walls as bonus if the package is premium sale
    /// </summary>
    [JsonProperty("bonus_outer_walls")]
    public OuterWallPaintType[] BonusOuterWalls;

    /// <summary>
    /// The types of floors as bonus if the package is premium sale
    /// </summary>
    [JsonProperty("bonus_floors")]
    public FloorPaintType[] BonusFloors;
}
