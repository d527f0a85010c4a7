/*
 * Flies the plane with a simple model in FixedUpdate. Each step splits the velocity into speed
 * along the nose and the remaining drift. It then moves the pitch and roll angles toward the
 * control inputs, turns the yaw, rebuilds the rotation and velocity, and picks a state from ground
 * contact, height and sink rate. Setting Crashed, making the body kinematic through Pause, or
 * starting a cutscene all halt the model. Only RestoreSnapshot brings it back from Crashed or a
 * cutscene. SetState raises EventStateChanged only when the state actually changes.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The flying airplane: a plain flight model over the ground y = 0, steered by its controller.
/// </summary>
public class Airplane : MonoBehaviour
{
    /// <summary>
    /// FixedUpdate compares states with &lt; and &gt;=. That makes GainAltitude to Landing the
    /// airborne range and anything before GainAltitude the ground states, so the order must be
    /// kept.
    /// </summary>
    public enum State
    {
        Landed,
        Taxing,
        Takeoff,
        GainAltitude,
        Flying,
        Landing,
        LandingReduceSpeed,
        Crashed
    }

    [SerializeField]
    private GameObject _model;

    [SerializeField]
    private float _thrust = 5f;

    [SerializeField]
    private float _drag = 0.09f;

    [SerializeField]
    private float _liftOffSpeed = 30f;

    [SerializeField]
    private float _maxPitch = 25f;

    [SerializeField]
    private float _maxRoll = 50f;

    [SerializeField]
    private float _turnRate = 40f;

    [SerializeField]
    private float _crashSinkSpeed = 6f;

    [SerializeField]
    private bool _floats;

    public Action<Airplane, State, State> EventStateChanged;

    public Action EventEnterDropZone;

    public Action EventExitDropZone;

    public Action<DropObject> EventObjectDropped;

    public bool SteerEnabled = true;

    public bool AileronEnabled = true;

    public bool RudderEnabled = true;

    public bool ElevatorEnabled = true;

    public bool LandingGearEnabled = true;

    public bool EnginesOn;

    public bool Assisted = true;

    public float Throttle;

    public float Pitch;

    public float Roll;

    public float Rudder;

    public float Boost = 1f;

    public PowerupData Powerup;

    private State _state;

    /// <summary>
    /// These hold the attitude in degrees. Positive _pitch means nose up, because FixedUpdate
    /// negates it in Quaternion.Euler.
    /// </summary>
    private float _pitch;

    private float _yaw;

    private float _roll;

    private bool _brakes;

    private bool _cutscene;

    public Aircraft Aircraft { get; private set; }

    public GameObject Model
    {
        get { return _model; }
    }

    public Vector3 Position
    {
        get { return transform.position; }
    }

    public bool BrakesEnabled
    {
        get { return _brakes; }
        set
        {
            _brakes = value;
            // Applies to every WheelBrake child, including inactive ones.
            foreach (WheelBrake wheelBrake in GetComponentsInChildren<WheelBrake>(true))
            {
                wheelBrake.Controller.Button = value;
            }
        }
    }

    private void Awake()
    {
        Aircraft = GetComponent<Aircraft>();
        SetAttitude(transform.rotation);
        // The brakes start on.
        BrakesEnabled = true;
    }

    public State GetCurrentState()
    {
        return _state;
    }

    public float GetRelativeAltitude()
    {
        // Height equals y, because the ground is the plane y = 0.
        return transform.position.y;
    }

    public void StartEngines()
    {
        EnginesOn = true;
    }

    public void StopEngines()
    {
        EnginesOn = false;
    }

    public void Pause()
    {
        rigidbody.isKinematic = true;
    }

    public void Resume()
    {
        rigidbody.isKinematic = false;
    }

    public void RestoreSnapshot(AirplaneSnapshot snapshot)
    {
        Resume();
        _cutscene = false;
        transform.position = snapshot.Position;
        SetAttitude(snapshot.Rotation);
        // The velocity points along the snapshot's nose. A position above y = 0 restores Flying,
        // and anything else restores Landed.
        rigidbody.velocity = snapshot.Rotation * Vector3.forward * snapshot.Speed;
        SetState(snapshot.Position.y > 0f ? State.Flying : State.Landed);
    }

    public void StartCutseneState(Transform start, Transform end, float duration)
    {
        _cutscene = true;
        transform.position = start.position;
        transform.rotation = Quaternion.LookRotation(end.position - start.position);
        // Sets the velocity needed to cover start to end in the given duration. For example, 200 m
        // over 4 s gives 50 m/s. FixedUpdate skips the flight model until RestoreSnapshot clears
        // _cutscene.
        rigidbody.velocity = (end.position - start.position) / duration;
    }

    public void DropObject(int count, float interval)
    {
        StartCoroutine(Drop(count, interval));
    }

    private IEnumerator Drop(int count, float interval)
    {
        for (int i = 0; i < count; i++)
        {
            DropObject drop = new GameObject("DropObject").AddComponent<DropObject>();
            drop.transform.position = transform.position;
            // Each drop inherits the plane's current velocity. A count of 0 drops nothing.
            drop.Velocity = rigidbody.velocity;
            EventObjectDropped?.Invoke(drop);
            yield return new WaitForSeconds(interval);
        }
    }

    private void SetAttitude(Quaternion rotation)
    {
        Vector3 euler = rotation.eulerAngles;
        // DeltaAngle maps 0 to 360 into -180 to 180. For example, euler.x = 350 gives -10, so
        // _pitch is 10 (nose up).
        _pitch = -Mathf.DeltaAngle(0f, euler.x);
        _yaw = euler.y;
        _roll = -Mathf.DeltaAngle(0f, euler.z);
        transform.rotation = rotation;
    }

    private void SetState(State state)
    {
        State previous = _state;
        if (state != previous)
        {
            _state = state;
            Debug.Log("Airplane: " + previous + " -> " + state);
            EventStateChanged?.Invoke(this, previous, state);
        }
    }

    private void FixedUpdate()
    {
        if (_state == State.Crashed || rigidbody.isKinematic || _cutscene)
        {
            return;
        }
        float dt = Time.deltaTime;
        Vector3 position = transform.position;
        Vector3 velocity = rigidbody.velocity;
        // The velocity component along the nose is the flight speed, and whatever remains is
        // drift.
        float speed = Vector3.Dot(velocity, transform.forward);
        Vector3 drift = velocity - transform.forward * speed;
        bool ground = position.y < 0.001f;
        // Touching ground from GainAltitude, Flying or Landing is a crash if the plane sinks
        // faster than _crashSinkSpeed. It is also a crash if the gear is up on a plane that does
        // not float. Otherwise the touch starts LandingReduceSpeed.
        if (ground && _state >= State.GainAltitude && _state <= State.Landing)
        {
            if (velocity.y < -_crashSinkSpeed || !(LandingGearEnabled || _floats))
            {
                transform.position = new Vector3(position.x, 0f, position.z);
                rigidbody.velocity = Vector3.zero;
                SetState(State.Crashed);
                return;
            }
            SetState(State.LandingReduceSpeed);
        }
        float pitch = ElevatorEnabled ? Pitch : 0f;
        float roll = AileronEnabled ? Roll : 0f;
        float rudder = RudderEnabled ? Rudder : 0f;
        float turn = _turnRate * dt;
        // In assisted mode, the angle moves toward input times the maximum at _turnRate degrees
        // per second. Unassisted, the input is a rate added to the angle. For example, with
        // _turnRate 40, dt 0.02 and Pitch 0.5, the angle steps 0.8° toward 12.5°.
        _pitch = Mathf.Clamp(Assisted ? Mathf.MoveTowards(_pitch, pitch * _maxPitch, turn) : _pitch + pitch * turn, -_maxPitch, _maxPitch);
        _roll = Mathf.Clamp(Assisted ? Mathf.MoveTowards(_roll, roll * _maxRoll, turn) : _roll + roll * turn, -_maxRoll, _maxRoll);
        if (ground)
        {
            transform.position = new Vector3(position.x, 0f, position.z);
            _roll = 0f;
            // On the ground, roll is zeroed and pitch cannot go below 0. Pitch stays at 0 until
            // speed reaches _liftOffSpeed.
            _pitch = Mathf.Clamp(_pitch, 0f, speed < _liftOffSpeed ? 0f : _maxPitch);
            // Roll input also steers on the ground. Steering scales up linearly to full strength
            // at 5 m/s.
            _yaw += ((SteerEnabled ? Roll : 0f) + rudder) * 30f * Mathf.Clamp01(speed / 5f) * dt;
            // Braking slows the plane by 5 m/s², and rolling without brakes by 0.5 m/s².
            speed = Mathf.MoveTowards(speed, 0f, (_brakes ? 5f : 0.5f) * dt);
            drift = Vector3.zero;
        }
        else
        {
            // Uses the coordinated turn rate g·tan(roll)/speed, with speed floored at 10, plus
            // 10°/s per unit of rudder. For example, a 30° roll at speed 40 gives about 8.1°/s.
            _yaw += (Mathf.Tan(_roll * Mathf.Deg2Rad) * 9.81f / Mathf.Max(speed, 10f) * Mathf.Rad2Deg + rudder * 10f) * dt;
            // Gravity acts in full at speed 0 and fades out as speed approaches _liftOffSpeed. At
            // half lift-off speed it is 0.75 × 9.81 ≈ 7.4 m/s². Drift is then damped by 20% per
            // second.
            drift.y -= 9.81f * (1f - Mathf.Clamp01(speed * speed / (_liftOffSpeed * _liftOffSpeed))) * dt;
            drift *= 1f - 0.2f * dt;
        }
        transform.rotation = Quaternion.Euler(-_pitch, _yaw, -_roll);
        // The speed change is thrust minus drag minus gravity along the nose. Level at full
        // throttle, it settles where _thrust = _drag × speed, for example 5 / 0.09 ≈ 56 m/s.
        speed += ((EnginesOn ? Throttle * Boost * _thrust : 0f) - _drag * speed - 9.81f * transform.forward.y) * dt;
        // Clamping at 0 keeps the plane from rolling backward.
        rigidbody.velocity = transform.forward * Mathf.Max(speed, 0f) + drift;
        if (ground)
        {
            // During LandingReduceSpeed, the state holds until speed drops below 1.
            if (_state != State.LandingReduceSpeed || speed < 1f)
            {
                // For example, with _liftOffSpeed 30, speed 0.5 gives Landed, 10 gives Taxing and
                // 20 gives Takeoff.
                SetState(speed < 1f ? State.Landed : (speed < _liftOffSpeed * 0.5f ? State.Taxing : State.Takeoff));
            }
        }
        else if (position.y > 30f)
        {
            // Anything more than 30 m up counts as Flying.
            SetState(State.Flying);
        }
        else if (rigidbody.velocity.y < -0.5f && LandingGearEnabled)
        {
            // Below 30 m, sinking faster than 0.5 m/s with the gear down counts as a landing
            // approach.
            SetState(State.Landing);
        }
        else if (_state < State.GainAltitude || _state == State.LandingReduceSpeed)
        {
            // This case covers a low plane that is not sinking and is either just off the ground
            // or bouncing out of LandingReduceSpeed. Flying and Landing keep their state here.
            SetState(State.GainAltitude);
        }
    }
}
