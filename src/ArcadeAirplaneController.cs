/// <summary>
/// The device tilt sets the attitude the airplane holds; held level, it levels out.
/// </summary>
public class ArcadeAirplaneController : AirplaneController
{
    protected override void Steer()
    {
        SteerByTilt(true);
    }
}
