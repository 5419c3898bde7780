/// <summary>
/// Holds the HUD state: a lock flag for each button, tooltip text for the buttons and slots, and a
/// flag for each tooltip that is held open. The constructor sets the turn button's key to
/// "ui_end_turn", unlocks every button and sets the first seven button tooltips to empty strings.
/// The create and delete worker tooltips, the worker and builder slot tooltips, and the raid and
/// riot tooltips stay null. All tooltip lock flags keep their default of false.
/// </summary>
public class UIModel {

    public string TurnButtonKey;
    public bool TurnButtonLocked;
    public bool CityButtonLocked;
    public bool EgyptButtonLocked;
    public bool CultsButtonLoked;
    public bool TechsButtonLocked;
    public bool BuildingsButtonLocked;
    public bool MenuButtonLocked;
    public bool CreateWorkerLocked;
    public bool DeleteWorkerLocked;

    public string TurnButtonTooltip;
    public string CityButtonTooltip;
    public string EgyptButtonTooltip;
    public string CultsButtonTooltip;
    public string TechsButtonTooltip;
    public string BuildingsButtonTooltip;
    public string MenuButtonTooltip;
    public string CreateWorkerTooltip;
    public string DeleteWorkerTooltip;
    public string WorkerSlotTooltip;
    public string BuilderSlotTooltip;
    public string RaidTooltip;
    public string RiotTooltip;
    

    public bool TurnButtonTooltipLocked;
    public bool CityButtonTooltipLocked;
    public bool EgyptButtonTooltipLocked;
    public bool CultsButtonTooltipLocked;
    public bool TechsButtonTooltipLocked;
    public bool BuildingsButtonTooltipLocked;
    public bool MenuButtonTooltipLocked;
    public bool CreateWorkerTooltipLocked;
    public bool DeleteWorkerTooltipLocked;
    public bool WorkerSlotTooltipLocked;
    public bool BuilderSlotTooltipLocked;
    public bool RaidTooltipLocked;
    public bool RiotTooltipLocked;
    

    public UIModel()
    {
        TurnButtonKey = "ui_end_turn";

        TurnButtonLocked = false;
        CityButtonLocked = false;
        EgyptButtonLocked = false;
        CultsButtonLoked = false;
        TechsButtonLocked = false;
        BuildingsButtonLocked = false;
        MenuButtonLocked = false;
        CreateWorkerLocked = false;
        DeleteWorkerLocked = false;


        TurnButtonTooltip = string.Empty;
        CityButtonTooltip = string.Empty;
        EgyptButtonTooltip = string.Empty;
        CultsButtonTooltip = string.Empty;
        TechsButtonTooltip = string.Empty;
        BuildingsButtonTooltip = string.Empty;
        MenuButtonTooltip = string.Empty;
    }
}
