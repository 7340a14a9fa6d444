/*
 * Holds one goal tier, a target and a value multiplier, filled from JSON through the empty
 * constructor or set directly in code.
 */
using Newtonsoft.Json;

public class CityEventGoalTierContainer
{
    [JsonProperty("target")]
    public int Target;
    [JsonProperty("value_multiplier")]
    public int ValueMultiplier;

    [JsonConstructor]
    public CityEventGoalTierContainer()
    {
            
    }

    public CityEventGoalTierContainer(int target, int valueMultiplier)
    {
        Target = target;
        ValueMultiplier = valueMultiplier;
    }
}
