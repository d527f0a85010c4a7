using UnityEngine;

/// <summary>
/// A checkpoint of a mission: reached when the airplane comes within its radius.
/// </summary>
public class CheckpointTrigger : MonoBehaviour
{
    [SerializeField] private float _radius = 150f;

    public bool IsReached(Vector3 position)
    {
        return Vector3.Distance(position, transform.position) < _radius;
    }
}
