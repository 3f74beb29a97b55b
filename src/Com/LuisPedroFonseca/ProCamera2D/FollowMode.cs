/*
 * Picks which axes are followed: both, horizontal only or vertical only. BothAxis is the default.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{  
	public enum FollowMode
	{
		BothAxis,
		HorizontalAxis,
		VerticalAxis
	}
}
