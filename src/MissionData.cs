/*
 * Holds a mission level's configured rewards and reads its saved stars and XP flag from the
 * inherited progress. ApplyRewardForStar credits a star's coins to the user.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A mission level: its location, coin and XP rewards, the coins of each star, and the planes it features.
/// </summary>
public class MissionData : LevelData
{
    [SerializeField] private string _location;
    [SerializeField] private int _fixedReward;
    [SerializeField] private int _fixedXpReward;
    [SerializeField] private int _xpReward;
    [SerializeField] private int[] _starRewards = { 50, 100, 150 };
    [SerializeField] private List<AirplaneData> _missionAirplanes = new List<AirplaneData>();

    /// <summary>
    /// Localized on every read.
    /// </summary>
    public string Location { get { return Localization.Get(_location); } }
    public int FixedReward { get { return _fixedReward; } }
    public int FixedXpReward { get { return _fixedXpReward; } }
    public int XpReward { get { return _xpReward; } }
    public bool xpAwarded { get { return State.XpAwarded; } }
    public bool Star1IsCompleted { get { return State.Stars[0]; } }
    public bool Star2IsCompleted { get { return State.Stars[1]; } }
    public bool Star3IsCompleted { get { return State.Stars[2]; } }
    public List<AirplaneData> MissionAirplanes { get { return _missionAirplanes; } }

    public int ApplyRewardForStar(int star)
    {
        // star is a zero-based index into the star rewards. For example, 1 adds 100 coins with the
        // default values and returns 100; an index outside the array throws.
        App.User.SoftCurrency += _starRewards[star];
        return _starRewards[star];
    }
}
