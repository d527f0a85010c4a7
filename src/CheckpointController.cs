/*
 * Records an airplane snapshot whenever a CheckpointTrigger is first reached. When the scene has
 * no MissionController, it also records one every _autoInterval seconds of flight. _snapshots and
 * _passed grow in lockstep, so index i pairs a snapshot with its trigger, or with null for a timed
 * save. Init must run before Update does anything.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Saves the airplane where it reaches a checkpoint (in free flight, every few seconds of flight) and puts it back there.
/// </summary>
public class CheckpointController : MonoBehaviour
{
    [SerializeField] private float _autoInterval = 5f;
    public Action OnEnterCheckpoint;
    private Airplane _airplane;
    private CheckpointTrigger[] _triggers;
    private readonly List<CheckpointTrigger> _passed = new List<CheckpointTrigger>();
    private readonly List<AirplaneSnapshot> _snapshots = new List<AirplaneSnapshot>();
    private bool _auto;
    private float _autoTimer;

    public void Init(Airplane airplane)
    {
        _airplane = airplane;
        _triggers = FindObjectsOfType<CheckpointTrigger>();
        _auto = FindObjectOfType<MissionController>() == null;
    }

    public bool HasCheckpoint()
    {
        return _snapshots.Count > 0;
    }

    public CheckpointTrigger RestoreLastCheckPoint(int back)
    {
        // back counts from the newest save: 0 restores the last one and 1 the one before it. back
        // must be below the snapshot count.
        int i = _snapshots.Count - 1 - back;
        _airplane.RestoreSnapshot(_snapshots[i]);
        // Returns null when the restored save was a timed one.
        return _passed[i];
    }

    public CheckpointTrigger AutoRestore()
    {
        return RestoreLastCheckPoint(0);
    }

    private void Update()
    {
        if (_airplane == null)
        {
            return;
        }
        foreach (CheckpointTrigger trigger in _triggers)
        {
            if (!_passed.Contains(trigger) && trigger.IsReached(_airplane.Position))
            {
                Save(trigger);
                OnEnterCheckpoint?.Invoke();
            }
        }
        // The timer counts down only while flying. It starts at 0, so the first timed save happens
        // on the first flying frame.
        if (_auto && _airplane.GetCurrentState() == Airplane.State.Flying && (_autoTimer -= GameTime.DeltaTime) < 0f)
        {
            _autoTimer = _autoInterval;
            Save(null);
        }
    }

    private void Save(CheckpointTrigger trigger)
    {
        AirplaneSnapshot snapshot = new AirplaneSnapshot();
        snapshot.Position = _airplane.Position;
        snapshot.Rotation = _airplane.transform.rotation;
        // Airspeed in knots is divided by 1.94384 knots per metre per second, so the snapshot
        // stores metres per second.
        snapshot.Speed = _airplane.Aircraft.GetAirspeedKnots() / 1.94384f;
        _snapshots.Add(snapshot);
        _passed.Add(trigger);
    }
}
