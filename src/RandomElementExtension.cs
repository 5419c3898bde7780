using System.Collections.Generic;

public static class RandomElementExtension
{
    /// <summary>
    /// Throws on an empty list.
    /// </summary>
    public static T RandomElement<T>(this List<T> list)
    {
        return list[UnityEngine.Random.Range(0, list.Count)];
    }
}
