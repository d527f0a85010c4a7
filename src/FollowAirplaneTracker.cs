/*
 * Sorts the distance from a follower to its target into bands: Ok inside [min, max], TooClose or
 * TooFar in the tolerance margins, and Fail beyond them.
 */
using UnityEngine;

/// <summary>
/// Keeps the follower between MinDistance and MaxDistance of its target; past the tolerances the target is lost.
/// </summary>
public class FollowAirplaneTracker
{
    public enum State
    {
        Ok,
        TooClose,
        TooFar,
        Fail
    }

    private Transform _self;
    private Transform _target;

    private float _min;
    private float _max;

    private float _toleranceNear;
    private float _toleranceFar;

    public FollowAirplaneTracker(Transform self, Transform target, float minDistance, float maxDistance, float toleranceNear, float toleranceFar)
    {
        _self = self;
        _target = target;
        _min = minDistance;
        _max = maxDistance;
        _toleranceNear = toleranceNear;
        _toleranceFar = toleranceFar;
    }

    public State Calculate(out float distance)
    {
        distance = Vector3.Distance(_self.position, _target.position);
        // Example with min 50, max 300, near 30 and far 300: 10 fails, 40 is TooClose, 200 is Ok,
        // 450 is TooFar and 700 fails.
        if (distance < _min - _toleranceNear || distance > _max + _toleranceFar)
        {
            return State.Fail;
        }
        if (distance < _min)
        {
            return State.TooClose;
        }
        return distance > _max ? State.TooFar : State.Ok;
    }

    public Vector3 GetTargetPosition()
    {
        return _target.position;
    }
}
