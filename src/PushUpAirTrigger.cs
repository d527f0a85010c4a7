/*
 * Each frame, checks the airplane against an upward column around this object and raises the enter
 * or exit action only when that changes. While the airplane is inside, it is lifted.
 */
using System;
using UnityEngine;

/// <summary>
/// A column of rising air: the airplane inside (within the radius, below the top) is pushed up.
/// </summary>
public class PushUpAirTrigger : MonoBehaviour
{
    [SerializeField]
    private float _radius = 150f;

    [SerializeField]
    private float _height = 1500f;

    [SerializeField]
    private float _lift = 6f;

    public Action EventEnterAirCurrent;

    public Action EventExitAirCurrent;

    private Airplane _airplane;

    private bool _inside;

    private void Update()
    {
        if (_airplane == null)
        {
            // The airplane is found lazily, and the frame in which it is found does no check.
            _airplane = FindObjectOfType<Airplane>();
            return;
        }
        Vector3 offset = _airplane.Position - transform.position;
        // Distance is measured horizontally only, and any point lower than the top counts,
        // including points below the base.
        bool inside = new Vector2(offset.x, offset.z).magnitude < _radius && offset.y < _height;
        if (inside != _inside)
        {
            _inside = inside;
            (inside ? EventEnterAirCurrent : EventExitAirCurrent)?.Invoke();
        }
        if (inside)
        {
            // This adds a velocity change of _lift per second: 6 with a 0.02 step adds 0.12 upward
            // each frame.
            _airplane.rigidbody.AddForce(Vector3.up * _lift * GameTime.DeltaTime, ForceMode.VelocityChange);
        }
    }
}
