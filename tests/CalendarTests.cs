using DigitalRuby.RainMaker;
using UnityEngine;
using Xunit;

/// <summary>
/// What the calendar's script does by turn, the weather and a sound, then the rating
/// question.
/// </summary>
public class CalendarTests
{
    const string Top = "GUICanvas/EventDialog/Content/HorizontalLayout(Clone)/";

    [Fact]
    public void RainComesOnTurnTwoAndASandstormWithItsSoundsOnTurnThree()
    {
        using (var game = TestGame.Playing())
        {
            var rain = Object.FindObjectOfType<RainScript2D>();
            var sandstorm = Engine.FindByPath("Game/Sandstorm").GetComponent<ParticleSystem>();
            // The sandstorm's own loop, and the source that effect sounds play on.
            var storm = Engine.FindByPath("Game").GetComponent<AudioSource>();
            var effects = Engine.FindByPath("Game/Sound/effectSource").GetComponent<AudioSource>();
            game.EndTurn();
            Assert.Equal(1f, rain.RainIntensity);

            game.EndTurn();
            Assert.Equal(0f, rain.RainIntensity);
#pragma warning disable CS0618 // the game sets the deprecated rate
            Assert.Equal(25f, sandstorm.emission.rate.constantMax);
            Assert.True(storm.isPlaying);
            Assert.Equal("wind_gust", effects.clip.name);

            game.EndTurn();
            Assert.Equal(0f, sandstorm.emission.rate.constantMax);
#pragma warning restore CS0618
            Assert.False(storm.isPlaying);
            Assert.Empty(Engine.Errors);

            // Light rain settles, and the next change is not held back by it.
            game.Run("call EffectController.SetRain 0.5");
            game.Run("wait 2");
            Assert.Equal(0.5f, rain.RainIntensity);
            game.Run("call EffectController.SetRain 0");
            game.Run("wait 2");
            Assert.Equal(0f, rain.RainIntensity);
            // A sandstorm ended before its sound has faded in still falls silent.
            game.Run("call EffectController.SetSandstorm 1");
            game.Run("call EffectController.SetSandstorm 0");
            game.Run("wait 3");
            Assert.False(storm.isPlaying);
            Assert.Equal(GlobalState.Instance.SoundsVolume, storm.volume);
        }
    }

    [Fact]
    public void RatingOpensTheStorePageAndTheQuestionIsNotAskedAgain()
    {
        using (var game = TestGame.Playing())
        {
            game.EndTurn();
            game.EndTurn();
            game.Run("key F5");
            game.EndTurn(false);
            Assert.Contains(Top + "Header: \"" + LocalizationManager.Get("rate_header") + "\"", game.Screen);
            game.Run("click " + Top + "ButtonsGroup/DialogButton(Clone)#1");
            Assert.Equal(new[] { GlobalConfig.Instance.GooglePlayUrl }, Engine.OpenedUrls);
            Assert.True(GlobalState.Instance.WasEverRated);
            Assert.Equal(GlobalConfig.Instance.Version, GlobalState.Instance.LastRatedVersion);

            // Back to turn 3 once the turn's effects are over: turn 4 comes again, without the question.
            game.Run("wait 5");
            game.Run("key F9");
            game.Run("wait 8");
            game.EndTurn(false);
            Assert.Equal(4, GameContext.Current.Turn);
            Assert.DoesNotContain(LocalizationManager.Get("rate_header"), game.Screen);
            Assert.Empty(Engine.Errors);
        }
    }
}
