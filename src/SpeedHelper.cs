using UnityEngine;

/// <summary>
/// A mark on the airspeed dial: the cruise mark at the plane's cruise speed, the danger mark at its top speed.
/// </summary>
public class SpeedHelper : MonoBehaviour
{
    public void SetValues(AirplaneData airplane, bool cruise, float maxValue, float minValue, float minAngle, float maxAngle)
    {
        float speed = cruise ? airplane.CruiseSpeedStart : airplane.CruiseSpeedEnd;
        float angle = minAngle + (maxAngle - minAngle) * Mathf.InverseLerp(minValue, maxValue, speed);
        transform.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);
    }
}
