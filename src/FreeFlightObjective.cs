/*
 * Describes one free-flight job: its target spot, localized description, reward and time limit.
 * The spot it starts from comes from the parent object. Begin restarts the countdown, and
 * RadioMessages builds radio messages from the stored keys.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A free-flight job offered at its parent spot: fly to MissionSpot and land there in time.
/// </summary>
public class FreeFlightObjective : MonoBehaviour
{
    [SerializeField]
    private MissionSpot _missionSpot;

    [SerializeField]
    private string _description;

    [SerializeField]
    private string[] _radioMessages;

    [SerializeField]
    private int _reward = 300;

    [SerializeField]
    private float _time = 300f;

    public float RemaningTime { get; set; }

    public int ProgressPartial { get; set; }

    public int ProgressTotal { get; set; }

    public MissionSpot MissionSpot
    {
        get { return _missionSpot; }
    }

    public MissionSpot From
    {
        // Read from the parent on every access, so the object needs a parent transform.
        get { return transform.parent.GetComponent<MissionSpot>(); }
    }

    public string Description
    {
        get { return Localization.Get(_description); }
    }

    public virtual bool IsProgressMission
    {
        get { return false; }
    }

    public int GetReward()
    {
        return _reward;
    }

    public virtual void Begin()
    {
        // Resets the countdown to the configured time each time the job starts; that time is 300
        // seconds unless set otherwise.
        RemaningTime = _time;
    }

    public List<RadioMsg> RadioMessages()
    {
        List<RadioMsg> list = new List<RadioMsg>();
        // Builds a new list of new RadioMsg objects on every call, one per key, in key order.
        foreach (string key in _radioMessages)
        {
            RadioMsg msg = ScriptableObject.CreateInstance<RadioMsg>();
            msg.Init(key, 10f, false, false, false, false);
            list.Add(msg);
        }
        return list;
    }
}
