// How a path is found: chosen by distance (Auto), straight away (Instant) or by A*.
public enum PathfinderStrategy
{
    Auto,
    Instant,
    AStar
}
