using System;
using UnityEngine;

/// <summary>
/// The start of the game: starts the game server stand-in, loads the menu, then reads one player
/// action per line from standard input and prints what each one shows.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        GameServer server = Play.StartServer();
        try
        {
            Play.LoadMenu();
            string line;
            while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
            {
                string result = Play.Do(line);
                if (!string.IsNullOrEmpty(result))
                {
                    Console.WriteLine(result);
                    Console.Out.Flush();
                }
            }
        }
        finally
        {
            server.Dispose();
        }
        return 0;
    }
}
