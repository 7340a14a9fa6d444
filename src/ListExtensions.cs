using System.Collections.Generic;

/// <summary>
/// Helpers for lists and arrays. A null random source picks with UnityEngine.Random; a seeded
/// System.Random gives the same picks every time.
/// </summary>
public static class ListExtensions
{
    public static bool IsEmpty<T>(this IList<T> list)
    {
        return list.Count == 0;
    }

    /// <summary>
    /// Returns a random element of the list.
    /// </summary>
    public static T Choose<T>(this IList<T> list, System.Random random = null)
    {
        return list[RandomIndex(list.Count, random)];
    }

    /// <summary>
    /// Shuffles the list in place (Fisher-Yates).
    /// </summary>
    public static void Shuffle<T>(this IList<T> list, System.Random random = null)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = RandomIndex(i + 1, random);
            T temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }
    }

    /// <summary>
    /// Counts how many times each distinct element occurs.
    /// </summary>
    public static Dictionary<T, int> FrequencyDict<T>(this IEnumerable<T> items)
    {
        Dictionary<T, int> result = new Dictionary<T, int>();
        foreach (T item in items)
        {
            int count;
            result.TryGetValue(item, out count);
            result[item] = count + 1;
        }
        return result;
    }

    private static int RandomIndex(int count, System.Random random)
    {
        return random != null ? random.Next(count) : UnityEngine.Random.Range(0, count);
    }
}
