/*
 * Holds the player's settings as a lazily created singleton. On first access the defaults are
 * parsed from the global_state config asset. Any JSON saved under the PlayerPrefs key global_state
 * is then laid over them, so saved values win and settings missing from the save keep their
 * defaults. Every property setter writes the whole object back to PlayerPrefs at once.
 */
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The player's settings. Defaults come from Resources/config/global_state; every change is kept in
/// PlayerPrefs, so it outlasts the game.
/// </summary>
[JsonObject(MemberSerialization.Fields)]
public class GlobalState
{
    const string PREFS_KEY = "global_state";

    private static GlobalState instance;

    public static GlobalState Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Config.Load<GlobalState>("global_state");
                if (PlayerPrefs.HasKey(PREFS_KEY))
                {
                    // Fields mode makes Newtonsoft read and write the private fields, so the JSON
                    // keys are the field names, and populating skips the saving setters.
                    JsonConvert.PopulateObject(PlayerPrefs.GetString(PREFS_KEY, "{}"), instance);
                }
            }
            return instance;
        }
    }

    private float soundsVolume;
    private float musicVolume;
    private AutosaveFreq autosaveFrequency;
    private bool useGrapicOptimization;
    private bool tutorialPassed;
    private string lastUsername;
    private bool wasEverRated;
    private string lastRatedVersion;

    private void Save()
    {
        PlayerPrefs.SetString(PREFS_KEY, JsonConvert.SerializeObject(this));
        PlayerPrefs.Save();
    }

    public float SoundsVolume
    {
        get { return soundsVolume; }
        // Each set saves, so changing several settings writes PlayerPrefs once per change.
        set { soundsVolume = value; Save(); }
    }

    public float MusicVolume
    {
        get { return musicVolume; }
        set { musicVolume = value; Save(); }
    }

    public AutosaveFreq AutosaveFrequency
    {
        get { return autosaveFrequency; }
        set { autosaveFrequency = value; Save(); }
    }

    public bool UseGrapicOptimization
    {
        get { return useGrapicOptimization; }
        set { useGrapicOptimization = value; Save(); }
    }

    public bool TutorialPassed
    {
        get { return tutorialPassed; }
        set { tutorialPassed = value; Save(); }
    }

    public string LastUsername
    {
        get { return lastUsername; }
        set { lastUsername = value; Save(); }
    }

    public bool WasEverRated
    {
        get { return wasEverRated; }
        set { wasEverRated = value; Save(); }
    }

    public string LastRatedVersion
    {
        get { return lastRatedVersion; }
        set { lastRatedVersion = value; Save(); }
    }
}
