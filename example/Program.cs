using System;
using UnityEngine;

/// <summary>
/// The game's host: it starts the first scene, then reads one command a line from standard input
/// and prints what the command shows, until quit, the end of input or the game's own Quit.
/// </summary>
public static class Program
{
    public static void Main()
    {
        var host = new Host();
        bool quit = false;
        Engine.Quit += () => quit = true;
        string line;
        while (!quit && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            try
            {
                Console.Write(host.Execute(line));
            }
            catch (Exception e)
            {
                var inner = e is System.Reflection.TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Console.WriteLine("error: " + inner.Message);
            }
        }
    }
}
