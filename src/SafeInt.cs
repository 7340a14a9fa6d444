/*
 * Stores an int with a random offset from -10000 to 9999 added and subtracts the offset when read;
 * addition returns a new SafeInt with a fresh offset.
 */
using UnityEngine;

public struct SafeInt
{
    private int offset;
    private int value;

    public SafeInt(int value = 0)
    {
        offset = UnityEngine.Random.Range(-10000, 10000);
        this.value = value + offset;
    }

    public int GetValue()
    {
        return value - offset;
    }

    public void Dispose()
    {
        offset = 0;
        value = 0;
    }

    public override string ToString()
    {
        return GetValue().ToString();
    }

    public static SafeInt operator +(SafeInt f1, SafeInt f2)
    {
        return new SafeInt(f1.GetValue() + f2.GetValue());
    }
}
