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
	Regular,
	RegularDark
}
