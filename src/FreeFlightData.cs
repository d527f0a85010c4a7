using UnityEngine;

/// <summary>
/// A region's free flight: balloon and mission rewards, and the stars needed to unlock it.
/// </summary>
public class FreeFlightData : MissionData
{
    [SerializeField] private int _balloonReward;
    [SerializeField] private int _balloonXpReward;
    [SerializeField] private int _missionXpReward;
    [SerializeField] private int _starsNeeded;

    public int BalloonReward { get { return _balloonReward; } }
    public int BalloonXpReward { get { return _balloonXpReward; } }
    public int MissionXpReward { get { return _missionXpReward; } }
    public int StarsNeeded { get { return _starsNeeded; } }
}
