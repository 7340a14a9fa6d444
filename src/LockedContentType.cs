// The player level (counted from 0, as PlayerProfile.Level) at which locked content opens.
public static class LockedContentType
{
    public const int PaintShop = 4;
}
