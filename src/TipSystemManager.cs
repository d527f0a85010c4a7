/*
 * Shows and hides tips after an optional delay. It uses a session list of tips currently on screen
 * and a persistent done flag per tip in player prefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tutorial tips, localized by name ("Tip" + name). A tip shown and then hidden is done, and a done tip is not
/// shown again. Nothing is shown while disabled.
/// </summary>
public static class TipSystemManager
{
    public static bool Enabled;

    private static readonly List<string> _shown = new List<string>();

    public static void ShowTip(string name, float delay)
    {
        // Enabled and the done state are checked when the delay ends, not when the tip is
        // requested.
        Later(delay, () =>
        {
            if (Enabled && !IsTipDone(name) && !_shown.Contains(name))
            {
                _shown.Add(name);
                Debug.Log("Tip: " + Localization.Get("Tip" + name));
            }
        });
    }

    public static void Hide(string name, float delay)
    {
        Later(delay, () =>
        {
            // Only a tip that is on screen is marked done; hiding one that was never shown changes
            // nothing.
            if (_shown.Remove(name))
            {
                PlayerPrefs.SetInt("TipDone" + name, 1);
                Debug.Log("Tip hidden: " + name);
            }
        });
    }

    public static bool IsTipDone(string name)
    {
        return PlayerPrefs.GetInt("TipDone" + name) == 1;
    }

    public static void Clear()
    {
        // Forgets the tips on screen without marking them done.
        _shown.Clear();
    }

    public static void Reset(string name)
    {
        // Deleting the done key lets the tip be shown again.
        PlayerPrefs.DeleteKey("TipDone" + name);
    }

    private static void Later(float delay, Action action)
    {
        if (delay <= 0f)
        {
            action();
        }
        else
        {
            // Runs as a coroutine on the App instance; WaitForSeconds counts scaled time.
            Framework.Singleton<App>.Instance.StartCoroutine(Wait(delay, action));
        }
    }

    private static IEnumerator Wait(float delay, Action action)
    {
        yield return new WaitForSeconds(delay);
        action();
    }
}
