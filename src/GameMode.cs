/// <summary>
/// Two play modes: Normal at 0, the default, and Hardcore at 1.
/// </summary>
public enum GameMode
{
	Normal,
	Hardcore,
}
