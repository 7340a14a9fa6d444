using Newtonsoft.Json;

/// <summary>
/// This class serves as a container of the timed content data.
/// </summary>
public class TimedContentDataContainer
{
    /// <summary>
    /// The types of timed content props for timed content.
    /// </summary>
    [JsonProperty("props")]
    public PropType[] Props;

    /// <summary>
    /// The timed content prop variations for specifying timed content props.
    /// </summary>
    [JsonProperty("prop_variations")]
    public int[] PropVariations;

    /// <summary>
    /// The types of timed cotent outer walls.
    /// </summary>
    [JsonProperty("outer_walls")]
    public OuterWallPaintType[] OuterWalls;

    /// <summary>
    /// The types of timed content inner walls
    /// </summary>
    [JsonProperty("inner_walls")]
    public InnerWallPaintType[] InnerWalls;

    /// <summary>
    /// The types of timed content floors.
    /// </summary>
    [JsonProperty("floors")]
    public FloorPaintType[] Floors;

    /// <summary>
    /// Checks if propo type and variation are contained in this prop timed content data.
    /// </summary>
    public bool IsPropContained(PropType propType, int variation)
    {
        for (int i = 0; i < Props.Length && i < PropVariations.Length; i++)
        {
            if (Props[i] == propType && PropVariations[i] == variation)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Checks if timed content outer wall type is contained in this outer wall timed content data.
    /// </summary>
    public bool IsOuterWallContained(OuterWallPaintType OuterWallType)
    {
        for (int i = 0; OuterWalls != null && i < OuterWalls.Length; i++)
        {
            if (OuterWalls[i] == OuterWallType)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Checks if timed content inner wall type is contained in this inner wall timed content data.
    /// </summary>
    public bool IsInnerWallContained(InnerWallPaintType InnerWallType)
    {
        for (int i = 0; i < InnerWalls.Length; i++)
        {
            if (InnerWalls[i] == InnerWallType)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Checks if timed content floor type is contained in this flooring timed content data.
    /// </summary>
    public bool IsFloorContained(FloorPaintType FloorType)
    {
        for (int i = 0; i < Floors.Length; i++)
        {
            if (Floors[i] == FloorType)
                return true;
        }

        return false;
    }
}
