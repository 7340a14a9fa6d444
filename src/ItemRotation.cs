// The direction a grid item faces; the numbers index movement arrows and model variants, and are saved.
public enum ItemRotation
{
    UP,
    RIGHT,
    DOWN,
    LEFT
}
