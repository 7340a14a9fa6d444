/*
 * Compares patient subclasses by value and hashes each to its underlying integer, for dictionary
 * or set keys.
 */
using System.Collections.Generic;

public class PatientSubClassComparer : IEqualityComparer<PatientSubClass>
{
    public bool Equals(PatientSubClass x, PatientSubClass y)
    {
        return x == y;
    }

    public int GetHashCode(PatientSubClass obj)
    {
        return (int) obj;
    }
}
