// Gear reward quality, lowest first; passed on as a number.
public enum GearQuality
{
    Common,
    Uncommon,
    Rare
}
