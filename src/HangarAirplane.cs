using UnityEngine;

/// <summary>
/// An airplane shown in the hangar, with the camera zoom range that suits its size.
/// </summary>
public class HangarAirplane : MonoBehaviour
{
    [SerializeField]
    private float _cameraDistanceMax;

    [SerializeField]
    private float _cameraDistanceMin;

    public float CameraDistanceMax
    {
        get { return _cameraDistanceMax; }
    }

    public float CameraDistanceMin
    {
        get { return _cameraDistanceMin; }
    }

    private void Awake()
    {
        Debug.Log("Hangar airplane spawned: " + name);
    }
}
