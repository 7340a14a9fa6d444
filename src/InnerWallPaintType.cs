// Inner wall paints from the paint shop. None means no preview.
public enum InnerWallPaintType
{
    None,
    Basic,
    Pink,
    Light_Blue,
    Yellow,
    Halloween_1,
    Halloween_2
}
