/// <summary>
/// Keyboard control, for a build with a keyboard; a phone never selects it.
/// </summary>
public class KeyboardAirplaneController : AirplaneController
{
}
