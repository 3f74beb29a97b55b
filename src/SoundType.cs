/// <summary>
/// Three sound categories: FX at 0, the default, then Music and Pause.
/// </summary>
public enum SoundType
{
	FX,
	Music,
	Pause,
}
