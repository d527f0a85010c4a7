using System;
using UnityEngine;

/// <summary>
/// The saved part of a level: completed, stars earned, bonus XP paid.
/// </summary>
[Serializable]
public class LevelProgress
{
    public string Name;
    public bool Completed;
    public bool[] Stars = new bool[3];
    public bool XpAwarded;
}

/// <summary>
/// A playable level of a region: its number, its scene and the user's progress in it.
/// </summary>
public class LevelData : ScriptableObject
{
    [SerializeField] private int _number;
    [SerializeField] private string _scene;

    public LevelProgress State { get; set; } = new LevelProgress();
    public int Number { get { return _number; } }
    public string Scene { get { return _scene; } }
    public bool IsCompleted { get { return State.Completed; } }

    public int NumberOfStars
    {
        get { return Array.FindAll(State.Stars, s => s).Length; }
    }

    public void Win(bool star1, bool star2, bool star3)
    {
        State.Completed = true;
        State.XpAwarded = true;
        State.Stars[0] |= star1;
        State.Stars[1] |= star2;
        State.Stars[2] |= star3;
    }
}
