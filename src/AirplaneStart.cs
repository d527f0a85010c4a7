using System;
using UnityEngine;

/// <summary>
/// A start in flight: where the airplane is placed and how fast it flies.
/// </summary>
public class AirplaneStart : MonoBehaviour
{
    public AirplaneSnapshot AirplaneSnapshot = new AirplaneSnapshot();
}

[Serializable]
public class AirplaneSnapshot
{
    public Vector3 Position;

    public Quaternion Rotation = Quaternion.identity;

    public float Speed;
}
