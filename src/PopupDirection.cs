// The side a UI popup opens towards.
public enum PopupDirection
{
    Right,
    Up
}
