/*
 * Treats two props as equal when PropType and ItemId match, and hashes by ItemId alone, so a
 * HashSet using it keeps one entry per pair. A null on either side never matches.
 */
using System.Collections.Generic;

public class PropComparer : IEqualityComparer<Prop>
{
    public bool Equals(Prop x, Prop y)
    {
        if (x == null || y == null)
        {
            return false;
        }

        return x.PropType == y.PropType && x.ItemId == y.ItemId;
    }

    public int GetHashCode(Prop obj)
    {
        return (int)obj.ItemId;
    }
}
