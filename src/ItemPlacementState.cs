// How a grid item is highlighted while placed or moved.
public enum ItemPlacementState
{
    Free,
    ValidPlacement,
    InfoPlacement,
    InvalidPlacement
}
