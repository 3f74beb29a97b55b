/// <summary>
/// Eight firing behaviours numbered 0 to 7. Straight is the default.
/// </summary>
public enum FireBehaviour
{
	Straight,
	Rocket,
	Homing,
	Shotgun,
	Stinger,
	Bomb,
	Grenade,
	Range,
}
