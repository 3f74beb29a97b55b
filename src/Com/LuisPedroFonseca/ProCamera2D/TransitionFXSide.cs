/*
 * Four sides a transition can use: Left at 0, then Right, Up and Down.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{
	public enum TransitionFXSide
	{
		Left,
		Right,
		Up,
		Down
	}
}
