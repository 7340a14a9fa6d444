using UnityEngine;

internal static class TransformExtensions
{
    /// <summary>
    /// Finds a child transform by name by searching recursively through the hierarchy. 
    /// If no transform with the given name is found, returns null.
    /// </summary>
    public static Transform FindDeepChild(this Transform aParent, string aName)
    {
        Transform result = aParent.Find(aName);
        if (result != null)
            return result;
        foreach (Transform child in aParent)
        {
            result = child.FindDeepChild(aName);
            if (result != null)
                return result;
        }
        return null;
    }
}
