/*
 * Clipping method: Simple at 0, the default, or Complex.
 */
namespace Water2DTool
{
	public enum Water2D_ClippingMethod { Simple, Complex }
}
