using UnityEngine;

/// <summary>
/// The flying airplanes "Prefabs/Airplanes/<Plane>": body, aircraft, model, two braked wheels and the plane's flight numbers.
/// </summary>
public static class AirplanePrefabs
{
    public static void Register()
    {
        Add("Cub", 5f, 0.09f, 30f, false);
        Add("Glider", 0f, 0.03f, 18f, false);
        Add("Seaplane", 5f, 0.085f, 32f, true);
        Add("Amphibian", 5.5f, 0.09f, 32f, true);
        Add("Biplane", 6f, 0.09f, 30f, false);
        Add("Jet", 36f, 0.11f, 60f, false);
        Add("Racer", 9f, 0.08f, 40f, false);
    }

    /// <summary>
    /// thrust (m/s² at full throttle) / drag (1/s) is the top speed; floats: may touch down gear up.
    /// </summary>
    private static void Add(string plane, float thrust, float drag, float liftOffSpeed, bool floats)
    {
        Player.Prefab("Prefabs/Airplanes/" + plane, () =>
        {
            GameObject go = new GameObject(plane);
            go.AddComponent<Rigidbody>().mass = 1000f;
            go.AddComponent<Aircraft>();
            Airplane airplane = go.AddComponent<Airplane>();
            GameObject model = new GameObject("Model");
            model.transform.SetParent(go.transform, false);
            Player.Set(airplane, "_model", model);
            Player.Set(airplane, "_thrust", thrust);
            Player.Set(airplane, "_drag", drag);
            Player.Set(airplane, "_liftOffSpeed", liftOffSpeed);
            Player.Set(airplane, "_floats", floats);
            for (int i = 0; i < 2; i++)
            {
                GameObject wheel = new GameObject("Wheel" + i);
                wheel.transform.SetParent(go.transform, false);
                wheel.AddComponent<WheelCollider>();
                wheel.AddComponent<WheelBrake>();
            }
            return go;
        });
    }
}
