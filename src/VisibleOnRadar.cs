using UnityEngine;

/// <summary>
/// Marks an object the HUD radar shows while enabled.
/// </summary>
public class VisibleOnRadar : MonoBehaviour
{
}
