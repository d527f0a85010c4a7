// Stand-in for UnityFS's aircraft camera: keeps Camera.main behind and above its target on the target's heading.
using UnityEngine;

public class AircraftCamera : MonoBehaviour
{
    public Transform Target;

    public Vector3 Offset = new Vector3(0f, 4f, -15f);

    public void Reset()
    {
        if (Target != null)
        {
            Transform view = Camera.main.transform;
            view.position = Target.position + Quaternion.Euler(0f, Target.eulerAngles.y, 0f) * Offset;
            view.LookAt(Target);
        }
    }

    private void Update()
    {
        Reset();
    }
}
