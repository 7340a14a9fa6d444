/*
 * Holds a long shifted by a random offset; GetValue subtracts the offset to return the stored
 * value.
 */
using UnityEngine;

public struct SafeLong
{
    private long offset;
    private long value;

    public SafeLong(long value = 0)
    {
        offset = UnityEngine.Random.Range(-10000, 10000);
        this.value = value + offset;
    }

    public long GetValue()
    {
        return value - offset;
    }
}
