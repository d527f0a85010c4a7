// Stand-in for NGUI's Localization: looks keys up in Resources/Localization.txt (lines `KEY,English text`).
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
    private static Dictionary<string, string> _texts;

    public static string Get(string key)
    {
        if (_texts == null)
        {
            _texts = new Dictionary<string, string>();
            TextAsset asset = Resources.Load<TextAsset>("Localization");
            foreach (string line in asset != null ? asset.text.Split('\n') : new string[0])
            {
                int comma = line.IndexOf(',');
                if (comma > 0)
                {
                    _texts[line.Substring(0, comma).Trim()] = line.Substring(comma + 1).TrimEnd('\r').Replace("\\n", "\n");
                }
            }
        }
        string text;
        return key != null && _texts.TryGetValue(key, out text) ? text : key;
    }
}
