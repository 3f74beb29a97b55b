/// <summary>
/// Three support levels: NoSupport at 0, the default, then software or full support.
/// </summary>
public enum QuickActionSupportState
{
	NoSupport,
	SoftwareSupport,
	FullSupport
}
