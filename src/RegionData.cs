/*
 * Exposes the region's serialized levels as a LevelList, which is built on first access and
 * cached, along with its free flight and unlock data. The unlocked flag changes only through
 * Unlock; nothing here checks the unlock level or the stars.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A region: its levels and free flight, and what unlocks it (a level, or else a number of stars).
/// </summary>
public class RegionData : ScriptableObject
{
    public class LevelList : List<LevelData>
    {
        public LevelList(IEnumerable<LevelData> levels) : base(levels)
        {
        }

        public int GetCompletedCount()
        {
            // Counts the levels whose IsCompleted is true; an empty region gives 0.
            return FindAll(l => l.IsCompleted).Count;
        }
    }

    [SerializeField] private int _number;
    [SerializeField] private string _title;
    [SerializeField] private LevelData[] _levels;
    [SerializeField] private FreeFlightData _freeFlight;
    [SerializeField] private LevelData _levelRequiredToUnlock;
    [SerializeField] private int _starsNeeded;
    [SerializeField] private bool _unlocked;

    private LevelList _levelList;

    public int Number { get { return _number; } }
    /// <summary>
    /// _title is a localization key, not display text.
    /// </summary>
    public string Title { get { return Localization.Get(_title); } }
    /// <summary>
    /// Built once from _levels, so later edits to the array are not seen by the cached list.
    /// </summary>
    public LevelList Levels { get { return _levelList ?? (_levelList = new LevelList(_levels)); } }
    public LevelData this[int index] { get { return Levels[index]; } }
    public FreeFlightData FreeFlight { get { return _freeFlight; } }
    public LevelData LevelRequiredToUnlock { get { return _levelRequiredToUnlock; } }
    public int StarsNeeded { get { return _starsNeeded; } }
    public bool IsUnlocked { get { return _unlocked; } }

    public void Unlock()
    {
        _unlocked = true;
    }
}
