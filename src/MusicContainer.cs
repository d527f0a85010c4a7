using UnityEngine;

/// <summary>
/// The menu music, played by the App object's AudioSource.
/// </summary>
public static class MusicContainer
{
    private static AudioSource Source { get { return Framework.Singleton<App>.Instance.audio; } }

    public static void PlayMusic()
    {
        if (!Source.isPlaying)
        {
            Source.loop = true;
            Source.Play();
            Debug.Log("Music: playing");
        }
    }

    public static void StopMusic()
    {
        Source.Stop();
        Debug.Log("Music: stopped");
    }
}
