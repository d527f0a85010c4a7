/*
 * Start resets the player with the prefs file path and registers every scene and prefab builder.
 * It then loads "Hangar" and runs one frame. Run splits a line on spaces into a command and its
 * arguments. "frames", "send", "tap" and "tilt" act on the game, "show" returns a text dump of an
 * object, and anything else logs a warning. Every command except "show" returns an empty string.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// The host's part: sets the engine stand-in going with the scene builders and plays host events, one a line.
/// </summary>
public static class Host
{
    public static void Start(string prefsFile)
    {
        Player.Reset(prefsFile);
        // The builders are registered before LoadLevel, so the "Hangar" builder from
        // HangarScene.Register exists when the scene loads.
        HangarScene.Register();
        MissionScene.Register();
        FreeFlightScene.Register();
        AirplanePrefabs.Register();
        Application.LoadLevel("Hangar");
        Player.Frame();
    }

    /// <summary>
    /// Runs one host event (see README). Returns what `show` prints.
    /// </summary>
    public static string Run(string line)
    {
        string[] p = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        // A blank line, or one with only spaces, returns an empty string.
        if (p.Length == 0)
        {
            return string.Empty;
        }
        switch (p[0])
        {
            case "frames":
                // If an argument is missing or not a number, p[1] or the parse throws, and Run
                // does not catch it.
                Player.Frames(int.Parse(p[1]));
                break;
            case "send":
                // Tries GameObject.Find first and falls back to Player.Find.
                GameObject target = GameObject.Find(p[1]) ?? Player.Find(p[1]);
                if (target == null || p[2] == "onPaySuccess")
                {
                    Debug.LogWarning(target == null ? "No object " + p[1] : "Only the pay SDK answers a payment");
                    break;
                }
                // Words after the method name are rejoined with single spaces into one string
                // argument. For example, "send Shop buy coins 100" becomes SendMessage("buy",
                // "coins 100").
                target.SendMessage(p[2], p.Length > 3 ? string.Join(" ", p.Skip(3)) : null);
                break;
            case "tap":
                Player.Tap(F(p[1]), F(p[2]));
                break;
            case "tilt":
                Player.Tilt = new Vector3(F(p[1]), F(p[2]), F(p[3]));
                break;
            case "show":
                return Show(p[1]);
            default:
                Debug.LogWarning("Unknown host event: " + line);
                break;
        }
        return string.Empty;
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse with a dot on any system locale.
    /// </summary>
    private static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    private static string Show(string name)
    {
        GameObject go = Player.Find(name);
        if (go == null)
        {
            return name + " not found";
        }
        var text = new StringBuilder(name + (go.activeInHierarchy ? " active" : " inactive"));
        foreach (UILabel label in go.GetComponentsInChildren<UILabel>(true))
        {
            Transform t = label.transform;
            // Walks up from the label and stops either at the shown object or at the first object
            // that is not activeSelf. A label is listed only if every object between it and the
            // shown object is active. The shown object's own active flag is not checked here, and
            // labels with empty text are skipped.
            while (t != go.transform && t.gameObject.activeSelf)
            {
                t = t.parent;
            }
            if (t == go.transform && label.text.Length > 0)
            {
                text.Append("\n  ").Append(label.gameObject.name).Append(": ").Append(label.text);
            }
        }
        return text.ToString();
    }
}
