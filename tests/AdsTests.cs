/*
 * Redirects standard error into a StringWriter, starts a game, then ends turns 2 through 10 and
 * records every turn during which the number of logged Appodeal.show( calls grew. The original
 * stream is restored in finally, so a failing assertion does not leave later tests writing into
 * the captured log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class AdsTests
{
    [Fact]
    public void AVideoAdShowsOnTheFifthTurnAndNotAgainWithinTenMinutes()
    {
        var log = new StringWriter();
        var stderr = Console.Error;
        Console.SetError(log);
        try
        {
            using (var game = new TestGame())
            {
                game.StartNewGame();
                Assert.Contains("Appodeal.initialize(", log.ToString());
                game.CloseDialogs();
                var adTurns = new List<int>();
                for (int turn = 2; turn <= 10; turn++)
                {
                    int shown = Shown(log);
                    game.EndTurn();
                    Assert.Equal(turn, GameContext.Current.Turn);
                    if (Shown(log) > shown)
                    {
                        adTurns.Add(turn);
                    }
                }
                // Before turn 15 only every fifth turn shows one, and turn 10 comes too soon.
                Assert.Equal(new[] { 5 }, adTurns);
            }
        }
        finally
        {
            Console.SetError(stderr);
        }
    }

    static int Shown(StringWriter log)
    {
        return Regex.Matches(log.ToString(), @"Appodeal\.show\(").Count;
    }
}
