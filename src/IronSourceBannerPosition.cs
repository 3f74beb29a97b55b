/// <summary>
/// Banner placement, with TOP at 1 and BOTTOM at 2. Zero matches no member.
/// </summary>
public enum IronSourceBannerPosition
{
	TOP = 1,
	BOTTOM = 2,
}
