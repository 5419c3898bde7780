/*
 * Battle dialog that runs in three stages through one GameEvent. Preparation fills in the two
 * sides, the forecast, the strengths and the attack and cancel buttons. StartBattle switches to
 * the battle frescoes and runs BattleStep, which calls the event's BattleStep handler, reads back
 * the event's strength, description and isEnd values, and reschedules itself every stepTime
 * seconds until isEnd is true. ShowResult then shows each side's losses and a close button. sps
 * and ses keep the starting strengths so the losses can be worked out at the end.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class WarLayout : InformationLayout
{
    public GameObject ButtonPrefab;

    public Image PlayerIcon;
    public Image EnemyIcon;

    public Image PlayerFresc;
    public Image EnemyFresc;

    public Text PlayerName;
    public Text EnemyName;

    public Text PlayerStrenght;
    public Text EnemyStrenght;

    public Slider ChanceMeter;
    public Text ChanceLabel;

    public Text YearLabel;

    /// <summary>
    /// Set from the event's isEnd value or by the step-back button. Once it is true, BattleStep
    /// returns at once, so a step already scheduled by Invoke does nothing.
    /// </summary>
    public bool end = false;

    public string finishCallback;

    public float playerStrength;
    /// <summary>
    /// sps and ses are written in this class only by Preparation; ShowResult subtracts the final
    /// strengths from them to get each side's losses.
    /// </summary>
    public float sps;
    public float enemyStrength;
    public float ses;

    public float stepTime;

    private void BattleStep()
    {
        if (end)
            return;
        // Calls the event's BattleStep handler by name; the updated values are read from the
        // event's variables right after.
        currentGameEvent.SafeCall("BattleStep");
        Message.text = currentGameEvent.Get("battle_description").String;

        playerStrength = (float)currentGameEvent.Get("player_strength").Number;
        enemyStrength = (float)currentGameEvent.Get("enemy_strength").Number;

        UpdateBalance();

        end = currentGameEvent.Get("isEnd").Boolean;
        // Invoke calls this method by its name string after stepTime seconds, so renaming
        // BattleStep stops the loop.
        if (!end)
            Invoke("BattleStep", stepTime);
        else
        {
            SoundController sc = FindObjectOfType<SoundController>();
            sc.StopBattle();

            // The finish callback stored by StartBattle is called once the event reports the end.
            Callback(finishCallback);
        }
    }

    public void StartBattle(string battle_name, string player_fresc, string enemy_fresc, string finish_callback, string cancel_callback, float step_time = 3f)
    {
        SoundController sc = FindObjectOfType<SoundController>();
        sc.PlayBattleSounds();

        finishCallback = finish_callback;
        Header.text = battle_name;

        PlayerFresc.sprite = FrescProvider.GetIcon(player_fresc);
        EnemyFresc.sprite = FrescProvider.GetIcon(enemy_fresc);

        PlayerFresc.gameObject.SetActive(true);
        EnemyFresc.gameObject.SetActive(true);

        Message.text = currentGameEvent.Get("battle_description").String;

        YearLabel.gameObject.SetActive(true);

        // A year above zero uses ui_year. Zero or below uses ui_year_ac with the sign flipped,
        // e.g. year -300 shows 300.
        if (GameContext.Current.Year > 0)
        {
            YearLabel.text = LocalizationManager.GetWithoutRounding("ui_year", GameContext.Current.Year);
        }
        else
        {
            YearLabel.text = LocalizationManager.GetWithoutRounding("ui_year_ac", -GameContext.Current.Year);
        }

        // Seeds the event with the current strengths before the first BattleStep reads them back.
        currentGameEvent.Set("player_strength", playerStrength);
        currentGameEvent.Set("enemy_strength", enemyStrength);

        stepTime = step_time;

        // Only the step-back button is created here. It stops the battle sounds, restores game
        // music and calls the cancel callback.
        ButtonsGroup.DeleteAllChildren();

        CreateButton(LocalizationManager.Get("ui_battle_step_back"), String.Empty, new UnityEngine.Events.UnityAction(() =>
            {
                // Setting end makes the next scheduled BattleStep return at its first check.
                end = true;
                MusicController mcontroller = FindObjectOfType<MusicController>();
                mcontroller.SwitchMusic("game");
                sc.StopBattle();
                Callback(cancel_callback);
            }
            ));

        // The first step runs at once, after the step-back button, so a battle that ends on it
        // keeps the result's buttons; later steps are scheduled by Invoke.
        BattleStep();
    }

    public void Preparation(
        GameEvent e,
        string battle_header, 
        string preparation_fresc,
        string descr,
        string forecast,
        string player_name,
        string enemy_name,
        string player_icon, string enemy_icon,
        float player_strength, float enemy_strength,
        string attack_text, string attack_callback,
        string cancel_text, string cancel_callback)
    {
        // StartBattle, BattleStep and ShowResult all use this event, so Preparation must run
        // before them.
        this.currentGameEvent = e;

        // Resets the local flag and the event's isEnd and description, so values from a previous
        // battle are not read by the next one.
        end = false;

        currentGameEvent.Set("isEnd", false);
        currentGameEvent.Set("battle_description", String.Empty);

        Fresc.sprite = FrescProvider.GetIcon(preparation_fresc);
        PlayerFresc.gameObject.SetActive(false);
        EnemyFresc.gameObject.SetActive(false);

        Header.text = battle_header;
        YearLabel.gameObject.SetActive(false);

        StringBuilder builder = new StringBuilder();
        builder.AppendLine(descr);
        builder.AppendFormat("{0}: {1}", LocalizationManager.Get("ui_battle_forecast"), forecast);
        Message.text = builder.ToString();

        PlayerIcon.sprite = IconProvider.GetIcon(player_icon);
        EnemyIcon.sprite = IconProvider.GetIcon(enemy_icon);

        PlayerName.text = player_name;
        EnemyName.text = enemy_name;

        // Sets both the live strengths, which the steps overwrite, and the starting strengths,
        // which stay as given.
        playerStrength = sps = player_strength;
        enemyStrength = ses = enemy_strength;
        UpdateBalance();

        ButtonsGroup.DeleteAllChildren();

        CreateButton(attack_text,String.Empty, new UnityEngine.Events.UnityAction(() =>
            {
                Callback(attack_callback);
            }), playerStrength>0);

        CreateButton(cancel_text, String.Empty, new UnityEngine.Events.UnityAction(() =>
        {
            MusicController mcontroller = FindObjectOfType<MusicController>();
            mcontroller.SwitchMusic("game");
            SoundController sc = FindObjectOfType<SoundController>();
            sc.StopBattle();
            Callback(cancel_callback);
        }
            ));
    }

    public void ShowResult(string header, string fresc_id, string message, string callback)
    {
        MusicController mc = FindObjectOfType<MusicController>();
        mc.SwitchMusic("game");

        SoundController sc = FindObjectOfType<SoundController>();
        sc.StopBattle();

        Header.text = header;
        YearLabel.gameObject.SetActive(false);

        Fresc.sprite = FrescProvider.GetIcon(fresc_id);
        PlayerFresc.gameObject.SetActive(false);
        EnemyFresc.gameObject.SetActive(false);

        Message.text = message;

        // Negative final strengths are clamped to 0, so a side's losses are never more than it
        // started with. Example: start 100 against 80, end -10 against 30, so the player lost 100,
        // the enemy lost 50, and the meter shows 100/150 ≈ 0.67.
        playerStrength = Mathf.Max(playerStrength, 0);
        enemyStrength = Mathf.Max(enemyStrength, 0);

        float playerLosts = sps - playerStrength;
        float enemyLosts = ses - enemyStrength;

        PlayerStrenght.text = Mathf.RoundToInt(playerLosts).ToString();
        EnemyStrenght.text = Mathf.RoundToInt(enemyLosts).ToString();

        float playerChance = playerLosts / (playerLosts + enemyLosts);
        ChanceMeter.value = playerChance;
        // The meter now shows the player's share of all losses, and its label changes to
        // ui_battle_losts instead of a percentage.
        ChanceLabel.text = LocalizationManager.Get("ui_battle_losts");

        ButtonsGroup.DeleteAllChildren();
        CreateButton(LocalizationManager.Get("ui_close_button"),string.Empty, new UnityEngine.Events.UnityAction(() =>
            {
                // The result callback is optional; with an empty name the close button only hides
                // the dialog.
                if (!String.IsNullOrEmpty(callback))
                {
                    currentGameEvent.SafeCall(callback);                    
                }

                Hide();
            }
            ));
    }

    private void UpdateBalance()
    {
        PlayerStrenght.text = Mathf.RoundToInt(playerStrength).ToString();
        EnemyStrenght.text = Mathf.RoundToInt(enemyStrength).ToString();

        // Example: 60 against 40 gives 0.6 on the meter and the label "60%".
        float playerChance = playerStrength / (playerStrength + enemyStrength);
        ChanceMeter.value = playerChance;
        ChanceLabel.text = Mathf.RoundToInt(playerChance * 100) + "%";
    }

    private void Callback(string method_name)
    {
        currentGameEvent.SafeCall(method_name);
    }

    public void Hide()
    {
        // Restores game music and stops battle sounds before hiding, so closing at any stage
        // leaves the battle audio off.
        MusicController mc = FindObjectOfType<MusicController>();
        mc.SwitchMusic("game");

        SoundController sc = FindObjectOfType<SoundController>();
        sc.StopBattle();

        EventDialogController.HideDialog();
    }

    private void CreateButton(string text,string tooltip, UnityEngine.Events.UnityAction callback, bool interactable = true)
    {
        GameObject go = GameObject.Instantiate(ButtonPrefab);
        go.transform.SetParent(ButtonsGroup.transform);
        // Scale is reset to 1 after reparenting under ButtonsGroup, because SetParent keeps the
        // world transform and can leave a different local scale.
        go.transform.localScale = Vector3.one;

        LocalizeText lt = go.GetComponentInChildren<LocalizeText>();
        // The prefab's LocalizeText is disabled before its Start runs, so it does not overwrite
        // the text set below.
        lt.enabled = false;

        Text txt = go.GetComponentInChildren<Text>();
        txt.text = text;

        // includeInactive is true, so a tooltip view on an inactive child is still found.
        TooltipView tooltipView = go.GetComponentInChildren<TooltipView>(true);
        tooltipView.text = tooltip;

        Button btn = go.GetComponent<Button>();
        btn.interactable = interactable;
        btn.onClick.AddListener(callback);

        ButtonWithTooltip button = go.GetComponent<ButtonWithTooltip>();
        button.UseSpecialTooltipLogic = false;
        button.IsDialogButton = true;
    }	
}
