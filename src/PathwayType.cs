// Direction of a pathway on the grid.
public enum PathwayType
{
    Horizontal,
    Vertical
}
