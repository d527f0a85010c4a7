/*
 * Instantiates an airplane prefab at a spawn point with the airplane's powerup, and swaps the
 * controller component for one of a requested type.
 */
using UnityEngine;

public class AirplaneSpawner : MonoBehaviour
{
    public Airplane SpawnAirplane(AirplaneData data, Transform spawnPoint)
    {
        GameObject go = (GameObject)Instantiate(data.Prefab, spawnPoint.position, spawnPoint.rotation);
        Airplane airplane = go.GetComponent<Airplane>();
        airplane.Powerup = data.PowerupData;
        return airplane;
    }

    public T SetControlType<T>(Airplane airplane) where T : AirplaneController
    {
        Destroy(airplane.GetComponent<AirplaneController>());
        return airplane.gameObject.AddComponent<T>();
    }
}
