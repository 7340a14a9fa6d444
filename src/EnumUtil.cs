/*
 * Generic helpers over Enum for listing, counting, cycling, parsing and checking enum values.
 */
using System.Linq;
using System;
using System.Collections.Generic;

public class EnumUtil
{
	public static T[] GetValues<T>()
	{
		return (T[])Enum.GetValues(typeof(T));
	}

	public static int GetLength<T>()
	{
		return GetValues<T>().ToArray().Length;
	}

	/// <summary>
	/// Wraps around, so the last value returns the first. A value not found in the array returns
	/// default(T).
	/// </summary>
	public static T Next<T>(T current)
	{
		int nextIndex;
		T[] array = GetValues<T>().ToArray();

		nextIndex = Array.IndexOf(array, current);

		if(nextIndex == -1)
		{
			return default(T);
		}
	
		return array[(nextIndex + 1) % array.Length];
	}

	//http://stackoverflow.com/questions/1082878/converting-a-string-to-an-enum-value
	public static T ParseEnum<T>(string value)
	{
		// Parsing ignores case and throws on unknown names.
		return (T) Enum.Parse(typeof(T), value, true);
	}

	public static bool IsDefined<T>(int value)
	{
		bool defined = Enum.IsDefined(typeof(T), value);
		return defined;
	}
}
