using UnityEngine;

/// <summary>
/// A radio message: a localized text shown for its duration; a looping one repeats until the radio is cleared.
/// </summary>
public class RadioMsg : ScriptableObject
{
    public string Message { get; private set; }

    public float Duration { get; private set; }

    public bool Loop { get; private set; }

    public bool RadarAlert { get; private set; }

    public void Init(string key, float duration, bool important, bool loop, bool silent, bool radarAlert)
    {
        Message = Localization.Get(key);
        Duration = duration;
        Loop = loop;
        RadarAlert = radarAlert;
    }
}
