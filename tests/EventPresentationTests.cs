/*
 * Plays scripted dialogs and checks what they put on screen through game.Screen, a text dump whose
 * lines are object paths followed by a state tag such as [button on] or a quoted label. The tests
 * cover the opening tutorial dialogs, a locked trade choice, the overpopulation dialog, effect and
 * notification icons, the raiders battle won step by step, lost by retreat or over on its first
 * step, the scores screen shown on exit, and the land map the tutorial keeps locked. Functions
 * reads string globals of the shared functions event, such as the battle's outcome. Results are
 * asserted only after the waits that let queued dialogs and their effects run.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// What the event scripts show through UIProxy — dialogs and choices, icons, a battle,
/// the scores screen, button locks and tooltips, ExecuteInQueue (the full-screen picture is in
/// BuildingTests).
/// </summary>
public class EventPresentationTests
{
    /// <summary>
    /// Dialog paths are clones under the shared Content object; a suffix #n picks the n-th of
    /// several same-named siblings, as in the button groups.
    /// </summary>
    const string Content = "GUICanvas/EventDialog/Content/";
    const string Top = Content + "HorizontalLayout(Clone)/";
    const string War = Content + "WarLayout(Clone)/";
    const string Effect = "GUICanvas/Effects/ContentObject/EventIconView(Clone)";
    const string Notification = "GUICanvas/Notifications/ContentObject/EventIconView(Clone)";

    /// <summary>
    /// The battle leaves its result here as "won" or "lost", so it can be read after the dialog has
    /// closed.
    /// </summary>
    static string Functions(string name)
    {
        return GameContext.Current.Events["functions"].Get(name).String;
    }

    [Fact]
    public void TheTutorialDialogsAnswerTheirButtons()
    {
        using (var game = new TestGame())
        {
            game.StartNewGame();
            // Right after StartNewGame the welcome dialog is up, and the turn button's label asks
            // for it to be closed before the turn can end.
            Assert.Contains(Top + "Header: \"Welcome, ruler\"", game.Screen);
            Assert.Contains("GUICanvas/Buttons/Turn/Label: \"Close the dialog first\"", game.Screen);

            game.Run("click " + Top + "ButtonsGroup/DialogButton(Clone)#1");
            Assert.DoesNotContain(Top, game.Screen);
            game.Run("wait 6");
            // The map glided to the hills (as far as its edge allows), then the left-hand dialog came.
            Assert.True(Engine.FindByPath("Game/Map/Viewport/CellsContainer/NC8").transform.position.magnitude < 1);
            Assert.Contains(Content + "VerticalLayout(Clone)/Header: \"The fog\"", game.Screen);
            Assert.False(GameContext.Current.UIState.TurnButtonLocked);

            game.Run("click " + Content + "VerticalLayout(Clone)/ButtonsGroup/DialogButton(Clone)");
            game.Run("wait 1");
            Assert.DoesNotContain(Content + "VerticalLayout", game.Screen);
            // At this point in the tutorial the techs dialog's Explore button is still off.
            Assert.Contains("GUICanvas/Techs/TechCanvas/Explore [button off]", game.Screen);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void ALockedChoiceStaysShutAndAChoiceThatKeepsTheDialogHidesItItself()
    {
        using (var game = TestGame.Playing())
        {
            const string Tech = Content + "TechLayout(Clone)/ButtonsGroup/DialogButton(Clone)#";
            // 7 production before exploring; the asserted 2 afterwards leave too little for the
            // choice that costs 3.
            GameContext.Current.ResourcesContext["production"].Count = 7;
            game.Explore(1);
            // 2 production left: trading the jars (-3) is locked.
            Assert.Contains(Tech + "1 [button on]", game.Screen);
            Assert.Contains(Tech + "2 [button off]", game.Screen);

            game.Run("click " + Tech + "1");
            game.Run("wait 2");
            // The first choice adds 10 food to the 33 present and finishes tech_pottery, and its
            // dialog closes without a separate close button.
            Assert.Equal(33 + 10, GameContext.Current.ResourcesContext["food"].Count);
            Assert.DoesNotContain(Content + "TechLayout", game.Screen);
            Assert.Equal(EventState.Finished, GameContext.Current.Events["tech_pottery"].State);
            Assert.Contains("GUICanvas/Buildings/BuildingCanvas/Build [button off]", game.Screen);
        }
    }

    [Fact]
    public void TheOverpopulationDialogShowsTwoFrescosAndSendsPeopleAway()
    {
        using (var game = TestGame.Playing())
        {
            const string Raid = Content + "RaidLayout(Clone)/";
            // Four added workers bring the population to 7 against room for 6, which brings up the
            // overpopulation dialog after the wait.
            for (int i = 0; i < 4; i++)
            {
                game.Run("click GUICanvas/Population/AddWorker");
            }
            game.Run("wait 2");
            Assert.Contains(Raid + "Message: \"7 people live in a city made for 6.\"", game.Screen);
            var layout = Engine.FindByPath(Raid.TrimEnd('/')).GetComponent<TwoFrescLayout>();
            // The HD variant, for a 1080 pixel high screen.
            Assert.Equal("fresc_tents_hd", layout.SecondFresc.sprite.name);

            // The first button sends the extra person away, so the population is back to 6 and the
            // dialog closes.
            game.Run("click " + Raid + "ButtonsGroup/DialogButton(Clone)#1");
            game.Run("wait 1");
            Assert.Equal(6, GameContext.Current.Population);
            Assert.DoesNotContain(Raid, game.Screen);
        }
    }

    [Fact]
    public void EffectAndNotificationIconsAnswerTheirClicks()
    {
        using (var game = TestGame.Playing())
        {
            // What honouring the sun in the cults dialog starts (CultTests).
            GameContext.Current.RunEvent("cult_sun");
            game.Run("wait 2");
            Assert.Contains(Effect + "/Tooltip/Text: \"The sun blesses the fields: +2 food each turn.\"", game.Screen);

            // Clicking the effect icon hides its tooltip and opens a dialog with the blessing's
            // details and the turns it has left.
            game.Run("click " + Effect);
            game.Run("wait 2");
            Assert.DoesNotContain(Effect + "/Tooltip", game.Screen);
            Assert.Contains(Top + "Message: \"The fields give 2 more food each turn. Turns left: 3.\"", game.Screen);
            game.Run("click " + Top + "ButtonsGroup/DialogButton(Clone)");
            game.Run("wait 1");

            // Ending turn 1 brings rain and a notification icon; clicking it removes the icon from
            // both the screen and NotificationIcons, while the effect icon stays.
            game.EndTurn();
            Assert.Contains(Notification + "/Tooltip/Text: \"It is raining.\"", game.Screen);
            game.Run("click " + Notification);
            game.Run("wait 2");
            Assert.DoesNotContain(Notification, game.Screen);
            Assert.Empty(GameContext.Current.NotificationIcons.Icons);
            Assert.Contains(Content + "NoFrescLayout(Clone)/Message: \"The rain waters the fields.\"", game.Screen);
            Assert.Contains(Effect, game.Screen);
        }
    }

    [Fact]
    public void AScriptDeletesItsNotificationWithoutAClick()
    {
        using (var game = TestGame.Playing())
        {
            game.EndTurn();
            Assert.Contains(Notification, game.Screen);

            // Calling the calendar's OnRainNotice handler directly removes the notification as the
            // script would, with no click involved.
            GameContext.Current.Events["calendar"].SafeCall("OnRainNotice");
            game.Run("wait 2");
            Assert.Empty(GameContext.Current.NotificationIcons.Icons);
            Assert.DoesNotContain(Notification, game.Screen);
        }
    }

    [Fact]
    public void TheRaidersBattleRunsToItsResult()
    {
        using (var game = TestGame.Playing())
        {
            game.ResearchPottery();
            // The second exploration brings the raiders, but their battle is held in the queue
            // behind the open techs dialog.
            game.Explore(2);
            // The battle waits in the queue until the techs dialog is closed.
            Assert.DoesNotContain(War, game.Screen);
            game.Run("click GUICanvas/Techs/TechCanvas/Close");
            game.Run("wait 2");
            Assert.Contains(War + "PlayerStrenght: \"10\"", game.Screen);
            Assert.Contains(War + "EnemyStrenght: \"8\"", game.Screen);
            Assert.Contains(War + "ChanceLabel: \"56%\"", game.Screen);
            Assert.Equal("battle", MusicController.instance.GetComponent<AudioSource>().clip.name);

            // The first button fights one round, which shows its message and lowers the strengths
            // to 8 and 5; the wait then lets the remaining rounds run.
            game.Run("click " + War + "ButtonsGroup/DialogButton(Clone)#1");
            Assert.Contains(War + "Message: \"Round 1: the lines clash.\"", game.Screen);
            Assert.Contains(War + "PlayerStrenght: \"8\"", game.Screen);
            Assert.Contains(War + "EnemyStrenght: \"5\"", game.Screen);
            game.Run("wait 3");
            // Three rounds: 10 - 6 and 8 - 9 (no less than 0) give losses of 6 and 8.
            Assert.Contains(War + "Header: \"Victory\"", game.Screen);
            Assert.Contains(War + "PlayerStrenght: \"6\"", game.Screen);
            Assert.Contains(War + "EnemyStrenght: \"8\"", game.Screen);
            Assert.Contains(War + "ChanceLabel: \"Losses\"", game.Screen);

            var food = GameContext.Current.ResourcesContext["food"].Count;
            game.Run("click " + War + "ButtonsGroup/DialogButton(Clone)");
            game.Run("wait 2");
            // Closing the result grants 10 food and records won; the battle music gives way to the
            // game track and the cults dialog's Honor button is on screen.
            Assert.Equal(food + 10, GameContext.Current.ResourcesContext["food"].Count);
            Assert.Equal("won", Functions("battle_outcome"));
            Assert.DoesNotContain(War, game.Screen);
            Assert.Contains("GUICanvas/Cults/CultCanvas/Honor", game.Screen);
            Assert.Equal("game", MusicController.instance.GetComponent<AudioSource>().clip.name);
        }
    }

    [Fact]
    public void RetreatingFromTheBattleHidesItAsLost()
    {
        using (var game = TestGame.Playing())
        {
            game.ResearchPottery();
            game.Explore(2);
            game.Run("click GUICanvas/Techs/TechCanvas/Close");
            game.Run("wait 2");
            game.Run("click " + War + "ButtonsGroup/DialogButton(Clone)#1");
            // After one round the unnumbered button, the retreat, is pressed before the rounds run
            // out; the outcome is lost, yet tech_bronze still finishes.
            game.Run("click " + War + "ButtonsGroup/DialogButton(Clone)");
            game.Run("wait 4");
            Assert.Equal("lost", Functions("battle_outcome"));
            Assert.DoesNotContain(War, game.Screen);
            // The fight sounds stop with the retreat.
            Assert.False(Engine.FindByPath("Game/Sound").GetComponent<AudioSource>().isPlaying);
            Assert.Equal(EventState.Finished, GameContext.Current.Events["tech_bronze"].State);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void ABattleOverOnItsFirstStepShowsOnlyItsResult()
    {
        using (var game = TestGame.Playing())
        {
            game.ResearchPottery();
            game.Explore(2);
            game.Run("click GUICanvas/Techs/TechCanvas/Close");
            game.Run("wait 2");
            // Two rounds already fought: the first step is the last.
            GameContext.Current.Events["tech_bronze"].DoString("rounds = 2");
            game.Run("click " + War + "ButtonsGroup/DialogButton(Clone)#1");
            game.Run("wait 0.1");
            Assert.Contains(War + "Header: \"Victory\"", game.Screen);
            Assert.Contains(War + "ButtonsGroup/DialogButton(Clone)/Label: \"" + LocalizationManager.Get("ui_close_button") + "\"", game.Screen);
            Assert.DoesNotContain(LocalizationManager.Get("ui_battle_step_back"), game.Screen);

            game.Run("click " + War + "ButtonsGroup/DialogButton(Clone)");
            game.Run("wait 2");
            Assert.Equal("won", Functions("battle_outcome"));
            Assert.DoesNotContain(War, game.Screen);
        }
    }

    [Fact]
    public void ExitShowsTheScoresOfTheQuestsThenTheMainMenu()
    {
        using (var game = TestGame.Playing())
        {
            const string Scores = Content + "ScoresLayout(Clone)/";
            const string Row = Scores + "QuestsContainer/ChallengeRow(Clone)#";
            game.ResearchPottery();
            // Exit from the game menu leads to the scores screen first, not straight to the main
            // menu.
            game.Run("click GUICanvas/Buttons/Menu");
            game.Run("wait 1");
            game.Run("click GUICanvas/GameMenu/MenuCanvas/Exit");
            game.Run("wait 2");
            game.Run("hover " + Scores + "Icon1");
            // Hovering the two icons puts their tooltips into the screen dump, where the asserts
            // below read them.
            game.Run("hover " + Scores + "ExtraIcon");

            Assert.DoesNotContain("MenuCanvas", game.Screen);
            Assert.Contains(Scores + "Message: \"Ann, your people will remember you as a young ruler.\"", game.Screen);
            // With pottery researched the first quest is Gold and scores +3, while quest 4 is
            // Missed and scores 0, giving 3 of 9.
            Assert.Contains(Scores + "Total: \"Total score: <color=green>3/9</color>\"", game.Screen);
            Assert.Contains(Row + "1/Name: \"Research pottery\"", game.Screen);
            Assert.Contains(Row + "1/Status: \"Gold\"", game.Screen);
            Assert.Contains(Row + "1/Score: \"<color=green>+3</color>\"", game.Screen);
            Assert.Contains(Row + "4/Status: \"Missed\"", game.Screen);
            Assert.Contains(Row + "4/Score: \"0\"", game.Screen);
            Assert.Contains(Scores + "Icon1/Tooltip/Text: \"<color=blue>Granaries</color>\\nStart with 5 more food.\"", game.Screen);
            Assert.Contains(Scores + "ExtraIcon/Tooltip/Text: \"Turns played: 1\"", game.Screen);
            Assert.Contains(Scores + "ButtonsGroup/DialogButton(Clone)#1/Label: \"Leave for the main menu\"", game.Screen);

            game.Run("click " + Scores + "ButtonsGroup/DialogButton(Clone)#1");
            // The leave button moves the game to the Menu scene, with its NewGame button on.
            game.Run("wait 4");
            Assert.Equal(Scenes.Menu, Engine.CurrentScene);
            Assert.Contains("GUICanvas/Content/NewGame [button on]", game.Screen);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void TheTutorialLocksTheLandMapUntilItEndsAndThenShowsIt()
    {
        using (var game = TestGame.Playing())
        {
            // Hovering the turn button puts its tooltip on screen beside the locked land map
            // button and its own tooltip.
            game.Run("hover GUICanvas/Buttons/Turn");
            Assert.Contains("GUICanvas/Buttons/Egypt [button off]", game.Screen);
            Assert.Contains("GUICanvas/Buttons/Egypt/Tooltip/Text: \"The land map opens after your first two turns.\"", game.Screen);
            Assert.Contains("GUICanvas/Buttons/Turn/Label: \"First turn\"", game.Screen);
            Assert.Contains("GUICanvas/Buttons/Turn/Tooltip/Text: \"Ends the turn: the workers gather, and the year goes by.\"", game.Screen);

            game.EndTurn();
            // The second turn is ended with false so that its dialog stays up, to be answered by
            // the click below.
            game.EndTurn(false);
            Assert.Contains("GUICanvas/Buttons/Egypt [button on]", game.Screen);
            game.Run("click " + Top + "ButtonsGroup/DialogButton(Clone)#1");
            game.Run("wait 3");
            // The dialog's first button switches to the land map, where another dialog introduces
            // it.
            Assert.Same(GameContext.Current.Egypt, GameContext.Current.GetCurrentMapContext());
            Assert.Contains(Content + "NoFrescLayout(Clone)/Header: \"The land\"", game.Screen);

            // Queued by ExecuteInQueue behind the dialog: back to the city once it is closed.
            game.Run("click " + Content + "NoFrescLayout(Clone)/ButtonsGroup/DialogButton(Clone)");
            game.Run("wait 1");
            Assert.Same(GameContext.Current.City, GameContext.Current.GetCurrentMapContext());
            // Once the tutorial ends, the turn button's label key is ui_end_turn instead of the
            // first-turn label.
            Assert.Equal("ui_end_turn", GameContext.Current.UIState.TurnButtonKey);
            Assert.Empty(Engine.Errors);
        }
    }
}
