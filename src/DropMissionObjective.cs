/*
 * Counts objects dropped while the airplane is within ZoneRadius of the objective, measured
 * horizontally. IsDone, polled each frame, updates the zone state, raises the enter and exit
 * events when it changes, and unsubscribes once the count is reached.
 */
using UnityEngine;

/// <summary>
/// Drop NumberOfObjects over the zone around the objective; the airplane is told when it enters and leaves the zone.
/// </summary>
public class DropMissionObjective : MissionObjective
{
    public int NumberOfObjects = 3;
    public float DropsInterval = 0.3f;
    public float ZoneRadius = 200f;
    private int _dropped;
    private bool _inZone;

    public override bool IsProgressMission { get { return true; } }

    public override float GetProgress()
    {
        // Example: 2 of 3 drops gives about 0.67.
        return (float)_dropped / NumberOfObjects;
    }

    public override void Begin(Airplane airplane)
    {
        base.Begin(airplane);
        _dropped = 0;
        airplane.EventObjectDropped += ObjectDropped;
    }

    private void ObjectDropped(DropObject dropObject)
    {
        if (_inZone)
        {
            _dropped++;
        }
    }

    public override bool IsDone(Airplane airplane)
    {
        Vector3 d = airplane.Position - transform.position;
        // Height is ignored. Once all drops are counted the zone reads as left, so the exit event
        // fires before completion.
        bool inZone = _dropped < NumberOfObjects && new Vector2(d.x, d.z).magnitude < ZoneRadius;
        if (inZone != _inZone)
        {
            _inZone = inZone;
            (inZone ? airplane.EventEnterDropZone : airplane.EventExitDropZone)?.Invoke();
        }
        if (_dropped < NumberOfObjects)
        {
            return false;
        }
        airplane.EventObjectDropped -= ObjectDropped;
        return true;
    }
}
