/// <summary>
/// Warns the player down below the altitude limit, with the seconds left.
/// </summary>
public class WarningMaxAltitude : WarningOutOfBounds
{
}
