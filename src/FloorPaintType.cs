// Floor paints from the paint shop. None means no preview.
public enum FloorPaintType
{
    None,
    Basic,
    Light_Blue,
    Green,
    Pink,
    Light_Pink,
    Purple,
    Red,
    Yellow,
    Halloween_1,
    Halloween_2
}
