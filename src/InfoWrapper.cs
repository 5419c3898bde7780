/*
 * Static device and rating facts: the device always reports as mobile and never as a tablet, and
 * the app link comes from global config.
 */
using UnityEngine;

public class InfoWrapper
{
    public static bool IsMobile
    {
        get
        {
            return true;  
        }
    }

    public static bool IsTablet
    {
        get
        {
            return false;
        }
    }

    public static string AppUrl
    {
        get
        {
            return GlobalConfig.Instance.GooglePlayUrl;
        }
    }

    public static bool WasEverRated
    {
        get
        {
            return GlobalState.Instance.WasEverRated;
        }
    }

    public static bool WasRated
    {
        get
        {
            // Counts as rated only when a rating exists and the last rated version equals the
            // current config version.
            return WasEverRated &&  GlobalState.Instance.LastRatedVersion == GlobalConfig.Instance.Version;
        }
    }
}
