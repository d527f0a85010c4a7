using UnityEngine;

/// <summary>
/// A bonus star: collected once when the airplane flies within its radius.
/// </summary>
public class CollectableStar : MonoBehaviour
{
    [SerializeField] private float _radius = 60f;

    public bool Collect(Vector3 position)
    {
        if (!gameObject.activeSelf || Vector3.Distance(position, transform.position) >= _radius)
        {
            return false;
        }
        gameObject.SetActive(false);
        return true;
    }
}
