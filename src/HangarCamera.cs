using UnityEngine;

/// <summary>
/// Looks at the hangar airplane from a distance kept within the plane's zoom range.
/// </summary>
public class HangarCamera : MonoBehaviour
{
    [SerializeField]
    private Transform _target;

    public float DistanceMax { get; set; }

    public float DistanceMin { get; set; }

    private void Awake()
    {
        DistanceMax = DistanceMin = Vector3.Distance(transform.position, _target.position);
    }

    private void LateUpdate()
    {
        Vector3 offset = transform.position - _target.position;
        transform.position = _target.position + offset.normalized * Mathf.Clamp(offset.magnitude, DistanceMin, DistanceMax);
        transform.LookAt(_target);
    }
}
