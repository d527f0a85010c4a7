/*
 * Keeps the rain effect a fixed offset above the airplane or the main camera, whichever it was set
 * to follow.
 */
using UnityEngine;

public class Rain : MonoBehaviour
{
    [SerializeField]
    private Vector3 _offset = new Vector3(0f, 30f, 0f);

    private Transform _target;

    public void InitAirplaneRain(Airplane airplane)
    {
        _target = airplane.transform;
    }

    public void InitCameraRain()
    {
        _target = Camera.main.transform;
    }

    /// <summary>
    /// Runs in LateUpdate, so the target has already moved this frame before the rain follows it.
    /// </summary>
    private void LateUpdate()
    {
        if (_target != null)
        {
            transform.position = _target.position + _offset;
        }
    }
}
