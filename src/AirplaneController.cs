/*
 * Drives the Airplane on the same object. The HUD calls its public methods, which mostly set
 * Airplane fields directly. Each unpaused Update counts down the power-up, sets Boost from it, and
 * then calls Steer, which is empty here. Subclasses can override Steer and use SteerByTilt. Pause
 * freezes both the power-up timer and the steering.
 */
using UnityEngine;

/// <summary>
/// Drives its airplane: the HUD's controls through the calls below, the steering through Steer() each frame.
/// </summary>
public class AirplaneController : MonoBehaviour
{
    protected Airplane _airplane;

    private Vector3 _neutral;

    private bool _paused;

    private float _powerupTime;

    private void Awake()
    {
        _airplane = GetComponent<Airplane>();
        // Takes the device's tilt at startup as neutral.
        Calibrate();
    }

    private void Update()
    {
        if (!_paused)
        {
            _powerupTime -= Time.deltaTime;
            // Powerup is read only while the timer is positive.
            _airplane.Boost = _powerupTime > 0f ? _airplane.Powerup.SpeedFactor : 1f;
            Steer();
        }
    }

    protected virtual void Steer()
    {
    }

    protected void SteerByTilt(bool assisted)
    {
        // The tilt away from neutral is doubled, so half a unit of tilt already gives full input.
        // For example, an x offset of 0.3 gives Roll 0.6.
        Vector3 tilt = (Input.acceleration - _neutral) * 2f;
        _airplane.Assisted = assisted;
        _airplane.Pitch = Mathf.Clamp(tilt.y, -1f, 1f);
        _airplane.Roll = Mathf.Clamp(tilt.x, -1f, 1f);
    }

    public void SetThrottle(float value)
    {
        _airplane.Throttle = value;
    }

    public void SetRudder(float value)
    {
        _airplane.Rudder = value;
    }

    public void StartEngines()
    {
        _airplane.StartEngines();
    }

    public void StopEngines()
    {
        _airplane.StopEngines();
    }

    public void ActivateWheelsBrake()
    {
        _airplane.BrakesEnabled = true;
    }

    public void ReleaseWheelsBrake()
    {
        _airplane.BrakesEnabled = false;
    }

    public void TogglePowerUp()
    {
        // Ends an active power-up, or starts one for its full Duration.
        _powerupTime = _powerupTime > 0f ? 0f : _airplane.Powerup.Duration;
    }

    public void OpenLandingGear()
    {
        _airplane.LandingGearEnabled = true;
    }

    public void CloseLandingGear()
    {
        _airplane.LandingGearEnabled = false;
    }

    public void Calibrate()
    {
        _neutral = Input.acceleration;
    }

    public void Pause()
    {
        _paused = true;
    }

    public void Resume()
    {
        _paused = false;
    }
}
