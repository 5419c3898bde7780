/*
 * Connects the settings panel controls to global settings: sound and music volume, autosave
 * frequency, graphics optimization, resolution, monitor and windowed mode. Start wires the
 * handlers and then loads stored values into the controls, and Show refreshes the labels when the
 * panel opens.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsController : MonoBehaviour 
{
    public Text SoundsLabel;
    public Slider SoundsSlider;
    public Text MusicLabel;
    public Slider MusicSlider;
    public Toggle Windowed;
    public Toggle UseOptimization;

    public Dropdown Resolution;
    public Dropdown Monitor;

    public Text AutosaveLabel;
    public Slider AutosaveSlider;

    public GameObject WindowedPanel;
    public GameObject ResolutionPanel;
    public GameObject DisplayPanel;

    int resolutionDelta = 0;

    void Start()
    {
        // Listeners are added before values are set, so setting a value that changes the control
        // also runs its handler, which writes it back and updates the label.
        SoundsSlider.onValueChanged.AddListener(SoundsVolumeChanged);
        SoundsSlider.value = GlobalState.Instance.SoundsVolume;
        MusicSlider.onValueChanged.AddListener(MusicVolumeChanged);
        MusicSlider.value = GlobalState.Instance.MusicVolume;

        AutosaveSlider.onValueChanged.AddListener(AutosaveChanged);
        // The stored frequency enum becomes the slider position; AutosaveChanged turns the rounded
        // position back into the enum.
        AutosaveSlider.value = (int)GlobalState.Instance.AutosaveFrequency;

        UseOptimization.onValueChanged.AddListener(OnOptimizationChanged);
        UseOptimization.isOn = GlobalState.Instance.UseGrapicOptimization;

        // The windowed, resolution and display panels start hidden.
        WindowedPanel.SetActive(false);
        ResolutionPanel.SetActive(false);
        DisplayPanel.SetActive(false);
    }

    void Update()
    {
        // Every frame, canvases under the resolution dropdown, including its list when open, are
        // put on the Loader sorting layer.
        Canvas[] canvases = Resolution.GetComponentsInChildren<Canvas>();

        foreach (Canvas item in canvases)
        {
            item.sortingLayerName = "Loader";
        }
    }

    public void SoundsVolumeChanged(float value)
    {
        GlobalState.Instance.SoundsVolume = value;
        // The label shows a percentage: 0.75 becomes 75.
        SoundsLabel.text = LocalizationManager.Get("ui_settings_sounds", Mathf.RoundToInt(value * 100));
    }

    public void MusicVolumeChanged(float value)
    {
        GlobalState.Instance.MusicVolume = value;
        MusicLabel.text = LocalizationManager.Get("ui_settings_music", Mathf.RoundToInt(value * 100));
    }

    void AutosaveChanged(float value)
    {
        AutosaveFreq freq = (AutosaveFreq)Mathf.RoundToInt(value);
        GlobalState.Instance.AutosaveFrequency = freq;
        // The label key is the base key plus the enum number, e.g. value 2 looks up
        // ui_settings_autosave2.
        AutosaveLabel.text = LocalizationManager.Get("ui_settings_autosave", LocalizationManager.Get("ui_settings_autosave" + (int)freq));
    }

    public void DisplayChanged(int value)
    {
        // The choice is written to player prefs and saved at once.
        PlayerPrefs.SetInt("UnitySelectMonitor", value);
        PlayerPrefs.Save();
    }

    public void ResolutionChanged(int value)
    {
        // The dropdown index is offset by resolutionDelta, which is 0 here. Full screen is used
        // unless Windowed is on.
        Screen.SetResolution(Screen.resolutions[resolutionDelta + value].width, Screen.resolutions[resolutionDelta + value].height, !Windowed.isOn);

        // Game scale is recomputed from the new resolution's height.
        GameScaler.UpdateGameScale(Screen.resolutions[resolutionDelta + value].height); 
    }

    public void WindowedChanged(bool value)
    {
        Screen.fullScreen = !value;
    }

    void OnOptimizationChanged(bool value)
    {
        GlobalState.Instance.UseGrapicOptimization = value;

        // A restart notice is queued only while the game scene is running.
        if(MainController.CurrentScene == "Game Scene")
        {
            GameEventController.Instance.AddEventToQueueSingle("restart_required");
        }
    }
    
    /// <summary>
    /// Labels are set directly because assigning a slider its current value raises no change event.
    /// </summary>
    public void Show()
    {
        MusicSlider.value = GlobalState.Instance.MusicVolume;
        MusicLabel.text = LocalizationManager.Get("ui_settings_music", Mathf.RoundToInt(GlobalState.Instance.MusicVolume * 100));
        SoundsSlider.value = GlobalState.Instance.SoundsVolume;
        SoundsLabel.text = LocalizationManager.Get("ui_settings_sounds", Mathf.RoundToInt(GlobalState.Instance.SoundsVolume * 100));

        AutosaveLabel.text = LocalizationManager.Get("ui_settings_autosave", LocalizationManager.Get("ui_settings_autosave" + (int)GlobalState.Instance.AutosaveFrequency));

        gameObject.SetActive(true);
    }
}
