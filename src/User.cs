/*
 * Holds the player's serializable save state. Init must run after loading: it builds the regions,
 * reapplies the saved unlocked region numbers, and binds each level and free flight to its saved
 * progress by name. This shares the progress objects between the level assets and the saved list.
 * XP changes check for a level-up, and OnBeforeSerialize writes the regions' unlocked numbers back
 * before saving.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's saved state: coins, XP, balloons, owned and selected airplane, level progress and unlocked regions.
/// </summary>
[Serializable]
public class User : ISerializationCallbackReceiver
{
    private const string StartPlane = "Cub";

    public Action<int> EventLevelUP;

    public int SoftCurrency;
    public int TotalLoons;
    public bool HasCompletedMission;

    [SerializeField] private int _xp;
    [SerializeField] private string _selectedAirplane = StartPlane;
    [SerializeField] private Inventory _inventory = new Inventory();
    [SerializeField] private List<LevelProgress> _levels = new List<LevelProgress>();
    [SerializeField] private List<int> _unlockedRegions = new List<int>();

    private Regions _regions;

    public int XP
    {
        get { return _xp; }
        set
        {
            // The level is read before and after the change, so a gain of several levels pays one
            // reward and fires one event. LevelData is read after _xp is set, so the reward is the
            // new level's.
            int level = Level;
            _xp = value;
            if (Level > level)
            {
                SoftCurrency += LevelData.GoldReward;
                if (EventLevelUP != null)
                {
                    EventLevelUP(Level);
                }
            }
        }
    }

    public int Level
    {
        // Counts the thresholds reached: thresholds 0, 100 and 250 with 120 XP give level 2.
        get { return Array.FindAll(UserLevels, l => _xp >= l.Xp).Length; }
    }

    /// <summary>
    /// Level 0 and level 1 both map to the first entry.
    /// </summary>
    public UserLevelData LevelData { get { return UserLevels[Mathf.Max(0, Level - 1)]; } }

    /// <summary>
    /// Loaded from resources on each access.
    /// </summary>
    private static UserLevelData[] UserLevels { get { return Resources.LoadAll<UserLevelData>("UserLevels"); } }

    public bool VideoRewardAvailable { get; set; }

    public Regions Regions { get { return _regions; } }
    public Inventory Inventory { get { return _inventory; } }

    public AirplaneData SelectedAirplane
    {
        get { return Airplane(_selectedAirplane); }
        set { _selectedAirplane = value.name; }
    }

    public void Init()
    {
        _regions = new Regions();
        foreach (RegionData region in _regions)
        {
            if (_unlockedRegions.Contains(region.Number))
            {
                region.Unlock();
            }
            // The free flight is added to the level list so its progress is saved the same way.
            foreach (LevelData level in new List<LevelData>(region.Levels) { region.FreeFlight })
            {
                LevelProgress saved = _levels.Find(p => p.Name == level.name);
                if (saved != null)
                {
                    // The saved object replaces the level's state, so later progress updates the
                    // saved list too.
                    level.State = saved;
                }
                else
                {
                    // A level without saved progress registers its own state under its name.
                    level.State.Name = level.name;
                    _levels.Add(level.State);
                }
            }
        }
        // Selection starts on the last unlocked region.
        _regions.Selected = _regions.Top;
        _inventory.Add(Airplane(StartPlane));
    }

    public int TotalStars()
    {
        int stars = 0;
        foreach (RegionData region in _regions)
        {
            foreach (LevelData level in region.Levels)
            {
                // Only the regions' levels are counted; free flight stars are not.
                stars += level.NumberOfStars;
            }
        }
        return stars;
    }

    public void UnlockAllAirplanes()
    {
        foreach (AirplaneData airplane in Resources.LoadAll<AirplaneData>("Airplanes"))
        {
            _inventory.Add(airplane);
        }
    }

    public void UnlockAirplane(string name)
    {
        _inventory.Add(Airplane(name));
    }

    private static AirplaneData Airplane(string name)
    {
        return Resources.Load<AirplaneData>("Airplanes/" + name);
    }

    public void OnBeforeSerialize()
    {
        // Rebuilt from scratch from IsUnlocked, so the saved numbers match the live regions.
        _unlockedRegions.Clear();
        foreach (RegionData region in _regions)
        {
            if (region.IsUnlocked)
            {
                _unlockedRegions.Add(region.Number);
            }
        }
    }

    /// <summary>
    /// Left empty because the saved data is bound to the region assets in Init instead.
    /// </summary>
    public void OnAfterDeserialize()
    {
    }
}
