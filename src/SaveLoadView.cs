/*
 * Displays one save slot, either as an empty state or with its name, icon, time, turn, population
 * and four bonus icons. It highlights on hover and when the slot is the SaveLoadController's
 * selected save, and a click plays a sound and selects it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SaveLoadView : ContextView<SaveContext>, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    public GameObject OnHover;
    public GameObject Selected;

    public GameObject NoSaveState;
    public GameObject MainState;

    public Text NameLabel;
    public Image SocialIcon;
    public Text DateTimeLabel;
    public Text TurnLabel;
    public Text PopulationLabel;

    public Image fstBonusImage;
    public Image sndBonusImage;
    public Image thrdBonusImage;
    public Image frthBonusImage;
    public AudioClip sound;

    SaveLoadController saveLoadController;
    SoundController soundController;

    // Use this for initialization
    void Start()
    {
        // The controller comes from a parent object and the sound player from anywhere in the
        // scene; the click handler uses both.
        saveLoadController = GetComponentInParent<SaveLoadController>();
        soundController = FindObjectOfType<SoundController>();
    }

    protected override void UpdateState()
    {
        var context = GetContext();

        NoSaveState.SetActive(!context.IsUsed);
        MainState.SetActive(context.IsUsed);

        // The controller is looked up again if it is still missing, and the selection highlight is
        // only refreshed once it is found.
        if (saveLoadController == null)
            saveLoadController = GetComponentInParent<SaveLoadController>();
        if(saveLoadController != null)
            Selected.SetActive(saveLoadController.SelectedSave == context);

        // For an unused slot only the two states and the highlight are updated, and the detail
        // labels keep their old text.
        if (!context.IsUsed)
            return;

        NameLabel.text = context.Name;
        // These two names are localisation keys and are translated; any other name is shown
        // exactly as stored.
        if(context.Name == "ui_autosave" ||  context.Name == "ui_quicksave")
        {
            NameLabel.text = LocalizationManager.Get(context.Name);
        }
        SocialIcon.sprite = IconProvider.GetIcon(context.SocialIconID);

        // Day.month.year goes on the first line and 24-hour hours:minutes on the second.
        DateTimeLabel.text = context.SaveDateTime.ToString("dd.MM.yyyy\nHH:mm");
        TurnLabel.text = context.Turn.ToString();
        PopulationLabel.text = context.Population.ToString();
        fstBonusImage.sprite = IconProvider.GetIcon(context.FirstBonusIcon);
        sndBonusImage.sprite = IconProvider.GetIcon(context.SecondBonusIcon);
        thrdBonusImage.sprite = IconProvider.GetIcon(context.ThirdBonusIcon);
        frthBonusImage.sprite = IconProvider.GetIcon(context.FourthBonusIcon);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        OnHover.SetActive(false);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        OnHover.SetActive(true);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        soundController.PlayButton(sound);
        saveLoadController.Select(GetContext());
    }

}
