// What the world UI currently shows. Neutral is the mode the code sets as None (no alerts shown):
// the world buttons read it under that name.
public enum UIDisplayMode
{
    None,
    Alerts,
    Neutral = None
}
