/*
 * Spawns a set number of balloons at random points around this object. Each frame it removes every
 * balloon within pick distance of the airplane, and for each one adds to the user's balloon total
 * and raises EventBalloonAquired.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scatters balloons around itself; one is collected when the airplane passes near it.
/// </summary>
public class BalloonManager : MonoBehaviour
{
    [SerializeField]
    private GameObject _balloon;

    [SerializeField]
    private int _count = 10;

    [SerializeField]
    private float _area = 2000f;

    [SerializeField]
    private float _minHeight = 60f;

    [SerializeField]
    private float _maxHeight = 400f;

    [SerializeField]
    private float _pickDistance = 40f;

    public Action EventBalloonAquired;

    private List<GameObject> _loons = new List<GameObject>();

    private Airplane _airplane;

    public void PlaceLoonsRandom()
    {
        for (int i = 0; i < _count; i++)
        {
            // insideUnitCircle scaled by _area gives a horizontal offset of up to 2000 units by
            // default. Height is drawn separately between _minHeight and _maxHeight, so the
            // balloons fill a cylinder above the spawner.
            Vector2 place = UnityEngine.Random.insideUnitCircle * _area;
            Vector3 position = transform.position + new Vector3(place.x, UnityEngine.Random.Range(_minHeight, _maxHeight), place.y);
            _loons.Add(Instantiate(_balloon, position, Quaternion.identity) as GameObject);
        }
    }

    private void Update()
    {
        // The airplane is looked up lazily, and the frame in which it is found only caches it.
        if (_airplane == null)
        {
            _airplane = FindObjectOfType<Airplane>();
            return;
        }
        // Iterating backwards keeps the indices valid while items are removed.
        for (int i = _loons.Count - 1; i >= 0; i--)
        {
            if (Vector3.Distance(_loons[i].transform.position, _airplane.Position) < _pickDistance)
            {
                Destroy(_loons[i]);
                _loons.RemoveAt(i);
                App.User.TotalLoons++;
                EventBalloonAquired?.Invoke();
            }
        }
    }
}
