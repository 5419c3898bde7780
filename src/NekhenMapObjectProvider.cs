using UnityEngine;

/// <summary>
/// Objects of the Nekhen map in the variant for the current game scale; null when there is none.
/// </summary>
public static class NekhenMapObjectProvider
{
    public static Sprite Get(string spriteName)
    {
        return Resources.Load<Sprite>("maps/nekhen/" + spriteName + GameScaler.CurrentPostfix);
    }
}
