/*
 * Two transition orientations, horizontal or vertical. Horizontal is the default.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{
	public enum TransitionFXDirection
	{
		Horizontal,
		Vertical
	}
}
