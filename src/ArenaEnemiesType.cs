/// <summary>
/// Each enemy kind gets its own bit, 1 through 64, so kinds can be OR-combined; for example, UFO |
/// Tank is 3.
/// </summary>
public enum ArenaEnemiesType
{
	UFO = 1 << 0,
	Tank = 1 << 1,
	Jet = 1 << 2,
	Spider = 1 << 3,
	JetPack = 1 << 4,
	Submarine = 1 << 5,
	Big = 1 << 6,
}
