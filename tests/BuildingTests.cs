using UnityEngine;
using Xunit;

/// <summary>
/// J21: buildings chosen in the buildings dialog, built by workers on the building card, cancelled.
/// </summary>
public class BuildingTests
{
    const string Canvas = "GUICanvas/Buildings/BuildingCanvas/";
    const string Granary = Canvas + "Scroll/Viewport/Content/BuildingView(Clone)#1";
    const string Forge = Canvas + "Scroll/Viewport/Content/BuildingView(Clone)#2";

    [Fact]
    public void AGranaryBuiltByTwoWorkersRunsItsLevelEventAndOffersTheNextLevel()
    {
        using (var game = TestGame.Playing())
        {
            var gc = GameContext.Current;
            gc.Techs["pottery"].Explored = true;
            game.Run("wait 3");
            // The pottery dialog's first choice opens the buildings dialog.
            game.Run("click GUICanvas/EventDialog/Content/TechLayout(Clone)/ButtonsGroup/DialogButton(Clone)#1");
            game.Run("wait 1");
            Assert.Contains("GUICanvas/Buildings/Available/Label: \"1\"", game.Screen);
            game.Run("click " + Granary);
            game.Run("click " + Canvas + "Build");
            game.Drag("GUICanvas/CardBox", "GUICanvas/CurrentBuilding", 2);
            game.Run("wait 1");
            Assert.Contains("GUICanvas/CurrentBuilding/TimeLabel/Label: \"2\"", game.Screen);
            Assert.Contains("GUICanvas/CurrentBuilding/WorkersCountLabel/Label: \"2/2\"", game.Screen);
            Assert.Contains("GUICanvas/CurrentBuilding/ProductionLabel/Label: \"<color=red>-2</color>\"", game.Screen);

            game.EndTurn(false);
            game.EndTurn(false);
            game.Run("wait 4");
            var granary = gc.Buildings["granary"];
            Assert.True(BuildingContext.GetLevel("granary_1").Builded);
            Assert.Null(gc.CurrentBuilding);
            Assert.Equal(1, granary.CurrentLevel);
            Assert.True(granary.CanBeBuilded);
            Assert.Contains("FullScreenCanvas/Text: \"" + LocalizationManager.Get("granary_1_picture", 5) + "\"", game.Screen);
            Assert.DoesNotContain("GUICanvas/CurrentBuilding/", game.Screen);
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
            Assert.False(forge.Build());
            Assert.Null(gc.CurrentBuilding);

            gc.StartBuilding(BuildingContext.GetLevel("granary_1"));
            game.Run("hover " + Forge);
            Assert.Contains(LocalizationManager.Get("ui_build_required", LocalizationManager.Get("ui_build_another_building_on_progress")), game.Screen);
            Assert.False(gc.Buildings["granary"].CanBeBuilded);

            game.Run("click " + Granary);
            Assert.Contains(Canvas + "Build/Label: \"" + LocalizationManager.Get("ui_build_cancel") + "\"", game.Screen);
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

            production.Count = 1;
            game.EndTurn();
            Assert.Equal(0, gc.CurrentBuilding.Progress);
            Assert.Equal(1f, production.Count);

            production.Count = 10;
            game.EndTurn();
            Assert.Equal(2, gc.CurrentBuilding.Progress);
            Assert.Equal(8f, production.Count);
            Assert.Contains("GUICanvas/CurrentBuilding/TimeLabel/Label: \"1\"", game.Screen);
        }
    }
}
