/*
 * Saves and loads games through the in-game menu's panel and through the F5 and F9 keys.
 * StartPlaying brings each game to the same known state; State joins nine values of the game into
 * one string, so a loaded game can be compared in full with the one that was saved, and with how
 * that game went on. Tests that need a restart create a second TestGame on the first one's
 * DataPath.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

/// <summary>
/// Save, load, delete, quicksave, quickload and autosave.
/// </summary>
public class SaveLoadTests
{
    /// <summary>
    /// Slot views are picked by index: on the Load panel #2 shows the quicksave, and #3 is the slot
    /// held by entry 0 of GetSaveMap.
    /// </summary>
    const string Slots = "GUICanvas/SaveLoad/Slots/SaveLoadView(Clone)";

    /// <summary>
    /// A new game with the welcome closed, the granary in progress, a builder on it and a worker
    /// on NC6.
    /// </summary>
    static void StartPlaying(TestGame game)
    {
        game.StartPlaying();
        // The first card dropped becomes a worker on NC6, and the second becomes the granary's
        // builder.
        GameContext.Current.StartBuilding(BuildingContext.GetLevel("granary_1"));
        game.Run("wait 1");
        game.Drag("GUICanvas/CardBox", "Game/Map/Viewport/CellsContainer/NC6");
        game.Drag("GUICanvas/CardBox", "GUICanvas/CurrentBuilding");
    }

    static string State()
    {
        // The values are joined with spaces, so two states are equal only when all nine values
        // agree.
        var gc = GameContext.Current;
        return string.Join(" ", gc.Turn, gc.Year, gc.ResourcesContext["food"].Count, gc.ResourcesContext["production"].Count,
            gc.BusyWorkers, gc.CurrentBuilding.BuildingLevel.ID, gc.CurrentBuilding.Progress, gc.CurrentBuilding.WorkersCount,
            gc.Events["globals"].Get("turns_played").Number);
    }

    static void OpenPanel(TestGame game, string button)
    {
        game.Run("click GUICanvas/Buttons/Menu");
        game.Run("wait 1");
        game.Run("click GUICanvas/GameMenu/MenuCanvas/" + button);
        game.Run("wait 1");
    }

    [Fact]
    public void SavedGameLoadsAsSavedAndGoesOnAlike()
    {
        using (var game = new TestGame())
        {
            StartPlaying(game);
            game.EndTurn();
            game.EndTurn();
            // Two turns after the start, the game is on turn 3, as the slot's label shows below.
            var saved = State();
            OpenPanel(game, "Save");
            game.Run("click " + Slots + "#3");
            game.Run("click GUICanvas/SaveLoad/SaveLoadButton");
            game.Run("wait 1");
            Assert.Contains(Slots + "#3/MainState/NameLabel: \"Ann\"", game.Screen);
            Assert.Contains(Slots + "#3/MainState/TurnLabel: \"3\"", game.Screen);
            Assert.Contains(Slots + "#3/MainState/PopulationLabel: \"3\"", game.Screen);
            game.Run("click GUICanvas/SaveLoad/Close");
            game.Run("click GUICanvas/GameMenu/MenuCanvas/Continue");
            game.Run("wait 1");
            game.EndTurn();
            // The state one turn after the save is recorded, so the loaded game can be checked to
            // play that same turn again.
            var next = State();
            game.EndTurn();
            Assert.Equal(5, GameContext.Current.Turn);

            OpenPanel(game, "Load");
            game.Run("click " + Slots + "#3");
            game.Run("wait 1");
            game.Run("click GUICanvas/SaveLoad/SaveLoadButton");
            // Loading reloads the scene, and the wait lets it finish before the state is read.
            game.Run("wait 8");

            Assert.Equal(saved, State());
            Assert.Contains("GUICanvas/Stats/TurnLabel: \"Turn 3\"", game.Screen);
            game.EndTurn();
            // The loaded game must play its next turn exactly as the saved game did.
            Assert.Equal(next, State());
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void SlotsAskBeforeOverwriteAndDeleteAndShowSpecialSavesOnlyToLoad()
    {
        using (var game = new TestGame())
        {
            StartPlaying(game);
            // A quicksave exists, yet the Save panel neither lists it nor lets Save work until a
            // slot is picked.
            game.Run("key F5");
            OpenPanel(game, "Save");
            Assert.DoesNotContain("Quicksave", game.Screen);
            Assert.Contains("GUICanvas/SaveLoad/SaveLoadButton [button off]", game.Screen);
            game.Run("click " + Slots + "#3");
            game.Run("click GUICanvas/SaveLoad/SaveLoadButton");
            game.Run("click GUICanvas/SaveLoad/Close");
            game.Run("click GUICanvas/GameMenu/MenuCanvas/Continue");
            game.Run("wait 1");
            game.EndTurn();
            OpenPanel(game, "Save");
            game.Run("click " + Slots + "#3");
            game.Run("click GUICanvas/SaveLoad/SaveLoadButton");
            // Slot #3 is already used, so saving asks before overwriting it.
            Assert.Contains("GUICanvas/SaveLoad/Confirmation/Message: \"Write over this save?\"", game.Screen);
            game.Run("click GUICanvas/SaveLoad/Confirmation/Yes");
            game.Run("wait 1");
            Assert.Contains(Slots + "#3/MainState/TurnLabel: \"2\"", game.Screen);
            // The file name is kept so the deletion can be checked in PlayerPrefs, where the save
            // is stored under that name.
            var file = GameStateController.GetSaveMap()[0].Filename;
            game.Run("click GUICanvas/SaveLoad/Close");

            game.Run("click GUICanvas/GameMenu/MenuCanvas/Load");
            game.Run("wait 1");
            Assert.Contains(Slots + "#2/MainState/NameLabel: \"Quicksave\"", game.Screen);
            game.Run("click " + Slots + "#3");
            game.Run("click GUICanvas/SaveLoad/Delete");
            Assert.Contains("GUICanvas/SaveLoad/Confirmation/Message: \"Delete this save?\"", game.Screen);
            game.Run("click GUICanvas/SaveLoad/Confirmation/Yes");
            game.Run("wait 1");
            // Deleting removes both the stored save and the slot's used flag, and leaves no slot
            // picked.
            Assert.False(PlayerPrefs.HasKey(file));
            Assert.False(GameStateController.GetSaveMap()[0].IsUsed);
            Assert.DoesNotContain(Slots + "#3/MainState", game.Screen);
            Assert.Contains("GUICanvas/SaveLoad/SaveLoadButton [button off]", game.Screen);

            // The quicksave chosen for loading is hidden from saving, and so is its choice.
            game.Run("click " + Slots + "#2");
            game.Run("click GUICanvas/SaveLoad/Close");
            game.Run("click GUICanvas/GameMenu/MenuCanvas/Save");
            game.Run("wait 1");
            Assert.Contains("GUICanvas/SaveLoad/SaveLoadButton [button off]", game.Screen);
        }
    }

    [Fact]
    public void QuickloadKeepsModelIdsSoCellsProduceOnceAndContextsReconnect()
    {
        using (var game = new TestGame())
        {
            StartPlaying(game);
            game.EndTurn();
            // The script's held variable keeps the NC6 cell, so after the quickloads it must still
            // be the same object that FindCell returns.
            GameContext.Current.Events["globals"].DoString("held = GC:FindCell('NC6')");
            game.Run("key F5");
            game.EndTurn(false);
            var next = State();
            // Each round quickloads and then quicksaves, so the second load reads a save written
            // by a game that was itself loaded.
            for (int i = 0; i < 2; i++)
            {
                game.Run("key F9");
                game.Run("wait 8");
                game.Run("key F5");
            }
            var gc = GameContext.Current;
            Assert.Same(gc.FindCell("NC6"), gc.Events["globals"].Get("held").ToObject());
            // A food production of 2 means the cells are counted once after the reloads, not once
            // for every load.
            Assert.Equal(2f, gc.ResourcesContext["food"].Production);
            Assert.NotNull(gc.CurrentBuilding.Source.Model);
            game.EndTurn(false);
            Assert.Equal(next, State());
            Assert.Empty(Engine.Errors);

            // A model given an id already taken stays out of the map, and collecting it leaves the owner there.
            var cell = Model.GetByID(gc.FindCell("NC6").ModelId);
            // Twin builds a second model with the cell's id in its own non-inlined method, so
            // nothing in this frame keeps it alive and the collection below can finalize it; the
            // cell must stay in the map afterwards.
            Twin(cell.ModelID);
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Assert.Same(cell, Model.GetByID(cell.ModelID));
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static void Twin(Guid id)
    {
        new Model().ModelID = id;
    }

    [Fact]
    public void AutosaveWaitsForTheTurnsSet()
    {
        using (var game = new TestGame())
        {
            game.Run("click GUICanvas/Content/Settings");
            game.Run("wait 1");
            game.Run("set GUICanvas/Settings/AutosaveSlider 2");
            StartPlaying(game);
            game.EndTurn();
            // The first turn writes an autosave of turn 2; the second turn and the wait leave it
            // at turn 2, so no autosave is made the next turn.
            Assert.Equal(2, GameStateController.GetSaveMap()[GameStateController.AUTOSAVE_KEY].Turn);
            game.EndTurn();
            game.Run("wait 10");
            Assert.Equal(2, GameStateController.GetSaveMap()[GameStateController.AUTOSAVE_KEY].Turn);
        }
    }

    [Fact]
    public void AQuickloadWhileATurnsEffectsPlayLeavesTheAutosaveAlone()
    {
        using (var game = new TestGame())
        {
            StartPlaying(game);
            game.Run("key F5");
            game.EndTurn();
            // The second turn is ended without waiting for its effects, so the quickload below
            // comes while they still play.
            game.EndTurn(false);
            Assert.True(EffectQueue.IsRunning);
            game.Run("key F9");
            game.Run("wait 8");
            // The game is back on the quicksave's turn 1, and the autosave from the first turn
            // still reads turn 2.
            Assert.Equal(1, GameContext.Current.Turn);
            Assert.Equal(2, GameStateController.GetSaveMap()[GameStateController.AUTOSAVE_KEY].Turn);
        }
    }

    [Fact]
    public void MenuLoadsASaveAfterARestart()
    {
        // The path outlives the first game, so the restarted one finds its saves.
        string dataPath;
        using (var game = new TestGame())
        {
            StartPlaying(game);
            game.EndTurn();
            game.Run("key F5");
            dataPath = game.DataPath;
        }
        using (var game = new TestGame(dataPath))
        {
            game.Run("click GUICanvas/Content/Load");
            game.Run("wait 1");
            // Slot #2 holds the quicksave made on turn 2.
            game.Run("click " + Slots + "#2");
            game.Run("wait 1");
            game.Run("click GUICanvas/SaveLoad/SaveLoadButton");
            game.Run("wait 8");
            Assert.Equal(Scenes.Game, Engine.CurrentScene);
            Assert.Equal(2, GameContext.Current.Turn);
            Assert.Equal("granary_1", GameContext.Current.CurrentBuilding.BuildingLevel.ID);
        }
    }
}
