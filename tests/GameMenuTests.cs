using UnityEngine;
using Xunit;

/// <summary>
/// J19 and J20: the in-game menu's new game and exit through the scores screen, and the exit
/// confirmation.
/// </summary>
public class GameMenuTests
{
    const string Menu = "click GUICanvas/GameMenu/MenuCanvas/";
    const string ScoresFirstButton = "GUICanvas/EventDialog/Content/ScoresLayout(Clone)/ButtonsGroup/DialogButton(Clone)#1";

    [Fact]
    public void ExitOnTurnThreeShowsTheScoresThenTheMainMenu()
    {
        using (var game = TestGame.Playing())
        {
            game.EndTurn();
            game.EndTurn();
            Assert.Equal(3, GameContext.Current.Turn);
            game.Run("click GUICanvas/Buttons/Menu");
            game.Run("wait 1");
            Assert.Contains("MenuCanvas/Load [button on]", game.Screen);

            game.Run(Menu + "Exit");
            game.Run("wait 1");
            string screen = game.Screen;
            Assert.DoesNotContain("MenuCanvas", screen);
            Assert.Contains("ScoresLayout(Clone)/Message: \"Ann, your people will remember you as a young ruler.\"", screen);
            Assert.Contains(ScoresFirstButton + "/Label: \"Leave for the main menu\"", screen);
            game.Run("click " + ScoresFirstButton);
            game.Run("wait 4");

            Assert.Equal(Scenes.Menu, Engine.CurrentScene);
            Assert.Contains("GUICanvas/Content/NewGame [button on]", game.Screen);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void NewGameFromTheMenuStartsAtTurnOneWithTheSameBonuses()
    {
        using (var game = new TestGame())
        {
            game.Run("click GUICanvas/Content/NewGame");
            game.Run("click GUICanvas/StartBonus/BonusCanvas/SecondColumn/BonusView(Clone)#2");
            game.Run("click GUICanvas/StartBonus/BonusCanvas/Play");
            game.Run("wait 6");
            game.Run("click GUICanvas/EventDialog/Content/HorizontalLayout(Clone)/ButtonsGroup/DialogButton(Clone)#2");
            game.Run("wait 3");
            game.EndTurn();
            game.Run("click GUICanvas/Buttons/Menu");
            game.Run("wait 1");
            game.Run(Menu + "NewGame");
            game.Run("wait 1");
            Assert.Contains(ScoresFirstButton + "/Label: \"Start a new game\"", game.Screen);
            game.Run("click " + ScoresFirstButton);
            game.Run("wait 6");

            var gc = GameContext.Current;
            Assert.Equal(1, gc.Turn);
            Assert.True(gc.Bonuses["bonus_boats"].Selected);
            Assert.False(gc.Bonuses["bonus_tools"].Selected);
            Assert.Equal(43f, gc.ResourcesContext["food"].Count);
            Assert.Contains("Stats/TurnLabel: \"Turn 1\"", game.Screen);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void EscapeQueuesOneConfirmationAndItsYesShowsTheScores()
    {
        using (var game = TestGame.Playing())
        {
            game.Run("click GUICanvas/Buttons/Menu");
            game.Run("wait 1");
            // Pressed twice while the open menu holds the queue: one confirmation follows it.
            game.Run("key Escape");
            game.Run("key Escape");
            game.Run(Menu + "Continue");
            game.Run("wait 1");
            Assert.Contains("ConfirmationCanvas/Question: \"Leave the game?\"", game.Screen);
            game.Run("click GUICanvas/Confirmation/ConfirmationCanvas/No");
            game.Run("wait 1");
            Assert.DoesNotContain("ConfirmationCanvas", game.Screen);

            // Yes, with the menu closed, leads to the scores screen.
            game.Run("key Escape");
            game.Run("wait 1");
            game.Run("click GUICanvas/Confirmation/ConfirmationCanvas/Yes");
            game.Run("wait 1");
            Assert.Contains(ScoresFirstButton + "/Label: \"Leave for the main menu\"", game.Screen);
            Assert.Empty(Engine.Errors);
        }
    }
}
