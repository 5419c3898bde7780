/*
 * Builds Lua events from inline scripts, registers them in the game model's event map, and lets
 * the event controller run them as turns end. Each test covers one stage: waiting on CanWeStart, a
 * single Begin, Step counting Duration down, IsEnded overriding Duration, End and the follow-ups
 * returned by Next, logged errors from the checks, and a finished event being dropped from the map
 * and loaded again. Script is the shared setup, and every test starts from TestGame.Playing, so a
 * game is already running.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The life cycle of a Lua event — CanWeStart, Begin, Step and Duration, IsEnded, End, Next,
/// and unloading — run by the game's event controller over a played game.
/// </summary>
public class EventLifeCycleTests
{

    /// <summary>
    /// An event with this script, known to the game as a loaded event would be. It is kept loaded,
    /// so that its globals can be read after it has finished.
    /// </summary>
    static GameEvent Script(string id, string text)
    {
        // The appended CanBeUnloaded returning false keeps the event in the map after it finishes;
        // the unloading test relies on this to tell a kept event from tech_pottery, which is
        // dropped.
        var e = new GameEvent(id, text + "\nfunction CanBeUnloaded() return false end");
        e.InitEvent();
        GameModelProvider.GetGameModel().AllEvents.map[id] = e;
        return e;
    }

    static double Number(GameEvent e, string name)
    {
        // Reads a Lua global as a double; for example begun after one Begin reads as 1.
        return e.Get(name).Number;
    }

    [Fact]
    public void AnEventWaitsForCanWeStartAndBeginsOnce()
    {
        using (var game = TestGame.Playing())
        {
            var e = Script("probe", @"
                begun = 0
                function CanWeStart() return GC.Turn > 1 end
                function Begin() begun = begun + 1 end
                function IsEnded() return false end");
            GameContext.Current.RunEvent("probe");
            game.Run("wait 1");
            // On turn 1 CanWeStart returns false, so the event waits and Begin has not run; after
            // EndTurn the turn is 2 and the event starts.
            Assert.Equal(EventState.Waiting, e.State);
            Assert.Equal(0, Number(e, "begun"));

            game.EndTurn();
            Assert.Equal(EventState.Run, e.State);
            Assert.Equal(1, Number(e, "begun"));
            Assert.True(GameEventController.Instance.IsEventActive("probe"));

            // Queued again while it runs: nothing happens. Asking whether it could start leaves it running.
            GameContext.Current.RunEvent("probe");
            game.Run("wait 1");
            Assert.Equal(1, Number(e, "begun"));
            // CanRunEvent is only a query here; the asserts after it show that it leaves the
            // running event in Run.
            Assert.True(GameContext.Current.CanRunEvent("probe"));
            Assert.Equal(EventState.Run, e.State);
        }
    }

    [Fact]
    public void StepsCountTheDurationDownThenEndRunsAndNextQueuesTheFollowUp()
    {
        using (var game = TestGame.Playing())
        {
            var e = Script("probe", @"
                steps = 0
                ended = false
                function Begin() Duration = 2 end
                function Step() steps = steps + 1 end
                function End() ended = true end
                function Next() return { 'probe_next' } end");
            var next = Script("probe_next", "begun = false\nfunction Begin() begun = true end");
            GameContext.Current.RunEvent("probe");
            game.Run("wait 1");
            // Begin set Duration to 2; each ended turn calls Step and lowers Duration by one, so
            // it runs 2, 1, then reaches 0 and the event finishes.
            Assert.Equal(2, e.Duration);

            game.EndTurn();
            Assert.Equal(1, Number(e, "steps"));
            Assert.Equal(1, e.Duration);
            Assert.Equal(EventState.Run, e.State);
            Assert.False(next.Get("begun").Boolean);

            // Without an IsEnded function the event ends once Duration is down to 0.
            game.EndTurn();
            Assert.Equal(2, Number(e, "steps"));
            Assert.Equal(EventState.Finished, e.State);
            Assert.True(e.Get("ended").Boolean);
            // After End has run, the finished event reports -1 as its Duration, and Next's
            // probe_next has begun.
            Assert.Equal(-1, e.Duration);
            Assert.True(GameContext.Current.WasEventEnded("probe"));
            Assert.False(GameEventController.Instance.IsEventActive("probe"));
            Assert.True(next.Get("begun").Boolean);
        }
    }

    [Fact]
    public void IsEndedKeepsAnEventRunningUntilItSaysSo()
    {
        using (var game = TestGame.Playing())
        {
            var e = Script("probe", "done = false\nfunction IsEnded() return done end");
            GameContext.Current.RunEvent("probe");
            game.Run("wait 1");
            game.EndTurn();
            // IsEnded returning false keeps the event running after Duration is spent; setting
            // done from C# lets the next turn's check end it.
            Assert.Equal(EventState.Run, e.State);

            e.Set("done", true);
            game.EndTurn();
            Assert.Equal(EventState.Finished, e.State);
        }
    }

    [Fact]
    public void ScriptErrorsInTheChecksAreLoggedAndLetTheEventGo()
    {
        using (var game = TestGame.Playing())
        {
            var e = Script("probe", @"
                function CanWeStart() error('no start') end
                function IsEnded() error('no end') end");
            GameContext.Current.RunEvent("probe");
            game.Run("wait 1");
            // A throwing CanWeStart does not leave the event waiting: it goes to Finished at once,
            // and both errors appear in the log.
            Assert.Equal(EventState.Finished, e.State);
            Assert.Contains(Engine.Errors, m => m.Contains("Exception in CanWeStart() function of probe event!"));
            Assert.Contains(Engine.Errors, m => m.Contains("Exception in IsEnded() function of probe event!"));
        }
    }

    [Fact]
    public void AFinishedUnreferencedEventIsUnloadedAndComesBackFresh()
    {
        using (var game = TestGame.Playing())
        {
            var kept = Script("probe", "");
            GameContext.Current.RunEvent("probe");
            game.ResearchPottery();
            var map = GameModelProvider.GetGameModel().AllEvents.map;
            Assert.Equal(EventState.Finished, map["tech_pottery"].State);
            Assert.True(map["tech_pottery"].Get("done").Boolean);
            Assert.Equal(EventState.Finished, kept.State);

            // The contexts that referenced them are gone once collected.
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            game.EndTurn();
            Assert.Null(map["tech_pottery"]);
            Assert.Same(kept, map["probe"]);

            // Reading through Events loads the script again from scratch, so done is false and
            // bonus_food is not set.
            var reloaded = GameContext.Current.Events["tech_pottery"];
            Assert.Equal(EventState.NotRunned, reloaded.State);
            Assert.False(reloaded.Get("done").Boolean);
            Assert.Null(reloaded.Get("bonus_food"));
        }
    }
}
