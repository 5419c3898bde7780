/*
 * Starts games from the main menu and checks the state they begin in. The second test nests two
 * TestGames on one data folder, so that what the first game leaves there makes the second ask
 * whether to replay the tutorial.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// A new game from the main menu, through the start bonuses and the tutorial question.
/// </summary>
public class NewGameTests
{
    /// <summary>
    /// The prefix already holds the click command, so Bonuses plus a path is a whole command for
    /// Run.
    /// </summary>
    const string Bonuses = "click GUICanvas/StartBonus/BonusCanvas/";

    [Fact]
    public void NewGameStartsWithTheChosenBonusAndName()
    {
        using (var game = new TestGame())
        {
            game.Run("click GUICanvas/Content/NewGame");
            // The second bonus view in the second column is the one the asserts below expect to be
            // bonus_boats.
            game.Run(Bonuses + "SecondColumn/BonusView(Clone)#2");
            game.Run("type GUICanvas/StartBonus/BonusCanvas/Username Ann");
            game.Run(Bonuses + "Play");
            // The wait covers the switch to the game scene before GameContext.Current and the
            // scene are read.
            game.Run("wait 6");

            var gc = GameContext.Current;
            Assert.Equal(Scenes.Game, Engine.CurrentScene);
            Assert.Equal("Ann", gc.Username);
            Assert.True(gc.Bonuses["bonus_boats"].Selected);
            Assert.False(gc.Bonuses["bonus_tools"].Selected);
            Assert.True(gc.IsTutorialOn);
            // 30 food in the data, and 5 + 5 + 3 from the granaries, boats and shrine bonuses.
            Assert.Equal(43f, gc.ResourcesContext["food"].Count);
            string screen = game.Screen;
            Assert.Contains("Stats/CityLabel: \"Riverside\"", screen);
            // The year comes from GlobalConfig, so a changed start year needs no change here.
            Assert.Contains("Stats/YearLabel: \"Year " + GlobalConfig.Instance.StartYear + " BC\"", screen);
            Assert.Contains("Stats/TurnLabel: \"Turn 1\"", screen);
            Assert.Contains("Stats/PopulationLabel: \"3/6\"", screen);
            // No raid is pending at the start, so no raid label is shown.
            Assert.DoesNotContain("RaidLabel", screen);
            Assert.Contains("ResourcePanelView_food/CountLabel: \"43\"", screen);
            Assert.Contains("HorizontalLayout(Clone)/Header: \"Welcome, ruler\"", screen);
            // The tutorial dialog holds the effect queue, and the locking canvas with it.
            Assert.True(EffectQueue.IsRunning);
            Assert.NotNull(GameObject.Find("LockingCanvas"));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void ASecondGameAsksTheTutorialQuestionAndABlankNameIsNoName()
    {
        using (var first = new TestGame())
        {
            // Playing the first game through sets TutorialPassed, which is what the second game
            // reacts to.
            first.StartNewGame();
            Assert.True(GlobalState.Instance.TutorialPassed);
            // The second game reads the same data folder, so what the first game stored there,
            // such as the passed tutorial, reaches it.
            using (var game = new TestGame(first.DataPath))
            {
                game.Run("click GUICanvas/Content/NewGame");
                // Typing nothing leaves the name blank, and a blank name becomes the localized
                // ui_noname text.
                game.Run("type GUICanvas/StartBonus/BonusCanvas/Username");
                game.Run(Bonuses + "Play");
                Assert.Contains("TutorialCanvas/Question: \"Play the tutorial again?\"", game.Screen);
                game.Run("click GUICanvas/TutorialCanvas/No");
                game.Run("wait 6");

                Assert.Equal(LocalizationManager.Get("ui_noname"), GameContext.Current.Username);
                Assert.False(GameContext.Current.IsTutorialOn);
                // With the tutorial declined, no dialog holds the game: Turn is enabled and no
                // event dialog is shown.
                Assert.Contains("Buttons/Turn [button on]", game.Screen);
                Assert.DoesNotContain("EventDialog", game.Screen);
            }
        }
    }
}
