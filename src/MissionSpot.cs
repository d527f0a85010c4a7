/*
 * Tracks one landing spot against the airplane. Check raises LandedSpotEvent once when the
 * airplane is landed or taxiing within the radius, and LeaveSpotEvent once when it moves out
 * again. A coin spot reports Coin through CurrentType until ClearMission, and leaving the spot
 * re-arms it. RestoreObjectives reapplies saved free-flight objectives to the child objectives by
 * object name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A free-flight landing place; its objectives are its children. A coin spot pays until cleared.
/// </summary>
public class MissionSpot : MonoBehaviour
{
    public enum SpotPlaceType
    {
        Land,
        Water
    }

    public enum MissionType
    {
        None,
        Coin
    }

    [SerializeField]
    private Transform _airplaneSpawnPoint;

    [SerializeField]
    private SpotPlaceType _spotType;

    [SerializeField]
    private MissionType _missionType;

    [SerializeField]
    private float _radius = 200f;

    public Action<MissionSpot> LandedSpotEvent;

    public Action<MissionSpot> LeaveSpotEvent;

    private bool _cleared;

    private bool _landed;

    public Transform AirplaneSpawnPoint
    {
        get { return _airplaneSpawnPoint; }
    }

    public SpotPlaceType SpotType
    {
        get { return _spotType; }
    }

    public MissionType CurrentType
    {
        // A cleared spot reports None; the flag is reset when the airplane leaves the spot in
        // Check.
        get { return _cleared ? MissionType.None : _missionType; }
    }

    public void ClearMission()
    {
        _cleared = true;
    }

    public List<FreeFlightObjective> GetObjectives()
    {
        // Inactive children are skipped, so objectives deactivated earlier are not returned.
        return new List<FreeFlightObjective>(GetComponentsInChildren<FreeFlightObjective>(false));
    }

    public List<FreeFlightObjective> RestoreObjectives(List<SavedObjective> saved, FreeFlightController controller)
    {
        List<FreeFlightObjective> list = new List<FreeFlightObjective>();
        foreach (FreeFlightObjective objective in GetObjectives())
        {
            SavedObjective save = saved.Find(s => s._objective == objective.name);
            // Children with no saved entry are deactivated.
            objective.gameObject.SetActive(save != null);
            // A running objective is restarted through the controller, while a saved but idle one
            // is returned to the caller instead.
            if (save != null && save._active)
            {
                controller.StartObjective(objective);
            }
            else if (save != null)
            {
                list.Add(objective);
            }
        }
        return list;
    }

    public void Check(Airplane airplane)
    {
        // The airplane must be strictly closer than the radius: at exactly 200 with the default
        // radius it is not near.
        bool near = Vector3.Distance(airplane.Position, transform.position) < _radius;
        Airplane.State state = airplane.GetCurrentState();
        // _landed makes the event fire once per visit, even while the airplane stays landed across
        // many calls.
        if (!_landed && near && (state == Airplane.State.Landed || state == Airplane.State.Taxing))
        {
            _landed = true;
            LandedSpotEvent?.Invoke(this);
        }
        else if (_landed && !near)
        {
            // Leaving depends only on distance, not on state, and clears the coin mission so the
            // spot pays again on the next visit.
            _landed = false;
            _cleared = false;
            LeaveSpotEvent?.Invoke(this);
        }
    }
}
