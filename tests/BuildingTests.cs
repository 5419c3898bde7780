/*
 * Drives a TestGame with script commands (click, hover, wait, drag) and checks both the text dump
 * in game.Screen and GameContext state. Each test starts from TestGame.Playing and disposes the
 * game at the end. Tests that reach their end also require Engine.Errors to be empty, so a logged
 * error fails them even when the screen looks right.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Buildings chosen in the buildings dialog, built by workers on the building card, cancelled;
/// and the full-screen picture of a built level.
/// </summary>
public class BuildingTests
{
    const string Canvas = "GUICanvas/Buildings/BuildingCanvas/";
    /// <summary>
    /// The #n suffix picks among same-named BuildingView clones in list order. These tests rely on
    /// the granary being first and the forge second.
    /// </summary>
    const string Granary = Canvas + "Scroll/Viewport/Content/BuildingView(Clone)#1";
    const string Forge = Canvas + "Scroll/Viewport/Content/BuildingView(Clone)#2";

    [Fact]
    public void AGranaryBuiltByTwoWorkersShowsItsPictureAndOffersTheNextLevel()
    {
        using (var game = TestGame.Playing())
        {
            const string Picture = "GUICanvas/FullScreen/FullScreenCanvas/";
            var gc = GameContext.Current;
            game.Explore(1);
            // The pottery dialog's first choice opens the buildings dialog.
            game.Run("click GUICanvas/EventDialog/Content/TechLayout(Clone)/ButtonsGroup/DialogButton(Clone)#1");
            game.Run("wait 1");
            Assert.Contains("GUICanvas/Buildings/Available/Label: \"1\"", game.Screen);
            game.Run("click " + Granary);
            game.Run("click " + Canvas + "Build");
            // Dragging two cards from the card box onto the current building assigns two workers.
            // The labels below follow from that: 2/2 workers, 2 turns left, and -2 production a
            // turn.
            game.Drag("GUICanvas/CardBox", "GUICanvas/CurrentBuilding", 2);
            game.Run("wait 1");
            Assert.Contains("GUICanvas/CurrentBuilding/TimeLabel/Label: \"2\"", game.Screen);
            Assert.Contains("GUICanvas/CurrentBuilding/WorkersCountLabel/Label: \"2/2\"", game.Screen);
            Assert.Contains("GUICanvas/CurrentBuilding/ProductionLabel/Label: \"<color=red>-2</color>\"", game.Screen);

            game.EndTurn(false);
            game.EndTurn(false);
            // After two turns with two workers the granary is finished; the wait gives the
            // completion picture time to open before the checks.
            game.Run("wait 4");
            var granary = gc.Buildings["granary"];
            Assert.True(BuildingContext.GetLevel("granary_1").Builded);
            Assert.Null(gc.CurrentBuilding);
            Assert.Equal(1, granary.CurrentLevel);
            // Level 1 is built, so CanBeBuilded now refers to the next level being offered.
            Assert.True(granary.CanBeBuilded);
            Assert.DoesNotContain("GUICanvas/CurrentBuilding/", game.Screen);
            Assert.Contains(Picture + "Text: \"" + LocalizationManager.Get("granary_1_picture", 5) + "\"", game.Screen);
            Assert.True(Engine.FindByPath(Picture + "Text").transform.localPosition.y < 0);

            game.Run("click " + Picture + "Close");
            game.Run("wait 2");
            Assert.DoesNotContain(Picture, game.Screen);
            Assert.Contains("HorizontalLayout(Clone)#1/Header: \"" + LocalizationManager.Get("scouts_header") + "\"", game.Screen);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void ABuildingWaitsForItsTechsAndForTheOneInProgressUntilThatIsCancelled()
    {
        using (var game = TestGame.Playing())
        {
            var gc = GameContext.Current;
            var forge = gc.Buildings["forge"];
            string needsBronze = LocalizationManager.Get("ui_build_required",
                LocalizationManager.Get("ui_techs_in_requirements") + " " + LocalizationManager.Get(gc.Techs["bronze"].Name));
            game.Run("click GUICanvas/Buttons/Buildings");
            game.Run("wait 1");
            game.Run("hover " + Forge);
            Assert.Contains(needsBronze, game.Screen);
            game.Run("click " + Forge);
            Assert.Contains(Canvas + "Build [button off]", game.Screen);
            // Without the bronze tech, Build refuses and starts nothing, matching the disabled
            // Build button.
            Assert.False(forge.Build());
            Assert.Null(gc.CurrentBuilding);

            // Starting the granary directly, without the UI, makes the forge's tooltip give the
            // one-in-progress reason instead of the tech reason.
            gc.StartBuilding(BuildingContext.GetLevel("granary_1"));
            game.Run("hover " + Forge);
            Assert.Contains(LocalizationManager.Get("ui_build_required", LocalizationManager.Get("ui_build_another_building_on_progress")), game.Screen);
            Assert.False(gc.Buildings["granary"].CanBeBuilded);

            game.Run("click " + Granary);
            Assert.Contains(Canvas + "Build/Label: \"" + LocalizationManager.Get("ui_build_cancel") + "\"", game.Screen);
            // On the building in progress, the Build button is labelled as cancel, so this click
            // cancels it.
            game.Run("click " + Canvas + "Build");
            game.Run("wait 2");
            Assert.Null(gc.CurrentBuilding);
            Assert.Contains(LocalizationManager.Get("build_canceled_message", LocalizationManager.Get("bld_granary_name")), game.Screen);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void EachBuilderAddsOneATurnButNoneInATurnWithoutEnoughProduction()
    {
        using (var game = TestGame.Playing())
        {
            var gc = GameContext.Current;
            var production = gc.ResourcesContext["production"];
            gc.StartBuilding(BuildingContext.GetLevel("granary_1"));
            game.Drag("GUICanvas/CardBox", "GUICanvas/CurrentBuilding", 2);
            // A stock of 1 is below the 2 that two builders draw, as the -2 productivity label
            // shows. The next turn must add no progress, keep the stock at 1 and lock nothing.
            production.Count = 1;
            game.Run("wait 0.1");
            Assert.Contains("ResourcePanelView_production/ProductivityLabel: \"-2\"", game.Screen);

            game.EndTurn();
            Assert.Equal(0, gc.CurrentBuilding.Progress);
            Assert.Equal(1f, production.Count);
            Assert.False(gc.CurrentBuilding.Source.Locked);

            // Exactly enough stock: nothing is locked, and the stock reaches 0.
            production.Count = 2;
            game.EndTurn();
            // Two builders add one each, and the time label drops to one turn left.
            Assert.Equal(2, gc.CurrentBuilding.Progress);
            Assert.Equal(0f, production.Count);
            Assert.Contains("GUICanvas/CurrentBuilding/TimeLabel/Label: \"1\"", game.Screen);
        }
    }
}
