// The gift boxes a player can hold and open.
public enum GiftBoxType
{
    NONE,
    Basic,
    Super,
    Epic
}
