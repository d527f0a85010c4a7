using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A step of a mission: reach its point (and land there when asked), within its time when it has one.
/// MissionController enables and checks the current one.
/// </summary>
public class MissionObjective : MonoBehaviour
{
    public string Description;
    public List<RadioMsg> RadioMessages = new List<RadioMsg>();
    public bool IsEngineFail;
    public float TimeLimit;
    public float Radius = 150f;
    public bool Land;

    public int Number { get; set; }

    public float RemaningTime { get; set; }

    public bool IsTimedObjective { get { return TimeLimit > 0f; } }

    public virtual bool IsProgressMission { get { return false; } }

    public virtual float GetProgress()
    {
        return 0f;
    }

    public virtual void Begin(Airplane airplane)
    {
        RemaningTime = TimeLimit;
    }

    public virtual bool IsDone(Airplane airplane)
    {
        return Vector3.Distance(airplane.Position, transform.position) < Radius && (!Land || airplane.GetCurrentState() == Airplane.State.Landed);
    }
}
