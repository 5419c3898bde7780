using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Texts by key from Resources/localization/&lt;language&gt;, with string.Format arguments. Get
/// shows numeric arguments rounded; GetWithoutRounding shows them as they are.
/// </summary>
public class LocalizationManager
{
    private static Dictionary<string, string> texts;

    public static string CurrentLanguage
    {
        get { return "en"; }
    }

    /// <summary>
    /// An unknown key is logged as an error and shown as the key itself.
    /// </summary>
    private static string Text(string key)
    {
        if (texts == null)
        {
            texts = JsonConvert.DeserializeObject<Dictionary<string, string>>(
                Resources.Load<TextAsset>("localization/" + CurrentLanguage).text);
        }
        string text;
        if (key == null || !texts.TryGetValue(key, out text))
        {
            Debug.LogErrorFormat("No text for the key \"{0}\"", key);
            return key;
        }
        return text;
    }

    public static string Get(string key, params object[] args)
    {
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] is float || args[i] is double || args[i] is int)
            {
                args[i] = GetRounded(System.Convert.ToSingle(args[i]), true);
            }
        }
        return GetWithoutRounding(key, args);
    }

    public static string GetWithoutRounding(string key, params object[] args)
    {
        return string.Format(Text(key), args);
    }

    /// <summary>
    /// A whole number; shortened, values of a thousand and more read like 12.5k.
    /// </summary>
    public static string GetRounded(float value, bool shorten)
    {
        if (shorten && Mathf.Abs(value) >= 1000)
        {
            return (Mathf.Floor(value / 100f) / 10f).ToString(System.Globalization.CultureInfo.InvariantCulture) + "k";
        }
        return Mathf.RoundToInt(value).ToString();
    }
}
