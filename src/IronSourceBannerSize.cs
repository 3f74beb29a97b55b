/*
 * Banner sizes numbered 1 to 5. The System import supplies the Obsolete attribute placed on value
 * 4.
 */
using System;

public enum IronSourceBannerSize
{
	BANNER = 1,
	LARGE_BANNER = 2,
	RECTANGLE_BANNER = 3,
	[Obsolete]
	TABLET_BANNER = 4,
	SMART_BANNER = 5,
}
