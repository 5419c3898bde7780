using UnityEngine;
using Xunit;

/// <summary>
/// The in-game menu's new game through the scores screen, and the exit confirmation
/// (its exit to the main menu is in EventPresentationTests, with the scores screen).
/// </summary>
public class GameMenuTests
{
    const string Menu = "click GUICanvas/GameMenu/MenuCanvas/";
    const string ScoresFirstButton = "GUICanvas/EventDialog/Content/ScoresLayout(Clone)/ButtonsGroup/DialogButton(Clone)#1";

    [Fact]
    public void NewGameFromTheMenuStartsAtTurnOneWithTheSameBonuses()
    {
        using (var game = TestGame.Playing())
        {
            // Not the default choice of the second column: the boats instead of the tools.
            var gc = GameContext.Current;
            gc.Bonuses["bonus_boats"].Selected = true;
            gc.Bonuses["bonus_tools"].Selected = false;
            game.EndTurn();
            game.Run("click GUICanvas/Buttons/Menu");
            game.Run("wait 1");
            game.Run(Menu + "NewGame");
            game.Run("wait 1");
            Assert.Contains(ScoresFirstButton + "/Label: \"Start a new game\"", game.Screen);
            game.Run("click " + ScoresFirstButton);
            game.Run("wait 6");

            gc = GameContext.Current;
            Assert.Equal(1, gc.Turn);
            Assert.True(gc.Bonuses["bonus_boats"].Selected);
            Assert.False(gc.Bonuses["bonus_tools"].Selected);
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

            // Its close button leaves the player in the game.
            game.Run("click GUICanvas/EventDialog/Content/ScoresLayout(Clone)/ButtonsGroup/DialogButton(Clone)#2");
            game.Run("wait 1");
            Assert.DoesNotContain("ScoresLayout", game.Screen);
            Assert.Equal(Scenes.Game, Engine.CurrentScene);
            Assert.Empty(Engine.Errors);
        }
    }
}
