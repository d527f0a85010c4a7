/*
 * Loads every region asset from the Regions resources folder once and tracks the selected region
 * and level. Setting SelectedLevel also selects the region that holds that level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The user's regions in order, the selected one and its selected level.
/// </summary>
public class Regions : IEnumerable<RegionData>
{
    private readonly RegionData[] _regions = Resources.LoadAll<RegionData>("Regions");
    private LevelData _selectedLevel;

    public RegionData this[int index] { get { return _regions[index]; } }

    public RegionData Selected { get; set; }

    public LevelData SelectedLevel
    {
        get { return _selectedLevel; }
        set
        {
            _selectedLevel = value;
            foreach (RegionData region in _regions)
            {
                // Matches by level or by free flight. If nothing matches, Selected keeps its old
                // value, and with several matches the last one wins.
                if (region.Levels.Contains(value) || region.FreeFlight == value)
                {
                    Selected = region;
                }
            }
        }
    }

    public RegionData Top
    {
        // Returns the last unlocked region in array order, or null when none is unlocked.
        get { return System.Array.FindLast(_regions, r => r.IsUnlocked); }
    }

    public IEnumerator<RegionData> GetEnumerator()
    {
        return ((IEnumerable<RegionData>)_regions).GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
