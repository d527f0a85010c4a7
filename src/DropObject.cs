using UnityEngine;

/// <summary>
/// An object dropped from the airplane: it falls until it lies on the ground.
/// </summary>
public class DropObject : MonoBehaviour
{
    public Vector3 Velocity;

    private bool _landed;

    private void Update()
    {
        if (!_landed)
        {
            float dt = GameTime.DeltaTime;
            Velocity += Vector3.down * 9.81f * dt;
            transform.position += Velocity * dt;
            if (transform.position.y <= 0f)
            {
                transform.position = new Vector3(transform.position.x, 0f, transform.position.z);
                _landed = true;
            }
        }
    }
}
