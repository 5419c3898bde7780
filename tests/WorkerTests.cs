/*
 * Checks how workers are placed and removed. This covers cards dragged from the card box onto map
 * cells, the AddWorker and KillWorker buttons, cell capacity and fog, and the order in which a
 * shrinking population pulls workers back. It also covers cell tasks that fail at their deadline,
 * stand still without food, or are cancelled once emptied. The tests mix mouse commands sent
 * through TestGame with direct changes to GameContext, then read both the model and the described
 * screen.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Worker cards dragged onto cells, the worker buttons, and cell tasks (a task done: MapTests, the
/// scouts back from the hills; the warrior buttons: WarriorTests).
/// </summary>
public class WorkerTests
{

    static string Cell(string id)
    {
        return "Game/Map/Viewport/CellsContainer/" + id;
    }

    /// <summary>
    /// The task the scripts give: one food per worker a turn, capacity 2.
    /// </summary>
    static CellTask Scouts(int complexity, int deadlineTurn)
    {
        // Each event id names the dialog raised when the task finishes, fails, is recalled or runs
        // short of food. The tests below read the headers of the failed, hungry and recalled ones.
        var task = new CellTask();
        task.Capacity = 2;
        task.Complexity = complexity;
        task.DeadlineTurn = deadlineTurn;
        // This flag is what lets the last test cancel the task by dragging its only worker away.
        task.CancelableWhenEmpty = true;
        task.FinalEventId = "scouts_return";
        task.FailEventId = "scouts_lost";
        task.CancelEventId = "scouts_recalled";
        task.NotEnoughResourcesEventId = "scouts_hungry";
        task.SourceTypeId = "tasks";
        task.Prices["food"] = -1f;
        return task;
    }

    [Fact]
    public void DraggedCardsWorkTheCellsAndTheButtonsAddAndRemoveWorkers()
    {
        using (var game = TestGame.Playing())
        {
            var gc = GameContext.Current;
            var food = gc.ResourcesContext["food"];
            game.Drag("GUICanvas/CardBox", Cell("NC6"));
            // This card lands on the Turn button rather than a cell and places nobody, so NC6
            // keeps one worker and two citizens stay free.
            game.Drag("GUICanvas/CardBox", "GUICanvas/Buttons/Turn");
            game.Run("wait 1");

            Assert.Equal(1, gc.City.Cells["NC6"].WorkersCount);
            Assert.Contains(Cell("NC6") + "/Label/Text: \"1/3\"", game.Screen);
            Assert.Contains("ResourcePanelView_food/ProductivityLabel: \"+2\"", game.Screen);
            Assert.Contains("FreeWorkersCount/Label: \"2\"", game.Screen);

            // A productivity pushed below zero stops at zero, and so does the cell's output.
            gc.City.Cells["NC6"].CellResources["food"].Productivity = -1;
            Assert.Equal(0f, food.Production);
            // Set back to 2, so that the later food figures match the +2 seen earlier.
            gc.City.Cells["NC6"].CellResources["food"].Productivity = 2;

            float foodBefore = food.Count;
            // AddWorker takes WorkerPrice food at once and raises the population from 3 to 4.
            game.Run("click GUICanvas/Population/AddWorker");
            Assert.Equal(4, gc.Population);
            Assert.Equal(foodBefore - gc.WorkerPrice, food.Count);
            // The population drops back to 3 while free workers still read 2. The citizen removed
            // was therefore a free one, and NC6 kept its worker.
            game.Run("click GUICanvas/Population/KillWorker");
            game.Run("wait 1");
            Assert.Equal(3, gc.Population);
            Assert.Contains("FreeWorkersCount/Label: \"2\"", game.Screen);

            // One food short of the price; the button turns off only after the next frame, hence
            // the wait.
            food.Count = gc.WorkerPrice - 1;
            game.Run("wait 1");
            Assert.Contains("GUICanvas/Population/AddWorker [button off]", game.Screen);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void ACellTakesNoMoreWorkersThanItsCapacityAndAFoggedOneNoneWithoutATask()
    {
        using (var game = TestGame.Playing())
        {
            var cells = GameContext.Current.City.Cells;
            // Three drops put only two workers on NC7. The third is refused, leaving one of the
            // three citizens free, and a direct AddWorker returns false as well.
            game.Drag("GUICanvas/CardBox", Cell("NC7"), 3);
            Assert.Equal(2, cells["NC7"].WorkersCount);
            Assert.Equal(1, GameContext.Current.Population - GameContext.Current.BusyWorkers);
            Assert.False(cells["NC7"].AddWorker());

            // NC8 has no task, so this drop is refused; the task tests below add a task there
            // first.
            game.Drag("GUICanvas/CardBox", Cell("NC8"));
            Assert.Equal(0, cells["NC8"].WorkersCount);

            // Dragging the worker icon moves it between cells, so NC7 falls to 1 and NC6 rises to
            // 1.
            game.Drag(Cell("NC7") + "/Worker", Cell("NC6"));
            Assert.Equal(1, cells["NC7"].WorkersCount);
            Assert.Equal(1, cells["NC6"].WorkersCount);
        }
    }

    [Fact]
    public void LoweringThePopulationReleasesCityWorkersFirstAndNeverBuilders()
    {
        using (var game = TestGame.Playing())
        {
            var gc = GameContext.Current;
            // Five citizens: one each on NC6, NC7 and EG2, and one builder set directly on the
            // granary.
            gc.Population = 5;
            gc.City.Cells["NC6"].AddWorker();
            gc.City.Cells["NC7"].AddWorker();
            gc.Egypt.Cells["EG2"].AddWorker();
            gc.StartBuilding(BuildingContext.GetLevel("granary_1"));
            gc.CurrentBuilding.WorkersCount = 1;

            // At 2, both city cells are emptied while EG2 and the builder keep theirs. At 0, EG2
            // empties too, but the builder stays even though no citizens are left.
            gc.Population = 2;
            Assert.Equal(0, gc.City.Cells["NC6"].WorkersCount);
            Assert.Equal(0, gc.City.Cells["NC7"].WorkersCount);
            Assert.Equal(1, gc.Egypt.Cells["EG2"].WorkersCount);

            gc.Population = 0;
            Assert.Equal(0, gc.Egypt.Cells["EG2"].WorkersCount);
            Assert.Equal(1, gc.CurrentBuilding.WorkersCount);
        }
    }

    [Fact]
    public void ATaskPastItsDeadlineFailsWithoutProgressAndStopsEating()
    {
        using (var game = TestGame.Playing())
        {
            var gc = GameContext.Current;
            var hills = gc.City.Cells["NC8"];
            // The deadline is the current turn, so the next turn end fails the task. It is removed
            // with progress 0, its worker is released, and food production returns to 0.
            // EndTurn(false) leaves the dialog open so its header can be read.
            var task = hills.AddTask(Scouts(5, gc.Turn));
            hills.AddWorker();

            game.EndTurn(false);
            Assert.Equal(0, hills.TasksCount);
            Assert.Equal(0, task.Progress);
            Assert.Equal(0, hills.WorkersCount);
            Assert.Equal(0f, gc.ResourcesContext["food"].Production);
            Assert.Contains("Header: \"" + LocalizationManager.Get("scouts_lost_header") + "\"", game.Screen);
        }
    }

    [Fact]
    public void AnUnfedTaskStandsStillAndOneLeftEmptyIsCancelled()
    {
        using (var game = TestGame.Playing())
        {
            var gc = GameContext.Current;
            var hills = gc.City.Cells["NC8"];
            // Unlike the task above, this one with deadline 0 is expected to survive the turn end.
            var task = hills.AddTask(Scouts(5, 0));
            game.Run("wait 1");
            game.Drag("GUICanvas/CardBox", Cell("NC8"));
            // With no food in store, the turn end leaves progress at 0, keeps the task in place
            // and raises the hungry dialog.
            gc.ResourcesContext["food"].Count = 0;

            game.EndTurn(false);
            Assert.Equal(0, task.Progress);
            Assert.Equal(1, hills.TasksCount);
            Assert.Contains("Header: \"" + LocalizationManager.Get("scouts_hungry_header") + "\"", game.Screen);
            game.Run("click GUICanvas/EventDialog/Content/HorizontalLayout(Clone)#1/ButtonsGroup/DialogButton(Clone)");
            game.Run("wait 1");

            // Taking the only worker back to the card box empties the task. Because it is
            // cancelable when empty, it is removed and the recalled dialog opens.
            game.Drag(Cell("NC8") + "/Worker", "GUICanvas/CardBox");
            game.Run("wait 1");
            Assert.Equal(0, hills.TasksCount);
            Assert.Contains("Header: \"" + LocalizationManager.Get("scouts_recalled_header") + "\"", game.Screen);
        }
    }
}
