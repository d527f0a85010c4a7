using System;
using System.IO;

/// <summary>
/// Starts the game at the hangar and reads host events from standard input, one a line.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Host.Start(args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json"));
        string line;
        while (!UnityEngine.Player.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string shown = Host.Run(line);
            if (shown.Length > 0)
            {
                Console.WriteLine(shown);
            }
        }
    }
}
