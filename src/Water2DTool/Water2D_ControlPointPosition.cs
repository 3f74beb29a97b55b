/*
 * Control point side: LeftEdge at 0, the default, or RightEdge.
 */
namespace Water2DTool
{
	public enum Water2D_ControlPointPosition { LeftEdge, RightEdge }
}
