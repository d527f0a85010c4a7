/*
 * Rotates a HUD gauge needle to show a value and flashes an alert when speed is low. Init must run
 * first: it normalizes the axis, records the needle's starting rotation as the zero point, and
 * passes the gauge range to the cruise and danger speed helpers. SetNeedleValue then maps the
 * clamped value linearly onto the configured angle range and rotates from that starting pose.
 */
using UnityEngine;

public class HudInstrumentNeedle : MonoBehaviour
{
    [SerializeField]
    private float _minValue;

    [SerializeField]
    private float _minAngleDegrees;

    [SerializeField]
    private SpeedHelper _cruiseSpeed;

    [SerializeField]
    private SpeedHelper _dangerSpeed;

    [SerializeField]
    private TweenAlpha _alertTween;

    [SerializeField]
    private float _maxValue = 1;

    [SerializeField]
    private float _maxAngleDegrees = 360;

    [SerializeField]
    private Vector3 _rotationAxis = Vector3.forward;

    private Quaternion _initialRotation = Quaternion.identity;

    public void Init()
    {
        _rotationAxis.Normalize();
        // Every later rotation starts from this pose, so the needle's placement in the scene
        // counts as the minimum angle.
        _initialRotation = gameObject.transform.localRotation;

        _cruiseSpeed.SetValues(App.User.SelectedAirplane, true, _maxValue, _minValue, _minAngleDegrees, _maxAngleDegrees);
        _dangerSpeed.SetValues(App.User.SelectedAirplane, false, _maxValue, _minValue, _minAngleDegrees, _maxAngleDegrees);
    }

    public void SetNeedleValue(float instrumentValue, float altitude)
    {
        // The alert plays only below the airplane's cruise start speed and above altitude 10;
        // otherwise it is reset and disabled so it can play from the start next time.
        if (instrumentValue < App.User.SelectedAirplane.CruiseSpeedStart && altitude > 10)
        {
            if (!_alertTween.enabled)
            {
                _alertTween.PlayForward();
            }
        }
        else
        {
            if (_alertTween.enabled)
            {
                _alertTween.ResetToBeginning();
                _alertTween.enabled = false;
            }
        }

        instrumentValue = Mathf.Clamp(instrumentValue, _minValue, _maxValue);

        // For example, with a range of 0 to 1 and angles of 0 to 360, a value of 0.25 gives 0.25
        // and a 90 degree turn.
        float relativeValue = (instrumentValue - _minValue) / (_maxValue - _minValue);
        relativeValue = Mathf.Clamp(relativeValue, 0, 1);

        float angle = _minAngleDegrees + ((_maxAngleDegrees - _minAngleDegrees) * relativeValue);

        // Resetting before Rotate keeps turns from adding up across frames.
        gameObject.transform.localRotation = _initialRotation;
        gameObject.transform.Rotate(_rotationAxis, angle);
    }
}
