using UnityEngine;

/// <summary>
/// Passengers board while the airplane is landed at the parent spot; all must be aboard on landing
/// at MissionSpot.
/// </summary>
public class PassengerFreeFlightObjective : FreeFlightObjective
{
    [SerializeField]
    private int _passengers = 4;

    public override bool IsProgressMission
    {
        get { return true; }
    }

    public override void Begin()
    {
        base.Begin();
        ProgressPartial = 0;
        ProgressTotal = _passengers;
    }
}
