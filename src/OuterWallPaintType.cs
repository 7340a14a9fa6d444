// Outer wall paints from the paint shop. None means no preview.
public enum OuterWallPaintType
{
    None,
    Basic,
    Pink,
    Blue,
    Green,
    Halloween_1,
    Halloween_2
}
