/*
 * Top stats bar bound to the current game context. On each state update it rewrites the city,
 * year, turn and population labels, sets the Nilometer scrollbar, shows the riot and raid chances
 * with a blue or red background, and refills every tooltip text. The raid and riot tooltips show
 * text from the UI state and stay locked while the UI state marks them locked.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class StatsViewController : ContextView<GameContext>
{
    public Text CityLabel;
    public Text YearLabel;
    public Text TurnLabel;
    public Text InsurrectionLabel;
    public Text RaidLabel;
    public Scrollbar Nilometer;
    public Text PopulationLabel;
    public Image RiotBackground;
    public Sprite RedRiotBg;
    public Sprite BlueRiotBg;
    public Image AttackBackground;
    public Sprite RedAttackBg;
    public Sprite BlueAttackBg;
    public GameObject RiotAndAttack;
    public GameObject TurnButton;
    public TooltipView HerbTooltip;
    public TooltipView CityTooltip;
    public TooltipView PopulationTooltip;
    public TooltipView TurnTooltip;
    public TooltipView YearTooltip;
    public TooltipView RaidTooltip;
    public TooltipView RiotTooltip;

    private void Start()
    {
        // UpdateState reads every value from the context bound here.
        BindWith(GameController.CurrentGameContext());
    }

    protected override void UpdateState()
    {
        CityLabel.text = GetContext().CityName;
        // Positive years use the plain year key; zero and negative years use the other key with
        // the sign flipped, so year -1200 shows as 1200.
        if (GetContext().Year > 0 )
        {
            YearLabel.text = LocalizationManager.GetWithoutRounding("ui_year", GetContext().Year);
        }
        else
        {
            YearLabel.text = LocalizationManager.GetWithoutRounding("ui_year_ac", -GetContext().Year);
        }

        TurnLabel.text = LocalizationManager.GetWithoutRounding("ui_turn", GetContext().Turn);
        PopulationLabel.text = $"{GetContext().Population}/{GetContext().PopulationLimit}";
        // Maps Nilometer values 1 to 11 onto scrollbar size 0 to 1; for example 6 gives 0.5.
        Nilometer.size = (GetContext().Nilometer - 1f) / 10f;
        RiotAndAttack.SetActive(GetContext().ShowRiotAndRaid);
        // Chances are rounded to one decimal, so 7.46 shows as "7.5%".
        InsurrectionLabel.text = Math.Round(GetContext().RiotChance, 1).ToString() + "%";
        RaidLabel.text = Math.Round(GetContext().RaidChance, 1).ToString() + "%";
        // A chance below 10 gets the blue background; 10 or more gets the red one.
        RiotBackground.sprite = GetContext().RiotChance < 10 ? BlueRiotBg : RedRiotBg;
        AttackBackground.sprite = GetContext().RaidChance < 10 ? BlueAttackBg : RedAttackBg;

        HerbTooltip.text = LocalizationManager.Get("ui_stats_emblem");
        CityTooltip.text = LocalizationManager.Get("ui_stats_name");

        var sb = new StringBuilder();
        sb.AppendLine(LocalizationManager.Get("ui_stats_workers_title"));
        sb.AppendLine(LocalizationManager.Get("ui_stats_workers_descr"));
        sb.AppendFormat(LocalizationManager.Get("ui_stats_workers_population", GetContext().CitizensCount));
        PopulationTooltip.text = sb.ToString();

        TurnTooltip.text = LocalizationManager.Get("ui_stats_turn");
        YearTooltip.text = LocalizationManager.Get("ui_stast_year");

        // A locked tooltip shows the text stored in the UI state; otherwise it gets the default
        // localized title and description and is unlocked. The riot tooltip below follows the same
        // rule.
        if (GetContext().UIState.RaidTooltipLocked)
        {
            RaidTooltip.text = GetContext().UIState.RaidTooltip;
            RaidTooltip.Lock();
        }
        else
        {
            RaidTooltip.text = LocalizationManager.Get("ui_stats_raid_title") + "\n" + LocalizationManager.Get("ui_stats_raid_descr");
            RaidTooltip.Unlock();
        }
        if (GetContext().UIState.RiotTooltipLocked)
        {
            RiotTooltip.text = GetContext().UIState.RiotTooltip;
            RiotTooltip.Lock();
        }
        else
        {
            RiotTooltip.text = LocalizationManager.Get("ui_stats_riot_title") + "\n" + LocalizationManager.Get("ui_stats_riot_descr");
            RiotTooltip.Unlock();
        }
    }
}
