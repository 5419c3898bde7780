/*
 * Picks an HD, MD or SD tier from a pixel height against GlobalConfig's thresholds, forcing SD on
 * mobiles with 1024 MB of memory or less. CurrentPostfix recomputes the tier from the main camera
 * on every access and returns the matching config postfix. UpdateGameScale sets the tier and then
 * writes a scale factor into every CanvasScaler.
 */
using UnityEngine;
using UnityEngine.UI;

public enum GameScale { HD, MD, SD }

public class GameScaler : MonoBehaviour {
    static float K = 0.000699f;
    static float B = 0.020979f;
    public static GameScale GameScale { get; private set; }
    public static string CurrentPostfix
    {
        get
        {
            var gc = GlobalConfig.Instance;
            Init();
            switch (GameScale)
            {
                case GameScale.HD: return gc.HDPostfix;
                case GameScale.MD: return gc.MDPostfix;
                case GameScale.SD:
                default: return gc.SDPostfix;
            }
        }
    }
    void Awake()
    {
        UpdateGameScale();
    }

    public static void UpdateGameScale(int new_height = 0)
    {
        if (new_height == 0)
        {
            Init();
        }
        else
        {
            Init(new_height); 
        }
        // The canvas scale follows Screen.height, even when the tier came from new_height, and
        // ignores the low-memory override.
        float scale = GetScaleFactor(Screen.height);
        
        // Phones use a linear rule instead; for example, a height of 1080 gives 0.000699 × 1080 +
        // 0.020979 ≈ 0.776.
        if(InfoWrapper.IsMobile && !InfoWrapper.IsTablet)
        {
            scale = K * Screen.height + B;
        }
        // FindObjectsOfTypeAll also returns scalers on inactive objects. On phones, the one named
        // "GUICanvas" gets 1.2 times the factor, about 0.931 at a height of 1080.
        foreach (Object scalerObj in Resources.FindObjectsOfTypeAll(typeof(CanvasScaler)))
        {
            (scalerObj as CanvasScaler).scaleFactor = scale;
            if (InfoWrapper.IsMobile && !InfoWrapper.IsTablet && scalerObj.name == "GUICanvas")
            {
                (scalerObj as CanvasScaler).scaleFactor *= 1.2f;
            }
        }
    }
    static void Init()
    {
        Init(Camera.main.pixelHeight);
    }
    static void Init(int pixelHeight)
    {
        var gc = GlobalConfig.Instance;
        if (pixelHeight >= gc.HDMinHeight)
        {
            GameScale = GameScale.HD;
        }
        else if (pixelHeight < gc.HDMinHeight && pixelHeight >= gc.MDMinHeight)
        {
            GameScale = GameScale.MD;
        }
        else
        {
            GameScale = GameScale.SD;
        }
        if(InfoWrapper.IsMobile && SystemInfo.systemMemorySize <= 1024)
        {
            GameScale = GameScale.SD;
        }
    }
    static float GetScaleFactor(int pixelHeight)
    {
        var gc = GlobalConfig.Instance;
        if (pixelHeight >= gc.HDMinHeight)
        {
            return gc.HDScale;
        }
        else if (pixelHeight < gc.HDMinHeight && pixelHeight >= gc.MDMinHeight)
        {
            return gc.MDScale;
        }
        else
        {
            return gc.SDScale;
        }
    }
}
