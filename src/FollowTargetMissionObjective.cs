using UnityEngine;

/// <summary>
/// Follow a plane: done after flying FollowTime seconds between MinDistance and MaxDistance of it.
/// The target starts its track when the objective starts.
/// </summary>
public class FollowTargetMissionObjective : MissionObjective
{
    public Transform Target;
    public float MinDistance = 50f;
    public float MaxDistance = 300f;
    public float ToleranceNear = 30f;
    public float ToleranceFar = 300f;
    public float FollowTime = 30f;
    private float _followed;

    public override bool IsProgressMission { get { return true; } }

    public override float GetProgress()
    {
        return _followed / FollowTime;
    }

    public override void Begin(Airplane airplane)
    {
        base.Begin(airplane);
        _followed = 0f;
        Target.GetComponent<FollowTrackAI>().Begin(0f);
    }

    public override bool IsDone(Airplane airplane)
    {
        float distance = Vector3.Distance(airplane.Position, Target.position);
        if (distance >= MinDistance && distance <= MaxDistance)
        {
            _followed += GameTime.DeltaTime;
        }
        return _followed >= FollowTime;
    }
}
