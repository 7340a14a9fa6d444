/*
 * Compares room types by value and hashes them by their underlying integer.
 */
using System.Collections.Generic;

public class RoomTypeComparer : IEqualityComparer<RoomType>
{
    public bool Equals(RoomType x, RoomType y)
    {
        return x == y;
    }

    public int GetHashCode(RoomType obj)
    {
        return (int) obj;
    }
}
