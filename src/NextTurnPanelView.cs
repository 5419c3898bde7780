/*
 * On each turn, queues an effect that fills the labels with the city name, year and population,
 * fades the panel in, holds it, and fades it out.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class NextTurnPanelView : ContextView<GameContext>
{
    public Text MainLabel;
    public Text PopulationLabel;
    public FadeController fade;
    // Use this for initialization
    void Start()
    {
    }

    public void OnTurn()
    {
        EffectQueue.Add( () => {
            return Effect();
        }
        );
    }

    protected override void UpdateState()
    {

    }

    IEnumerator Effect()
    {
        // Years of zero or below use the "ac" label with the year negated, so a year of −300 is
        // shown as 300.
        if (GetContext().Year > 0)
        {
            MainLabel.text = LocalizationManager.GetWithoutRounding("ui_next_turn_label", GetContext().CityName, GetContext().Year);
        } else
        {
            MainLabel.text = LocalizationManager.GetWithoutRounding("ui_next_turn_label_ac", GetContext().CityName, -GetContext().Year);
        }

        PopulationLabel.text = LocalizationManager.Get("ui_population_label", GetContext().CitizensCount);

        // The effect occupies the queue for 2.5 seconds: 1.5 seconds after the fade-in starts,
        // then 1 second after the fade-out starts.
        fade.FadeIn(1);
        yield return new WaitForSeconds(1.5f);

        fade.FadeOut(1);

        yield return new WaitForSeconds(1f);
    }

}
