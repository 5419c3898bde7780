/// <summary>
/// Read-only settings of the game, from Resources/config/global_config.
/// </summary>
public class GlobalConfig
{
    private static GlobalConfig instance;

    /// <summary>
    /// Loaded from JSON on the first read and then kept, so a later change to the asset is not read
    /// again while the game runs.
    /// </summary>
    public static GlobalConfig Instance
    {
        get
        {
            if (instance == null)
            {
                // Newtonsoft fills the public fields by name; a field missing from the JSON keeps
                // its default of null, 0 or false.
                instance = Config.Load<GlobalConfig>("global_config");
            }
            return instance;
        }
    }

    public string Version;
    public bool ShowInformationMessage;

    // A new game
    public string CityName;
    public string CityMap;
    public string EgyptMap;
    public int StartTurn;
    public int StartYear;
    public float NilometerLevel;
    public int PopulationLimit;
    public int Population;
    public float RiotChance;
    public float RaidChance;
    public string DefaultSocialIcon;

    // Events and functions of the "functions" script
    public string TutorialDoneEvent;
    public string OnAutoSaveFunction;
    public string OnQuickSaveFunction;
    public string GenerateScoresScreenRestart;
    public string GenerateScoresScreenExit;

    public float DialogScrollSpeed;

    // Links
    public string GooglePlayUrl;
    public string FacebookURL;
    public string VkURL;
    public string TwitterURL;
    public string Website;
    public string WeiboURL;

    // Screen scaling
    public string HDPostfix;
    public string MDPostfix;
    public string SDPostfix;
    public int HDMinHeight;
    public int MDMinHeight;
    public float HDScale;
    public float MDScale;
    public float SDScale;
}
