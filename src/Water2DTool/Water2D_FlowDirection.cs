/*
 * Four flow directions. Up is 0 and so the default.
 */
namespace Water2DTool
{
	public enum Water2D_FlowDirection { Up, Down, Left, Right }
}
