using UnityEngine;

/// <summary>
/// The game's clock: Time.deltaTime, standing still while the game is paused.
/// </summary>
public static class GameTime
{
    public static bool Paused { get; private set; }

    public static float DeltaTime { get { return Paused ? 0f : Time.deltaTime; } }

    public static void Pause()
    {
        Paused = true;
    }

    public static void Resume()
    {
        Paused = false;
    }
}
