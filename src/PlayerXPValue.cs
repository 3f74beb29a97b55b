/// <summary>
/// Four experience quantities numbered 0 to 3. Exp is the default.
/// </summary>
public enum PlayerXPValue
{
	Exp,
	TotalExp,
	Level,
	LevelExp,
}
