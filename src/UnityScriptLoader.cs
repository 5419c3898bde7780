using MoonSharp.Interpreter;
using MoonSharp.Interpreter.Loaders;
using UnityEngine;

/// <summary>
/// Lets a script's require find other scripts as text assets in Resources, by path without
/// extension.
/// </summary>
public class UnityScriptLoader : ScriptLoaderBase
{
    public override object LoadFile(string file, Table globalContext)
    {
        return Resources.Load<TextAsset>(AssetPath(file)).text;
    }

    public override bool ScriptFileExists(string name)
    {
        return Resources.Load<TextAsset>(AssetPath(name)) != null;
    }

    private static string AssetPath(string file)
    {
        return System.IO.Path.ChangeExtension(file, null);
    }
}
