using System;

/// <summary>
/// An open free-flight objective kept while the player is away: its spot, its name, and
/// whether it was running.
/// </summary>
[Serializable]
public class SavedObjective
{
    public string _from;

    public string _objective;

    public bool _active;
}
