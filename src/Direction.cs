/// <summary>
/// Nine direction behaviours numbered 0 to 8. Straight is the default.
/// </summary>
public enum Direction
{
	Straight,
	Copter,
	CopterInverse,
	Arrow,
	ArrowInverse,
	Drop,
	FixedAngle,
	Random,
	Target,
}
