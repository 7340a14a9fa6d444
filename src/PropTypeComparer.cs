/*
 * Equality comparer for PropType that compares values directly and hashes each value as its
 * integer.
 */
using System.Collections.Generic;

public class PropTypeComparer : IEqualityComparer<PropType>
{
	public bool Equals(PropType x, PropType y)
	{
		return x == y;
	}

	public int GetHashCode(PropType obj)
	{
		return (int) obj;
	}
}
