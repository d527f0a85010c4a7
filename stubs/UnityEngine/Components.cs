// Stand-in for UnityEngine's built-in components and assets: Camera, AudioSource, Rigidbody, WheelCollider, textures.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool layerCullSpherical;
        public float[] layerCullDistances = new float[32];

        /// <summary>
        /// Returns the first Camera found on an active object, whatever its tag, while Unity's
        /// Camera.main returns the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1); }
        public void PlayOneShot(AudioClip clip, float volumeScale) { Debug.Log("Sound: " + (clip != null ? clip.name : "none")); }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public bool isKinematic;

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

        /// <summary>
        /// Velocity changes at once here, not at the next physics step, and Acceleration falls
        /// through to the last branch, which divides by mass, while Unity's Acceleration mode
        /// ignores mass.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity += mode == ForceMode.Impulse ? force / mass : mode == ForceMode.VelocityChange ? force : force / mass * Time.fixedDeltaTime;
        }

        internal void Step(float dt)
        {
            if (!isKinematic)
            {
                transform.position += velocity * dt;
            }
        }
    }

    public class WheelCollider : Component
    {
        public float brakeTorque;
    }

    public class Texture : Object
    {
        public int width = 64;
        public int height = 64;
    }

    public class Texture2D : Texture
    {
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class GUIStyle
    {
    }

    public static class GUI
    {
        public static Color color = Color.white;

        public static bool Button(Rect position, Texture image, GUIStyle style)
        {
            Player.GuiButtons.Add(position);
            return Player.TapPoint.HasValue && position.Contains(Player.TapPoint.Value);
        }
    }

    public class WWW
    {
        public readonly Texture2D texture;

        public WWW(string url)
        {
            if (System.IO.File.Exists(url))
            {
                texture = new Texture2D { name = System.IO.Path.GetFileNameWithoutExtension(url) };
            }
        }

        public bool isDone { get { return true; } }
    }
}
