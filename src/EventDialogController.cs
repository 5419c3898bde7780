/*
 * Builds event dialogs from layout prefabs and shows them through EffectQueue. Static methods
 * reach one controller instance. CreateDialog, BattlePreparation and CreateScoresDialog
 * instantiate a hidden copy into currentLayout, and button methods then add to that copy. A
 * display call queues ShowCurrent, which makes the layout showedLayout, activates it and waits
 * until HideCurrent deactivates and destroys it. Calls must therefore run in order: create, add
 * buttons, then display, because currentLayout is replaced on every create.
 */
using System;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

public class EventDialogController : MonoBehaviour
{
    public InformationLayout HorizontalLayout;
    public InformationLayout VerticalLayout;
    public InformationLayout FrescLayout;
    public InformationLayout NoFrescLayout;
    public WarLayout warLayout;
    public TwoFrescLayout TwoFrescLayout;

    /// <summary>
    /// Cached instance behind DialogController; it is filled on first access.
    /// </summary>
    static EventDialogController _dialogController = null;

    public ScoresLayout scoresLayout;

    public GameObject Content;

    public ContentResizer DecoratorResizer;

    public DialogDecorator Decorator;

    private InformationLayout currentLayout;

    private InformationLayout showedLayout;

    public GameObject ButtonPrefab;

    public static bool isDialogShown { get; private set; }

    public static EventDialogController DialogController
    {
        get 
        {
            if (_dialogController == null)
            {
                // FindObjectsOfTypeAll also returns inactive objects, so the controller is found
                // even after HideCurrent has deactivated it. The first result is taken.
                EventDialogController[] controllers = Resources.FindObjectsOfTypeAll<EventDialogController>();
                _dialogController = controllers[0];
                _dialogController.Awake();
            }
            return _dialogController; 
        }
    }

    #region GameEvent API

    public static void HideDialog()
    {
        DialogController.HideCurrent();
    }

    public static void DisplayCurrent(GameEvent ge)
    {
        // currentLayout is read now, when the call is made. A later CreateDialog therefore doesn't
        // change which layout this queued display shows.
        DisplayDialogInSubQueue(ge, DialogController.currentLayout);
    }

    public static void DisplayDialogInSubQueue(GameEvent ge, InformationLayout layout)
    {
        // Queues, tied to ge, a lambda that returns the ShowCurrent coroutine for the given
        // layout.
        EffectQueue.Add(ge, () =>
        {
            return DialogController.ShowCurrent(layout);
        });
    }

    public static void DisplayDialog(InformationLayout layout)
    {
        EffectQueue.Add(() =>
        {
            return DialogController.ShowCurrent(layout);
        });
    }

    /// <summary>
    /// "left", "tech", "raid" and "no_fresc" pick their own prefabs. "top", any other string and
    /// null all fall to HorizontalLayout.
    /// </summary>
    private static InformationLayout GetLayout(string frescoType)
    {
        InformationLayout layout = DialogController.HorizontalLayout;
        switch (frescoType)
        {
            case "left":
                layout = DialogController.VerticalLayout;
                break;
            case "tech":
                layout = DialogController.FrescLayout;
                break;
            case "raid":
                layout = DialogController.TwoFrescLayout;
                break;
            case "no_fresc":
                layout = DialogController.NoFrescLayout;
                break;
            case "top":
            default:
                layout = DialogController.HorizontalLayout;
                break;
        }
        return layout;
    }

    public static void CreateDialog(GameEvent e, string header, string message, string frescId, string frescoType = "top")
    {
        DialogController.CreateDialog(e, header, message, frescId, GetLayout(frescoType));
    }

    public static void AddCloseButton()
    {
        DialogController.CreateCloseButton();
    }

    public static void AddButton(string text, string tooltip, string callbackName, bool close = true, bool is_locked = false)
    {
        DialogController.CreateButton(text, tooltip, callbackName, close, is_locked);
    }

    /// <summary>
    /// index counts children of the buttons group in creation order, including a close button if
    /// one was added.
    /// </summary>
    public static void SetLocked(int index, bool l)
    {
        DialogController.SetButtonLocked(index, l);
    }

    public static void ShowDialog(GameEvent e, string header, string message, string frescId, string layout)
    {
        DialogController.ShowDialog(e, header, message, frescId, GetLayout(layout));
    }

    #endregion

    void Awake()
    {
    }

    void Start()
    {
    }

    /// <summary>
    /// Builds the dialog, adds only a close button and queues its display in one step.
    /// </summary>
    private void ShowDialog(GameEvent e, string header, string message, string frescId, InformationLayout layout)
    {
        CreateDialog(e, header, message, frescId, layout);
        CreateCloseButton();
        DisplayDialogInSubQueue(e, currentLayout);
    }

    public void CreateDialog(GameEvent e, string header, string message, string frescId, InformationLayout layout)
    {
        // Instantiate makes a copy, so the prefab passed in is left unchanged. The copy stays
        // inactive until ShowCurrent.
        currentLayout = Instantiate(layout);
        currentLayout.transform.SetParent(Content.transform);
        currentLayout.transform.localScale = Vector3.one;
        currentLayout.transform.localPosition = Vector3.zero;
        currentLayout.gameObject.SetActive(false);

        currentLayout.currentGameEvent = e;
        currentLayout.Header.text = header.Trim();
        currentLayout.Message.text = message.Trim();

        // Some layouts have no fresco image, so the sprite is only set when one exists.
        if (currentLayout.Fresc != null)
        {
            currentLayout.Fresc.sprite = FrescProvider.GetIcon(frescId);
        }

        // Clears any buttons carried over from the prefab, so the group holds only the buttons
        // added afterwards.
        DeleteAllChildrenExtension.DeleteAllChildrenImmediate(currentLayout.ButtonsGroup);
    }

    public void SetRightFresc(string frescId)
    {
        // For any layout that is not a TwoFrescLayout the as-cast yields null and nothing is set.
        if ((currentLayout as TwoFrescLayout) != null)
        {
            (currentLayout as TwoFrescLayout).SecondFresc.sprite = FrescProvider.GetIcon(frescId);
        }
    }

    public void CreateCloseButton()
    {
        GameObject btn = Instantiate(ButtonPrefab);
        btn.transform.SetParent(currentLayout.ButtonsGroup.transform);
        btn.transform.localScale = Vector3.one;
        // The tooltip is found even on an inactive child and is emptied, so the close button shows
        // no tooltip text.
        btn.GetComponentInChildren<TooltipView>(true).text = string.Empty;

        btn.GetComponentInChildren<LocalizeText>().LocalizationKey = "ui_close_button";

        Button button = btn.GetComponent<Button>();

        button.onClick.AddListener(HideDialog);

        btn.GetComponent<ButtonWithTooltip>().UseSpecialTooltipLogic = false;
        btn.GetComponent<ButtonWithTooltip>().IsDialogButton = true;

        // Escape triggers the button on key up.
        BindEscapeKey(btn);
    }

    private static void BindEscapeKey(GameObject go)
    {
        BindKey bk = go.AddComponent<BindKey>();
        bk.Key = KeyCode.Escape;
        bk.Event = BindKey.KeyEvent.GetKeyUp;
    }

    public void CreateButton(string text, string tooltip, string callbackName, bool close = true, bool is_locked = false)
    {
        GameObject btn = Instantiate(ButtonPrefab);
        btn.transform.SetParent(currentLayout.ButtonsGroup.transform);
        btn.transform.localScale = Vector3.one;
        
        // LocalizeText is disabled so it doesn't replace the literal caption set next.
        btn.GetComponentInChildren<LocalizeText>().enabled = false;
        btn.GetComponentInChildren<Text>().text = text;
        // Only the event ID is captured. At click time the event is looked up again in
        // GameContext.Current.Events.
        string eId = currentLayout.currentGameEvent.ID;
        btn.GetComponent<ButtonWithTooltip>().TooltipText = tooltip;
        btn.GetComponent<ButtonWithTooltip>().Interactable = !is_locked;

        Button button = btn.GetComponent<Button>();
        btn.GetComponent<ButtonWithTooltip>().IsDialogButton = true;
        // Closing buttons also answer Escape. HideDialog is added first, so the dialog hides
        // before the named callback runs.
        if (close)
        {
            BindEscapeKey(btn);
            button.onClick.AddListener(HideDialog);
        }
        button.onClick.AddListener(() =>
                                 {
            Debug.Log(text);
            GameContext.Current.Events[eId].SafeCall(callbackName);
        });
    }

    public void SetButtonLocked(int index, bool locked = true)
    {
        // Indexes at or beyond the child count are ignored.
        if (index < currentLayout.ButtonsGroup.transform.childCount)
            currentLayout.ButtonsGroup.transform.GetChild(index).GetComponent<ButtonWithTooltip>().Interactable = !locked;
    }

    private void HideCurrent()
    {
        // Nothing is shown, so there is nothing to hide.
        if (showedLayout == null)
        {
            return;
        }
        InformationLayout layout = showedLayout;
        // Deactivating the layout ends the wait loop in ShowCurrent. The controller object is
        // hidden too, and showedLayout is cleared so the next ShowCurrent starts fresh.
        layout.gameObject.SetActive(false);
        layout.currentGameEvent = null;
        Destroy(layout.gameObject);
        this.gameObject.SetActive(false);
        showedLayout = null;
    }

    IEnumerator ShowCurrent(InformationLayout layout)
    {
        isDialogShown = true;
        // ButtonsController is marked dirty at both start and end of a display so it can react to
        // isDialogShown.
        FindObjectOfType<ButtonsController>().MarkDirty();
        showedLayout = layout;
        // The resizer tracks the layout being shown, and Decorator.Show hides the frame for its
        // first draw while it is rebuilt.
        DecoratorResizer.Content = layout.GetComponent<RectTransform>();
        Decorator.Show();
        layout.gameObject.SetActive(true);
        this.gameObject.SetActive(true);
        // Only war layouts switch the music, to "battle".
        if ((layout as WarLayout) != null)
        {
            MusicController.instance.SwitchMusic("battle");
        }

        // Yields each frame until the layout is destroyed or deactivated. In the code here that
        // happens through HideCurrent.
        while (layout != null && layout.gameObject.activeSelf)
            yield return null;

        isDialogShown = false;
        FindObjectOfType<ButtonsController>().MarkDirty();
    }

    public void BattlePreparation(GameEvent e, string battle_header, string preparation_fresc, string descr, string forecast, string player_name, string enemy_name, string player_icon, string enemy_icon, float player_strength, float enemy_strength, string attack_text, string attack_callback, string cancel_text, string cancel_callback)
    {
        // Same placement as CreateDialog, but the content is filled by WarLayout.Preparation and
        // display is queued right away.
        WarLayout lay = Instantiate(warLayout);
        currentLayout = lay;
        currentLayout.transform.SetParent(Content.transform);
        currentLayout.transform.localScale = Vector3.one;
        currentLayout.transform.localPosition = Vector3.zero;
        currentLayout.gameObject.SetActive(false);

        (currentLayout as WarLayout).Preparation(e, battle_header, preparation_fresc, descr, forecast, player_name, enemy_name, player_icon, enemy_icon, player_strength, enemy_strength, attack_text, attack_callback, cancel_text, cancel_callback);
        DisplayDialogInSubQueue(e, lay);
    }

    /// <summary>
    /// Works on showedLayout, so the war dialog must already be on screen. The as-cast gives null
    /// for any other layout.
    /// </summary>
    public void BattleStart(GameEvent e, string battle_name, string player_fresc, string enemy_fresc, string finish_callback, string cancel_callback, float step_time = 3f)
    {
        (showedLayout as WarLayout).StartBattle(battle_name, player_fresc, enemy_fresc, finish_callback, cancel_callback, step_time);
    }

    /// <summary>
    /// Same requirement as BattleStart: showedLayout must be the war dialog being shown.
    /// </summary>
    public void BattleShowResult(GameEvent e, string header, string fresc_id, string message, string callback)
    {
        (showedLayout as WarLayout).ShowResult(header, fresc_id, message, callback);
    }

    public void BattleHide()
    {
        HideDialog();
    }

    public void CreateScoresDialog(GameEvent e,
        StartBonusContext firstBonus,
        StartBonusContext secondBonus,
        StartBonusContext thirdBonus,
        StartBonusContext fourthBonus,
        string fresc,
        int prologueSumBonus,
        int totalResult,
        int maximum,
        string whoAreYou)
    {
        // Same placement as CreateDialog, except that the header is not set and the fresco is
        // always assigned.
        ScoresLayout layout = Instantiate(scoresLayout);
        currentLayout = layout;
        currentLayout.transform.SetParent(Content.transform);
        currentLayout.transform.localScale = Vector3.one;
        currentLayout.transform.localPosition = Vector3.zero;
        currentLayout.currentGameEvent = e;
        currentLayout.gameObject.SetActive(false);
        layout.Fresc.sprite = FrescProvider.GetIcon(fresc);

        // Hides the extra icon and resets the spacing; ShowExtraIcon can bring it back later.
        layout.HideExtraIcon();
        InitBonusIcon(firstBonus, layout.Icon1);
        InitBonusIcon(secondBonus, layout.Icon2);
        InitBonusIcon(thirdBonus, layout.Icon3);
        InitBonusIcon(fourthBonus, layout.Icon4);

        // 5 shows as a green "+5", -3 as a red "-3", and 0 stays a plain "0".
        layout.PrologueScore.text = prologueSumBonus.ToString();
        if(prologueSumBonus > 0)
        {
            layout.PrologueScore.text = string.Format("<color=green>+{0}</color>", prologueSumBonus);
        }
        else if(prologueSumBonus < 0)
        {
            layout.PrologueScore.text = string.Format("<color=red>{0}</color>", prologueSumBonus);
        }

        DeleteAllChildrenExtension.DeleteAllChildren(layout.QuestsContainer);
        string descr8 = LocalizationManager.Get("general_scores_descr8");
        string description8 = " <color={0}>{1}/{2}</color>";
        // A total of 7 of 10 appends " <color=green>7/10</color>" to the localized label. Zero
        // uses white, and negatives use red.
        if(totalResult == 0)
        {
            descr8 += string.Format(description8, "white", totalResult, maximum);
        }
        else if(totalResult > 0)
        {
            descr8 += string.Format(description8, "green", totalResult, maximum);
        }
        else
        {
            descr8 += string.Format(description8, "red", totalResult.ToString(), maximum);
        }
        layout.Total.text = descr8;

        layout.Message.text = LocalizationManager.Get("general_scores_descr9",
            GameContext.Current.Username, whoAreYou);

        // Leaves the scores dialog with no buttons; they are expected to be added afterwards.
        DeleteAllChildrenExtension.DeleteAllChildren(layout.ButtonsGroup);
    }

    private static void InitBonusIcon(StartBonusContext bonus, ScoresIconView iconView)
    {
        iconView.Icon.sprite = IconProvider.GetIcon(bonus.IconID);
        // Name in blue on the first line, description on the second, both localized.
        string descr = "<color=blue>{0}</color>\n{1}";
        iconView.TooltipText = string.Format(descr, LocalizationManager.Get(bonus.Name), LocalizationManager.Get(bonus.Description));
    }

    /// <summary>
    /// Needs currentLayout to be the ScoresLayout from CreateScoresDialog.
    /// </summary>
    public void AddQuestRow(string name, string type)
    {
        (currentLayout as ScoresLayout).AddQuestRow(name, type);
    }

    /// <summary>
    /// Needs currentLayout to be the ScoresLayout from CreateScoresDialog.
    /// </summary>
    public void ShowExtraIcon(string icon, string tooltip)
    {
        (currentLayout as ScoresLayout).ShowExtraIcon(icon, tooltip);
    }
}
