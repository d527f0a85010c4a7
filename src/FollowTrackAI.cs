/*
 * Once Begin is called, moves its object along the polyline of Track points at Speed units per
 * game second. Pause and Resume freeze it without losing progress.
 */
using UnityEngine;

/// <summary>
/// An AI mover (race rival, plane to follow) flying its track at a steady speed on game time.
/// </summary>
public class FollowTrackAI : MonoBehaviour
{
    public Vector3[] Track;
    public float Speed = 40f;
    private float _progress;
    private bool _running;
    private bool _paused;

    public bool Finished { get; private set; }

    public void Begin(float delay)
    {
        // A delay makes progress start negative, so the mover stays at the first point for delay
        // seconds.
        _progress = -delay * Speed;
        _running = true;
    }

    public void Pause()
    {
        _paused = true;
    }

    public void Resume()
    {
        _paused = false;
    }

    private void Update()
    {
        if (!_running || _paused || Finished)
        {
            return;
        }
        _progress += Speed * GameTime.DeltaTime;
        float d = Mathf.Max(_progress, 0f);
        for (int i = 1; i < Track.Length; i++)
        {
            Vector3 segment = Track[i] - Track[i - 1];
            // The last segment takes any overshoot: Lerp clamps at its end point and Finished
            // becomes true.
            if (d <= segment.magnitude || i == Track.Length - 1)
            {
                Finished = d >= segment.magnitude;
                transform.position = Vector3.Lerp(Track[i - 1], Track[i], d / segment.magnitude);
                transform.rotation = Quaternion.LookRotation(segment);
                return;
            }
            d -= segment.magnitude;
        }
    }
}
