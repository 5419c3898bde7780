/*
 * Serves button background sprites from one SpriteProvider, made on the first request and reused
 * after that. The mouseover and mousedown sprites are the regular id with a suffix, so "ok" gives
 * "ok_mouseover".
 */
using UnityEngine;

/// <summary>
/// The three states of an icon button's background, from Resources/buttons.
/// </summary>
public static class ButtonProvider
{
    static SpriteProvider _provider;

    private static Sprite Get(string name)
    {
        if (_provider == null)
        {
            _provider = new SpriteProvider("buttons", "button", null, true, false);
        }
        return _provider.Get(name);
    }

    public static Sprite GetRegular(string id)
    {
        return Get(id);
    }

    public static Sprite GetMouseover(string id)
    {
        return Get(id + "_mouseover");
    }

    public static Sprite GetMousedown(string id)
    {
        return Get(id + "_mousedown");
    }
}
