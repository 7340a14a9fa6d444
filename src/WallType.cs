// The wall pieces built around rooms.
public enum WallType
{
    RegularLU,
    RegularRD,
    CornerLR,
    CornerUD,
    T,
    TFlip,
    TDark,
    TDarkFlip,
    Cross,
    CrossDark,
    Door,
    // the corner posts as the wall cases name them: the left and right corners, the up and down ones
    Regular = CornerLR,
    RegularDark = CornerUD
}
