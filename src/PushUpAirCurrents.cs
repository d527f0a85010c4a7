/*
 * Scatters or removes every child air-current trigger, inactive ones included, around this object.
 */
using UnityEngine;

/// <summary>
/// The rising air currents (child PushUpAirTriggers) that only gliders use.
/// </summary>
public class PushUpAirCurrents : MonoBehaviour
{
    [SerializeField]
    private float _area = 1500f;

    public void PlaceCurrentsRandom()
    {
        foreach (PushUpAirTrigger current in GetComponentsInChildren<PushUpAirTrigger>(true))
        {
            // Picks a random point in a circle of radius _area on the ground plane; e.g. (0.5,
            // -0.2) gives an offset of 750 on x and -300 on z at the parent's height.
            Vector2 place = Random.insideUnitCircle * _area;
            current.transform.position = transform.position + new Vector3(place.x, 0f, place.y);
            current.gameObject.SetActive(true);
        }
    }

    public void DeactivateAllCurrents()
    {
        foreach (PushUpAirTrigger current in GetComponentsInChildren<PushUpAirTrigger>(true))
        {
            current.gameObject.SetActive(false);
        }
    }
}
