/// <summary>
/// Three magnet states: Static at 0, the default, then Force and Velocity.
/// </summary>
public enum MagnetStatus
{
	Static,
	Force,
	Velocity,
}
