/// <summary>
/// The values follow the settings slider, 0 to 5, and name the ui_settings_autosave0..5 texts.
/// </summary>
public enum AutosaveFreq
{
    Never,
    EveryTurn,
    Every2Turns,
    Every5Turns,
    Every10Turns,
    Every20Turns
}
