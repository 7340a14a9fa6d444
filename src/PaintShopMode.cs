// The paint shop tabs, by tab index.
public enum PaintShopMode
{
    OuterWalls,
    InnerWalls,
    Floors
}
