using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sprites by name from a Resources folder, or from linkers (sprite lists) added to it; a name
/// found nowhere gives the default sprite.
/// </summary>
public class SpriteProvider
{
    private string folder;
    private string defaultSprite;
    private string prefix;
    private bool scaled;
    private bool uncached;
    private Dictionary<string, Sprite> cache = new Dictionary<string, Sprite>();
    private List<ResourcesLinker> linkers = new List<ResourcesLinker>();

    /// <summary>
    /// The prefix, when given, goes before every name. A scaled provider loads the variant for the
    /// current game scale (the name plus its postfix). An uncached one loads its sprites, large
    /// pictures, again on every call instead of keeping them.
    /// </summary>
    public SpriteProvider(string folder, string defaultSprite, string prefix, bool scaled, bool uncached)
    {
        this.folder = folder;
        this.defaultSprite = defaultSprite;
        this.prefix = prefix ?? string.Empty;
        this.scaled = scaled;
        this.uncached = uncached;
    }

    /// <summary>
    /// A linker that is not in Resources is left out.
    /// </summary>
    public void AddLinker(string linkerName)
    {
        var linker = Resources.Load<ResourcesLinker>(folder + "/" + linkerName);
        if (linker != null)
        {
            linkers.Add(linker);
        }
    }

    public Sprite Get(string name)
    {
        Sprite sprite;
        if (name != null && cache.TryGetValue(name, out sprite))
        {
            return sprite;
        }
        sprite = Load(name) ?? Load(defaultSprite);
        if (!uncached && name != null)
        {
            cache[name] = sprite;
        }
        return sprite;
    }

    private Sprite Load(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }
        foreach (var linker in linkers)
        {
            var found = linker.FindByName(name);
            if (found != null)
            {
                return found;
            }
        }
        string postfix = scaled ? GameScaler.CurrentPostfix : string.Empty;
        return Resources.Load<Sprite>(folder + "/" + prefix + name + postfix);
    }
}
