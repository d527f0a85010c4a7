using System;
using UnityEngine;

/// <summary>
/// The playable box around its object: reports when the target leaves it and when it comes back.
/// </summary>
public class MapBounds : MonoBehaviour
{
    [SerializeField] private Vector3 _size = new Vector3(20000f, 8000f, 20000f);
    public Action EventOutOfBounds;
    public Action EventBackToBounds;
    private Transform _target;

    private bool _outside;

    public void SetTarget(Transform target)
    {
        _target = target;
    }

    private void Update()
    {
        if (_target == null)
        {
            return;
        }
        Vector3 d = _target.position - transform.position;
        bool outside = Mathf.Abs(d.x) > _size.x / 2f || Mathf.Abs(d.y) > _size.y / 2f || Mathf.Abs(d.z) > _size.z / 2f;
        if (outside != _outside)
        {
            _outside = outside;
            (outside ? EventOutOfBounds : EventBackToBounds)?.Invoke();
        }
    }
}
