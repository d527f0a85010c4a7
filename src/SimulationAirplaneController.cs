/// <summary>
/// The device tilt sets how fast the airplane pitches and rolls; held level, it keeps its attitude.
/// </summary>
public class SimulationAirplaneController : AirplaneController
{
    protected override void Steer()
    {
        SteerByTilt(false);
    }
}
