using UnityEngine;

/// <summary>
/// Objects of the Egypt map in the variant for the current game scale; null when there is none.
/// </summary>
public static class EgyptMapObjectProvider
{
    public static Sprite Get(string spriteName)
    {
        return Resources.Load<Sprite>("maps/egypt/" + spriteName + GameScaler.CurrentPostfix);
    }
}
