using UnityEngine;

/// <summary>
/// A plane's power-up: its thrust multiplied by SpeedFactor for Duration seconds.
/// </summary>
public class PowerupData : ScriptableObject
{
    public float SpeedFactor = 1.5f;

    public float Duration = 5f;
}
