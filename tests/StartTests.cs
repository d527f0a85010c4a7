using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class StartTests
{
    /// <summary>
    /// What the game logged since the last fresh start.
    /// </summary>
    public static readonly List<string> Log = new List<string>();

    static StartTests()
    {
        Application.logMessageReceived += (text, stack, type) => Log.Add(text);
    }

    public static int Logged(string text)
    {
        return Log.FindAll(text.Equals).Count;
    }

    /// <summary>
    /// A fresh start, with its own player preferences file.
    /// </summary>
    public static string Fresh()
    {
        string prefs = Path.GetTempFileName();
        Log.Clear();
        Host.Start(prefs);
        return prefs;
    }
}
