// Stand-in for UnityFS's aircraft component: instruments read off the rigidbody and transform, and its camera.
using UnityEngine;

public class Aircraft : MonoBehaviour
{
    [SerializeField]
    private AircraftCamera _aircraftCamera;

    public AircraftCamera AircraftCamera
    {
        get { return _aircraftCamera; }
    }

    public float GetAirspeedKnots()
    {
        return rigidbody.velocity.magnitude * 1.94384f;
    }

    public float GetRateOfClimbFPM()
    {
        return rigidbody.velocity.y * 196.85f;
    }

    public float GetHeadingDegrees()
    {
        return transform.eulerAngles.y;
    }

    public void ChangeCamera()
    {
        _aircraftCamera.Target = transform;
    }

    public void DisableAllCameras()
    {
        _aircraftCamera.Target = null;
    }
}
