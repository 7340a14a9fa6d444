/*
 * JSON container for one city event goal, holding a target value, an illness and an item, which
 * CreateGoal turns into a CityEventGoal.
 */
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Network container for city events. 
/// (Variables need to be named:
/// Constructor needs to have [JsonConstructor] attribute
/// Properties need to use [JsonProperty("nameInJson")] attribute
/// </summary>
public class CityEventGoalContainer
{
    [JsonProperty("value")]
    public int Value;

    [JsonProperty("illness")]
    public IllnessType TargetIllness;

    [JsonProperty("item")]
    public WarehouseItemType TargetItem;

    public CityEventGoalContainer()
    {
    }

    /// <summary>
    /// Builds a new goal on every call from the three deserialized fields, in the order value,
    /// illness, item.
    /// </summary>
    public CityEventGoal CreateGoal()
    {
        CityEventGoal cityEventGoal = new CityEventGoal(this.Value, this.TargetIllness, this.TargetItem);
        return cityEventGoal;
    }
}
