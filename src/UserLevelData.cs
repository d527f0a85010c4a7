/*
 * Stores one user level's XP, rank, gold and lottery-ticket rewards and badge resource paths as a
 * ScriptableObject. It exposes them through read-only properties.
 */
using UnityEngine;

public class UserLevelData : ScriptableObject, ISerializationCallbackReceiver
{
    public int Xp { get { return _xp; } }
    public string Rank { get { return _rank; } }
    public int GoldReward { get { return _goldReward; } }
    public int LotteryTicketsReward { get { return _lotteryTicketsReward; } }

    /// <summary>
    /// Each access calls Resources.Load again. The as cast returns null when the asset is missing
    /// or is not a Texture2D.
    /// </summary>
    public Texture2D BigBadge { get { return Resources.Load(_bigBadgePath) as Texture2D; } }
    public Texture2D SmallBadge { get { return Resources.Load(_smallBadgePath) as Texture2D; } }

    [SerializeField] private int _xp;
    [SerializeField] private string _rank;
    [SerializeField, ReadOnly] private string _bigBadgePath;
    [SerializeField, ReadOnly] private string _smallBadgePath;
    [SerializeField] private int _goldReward;
    [SerializeField] private int _lotteryTicketsReward;

    public void OnBeforeSerialize()
    {
    }

    public void OnAfterDeserialize()
    {
    }
}
