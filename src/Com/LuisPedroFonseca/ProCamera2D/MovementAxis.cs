/*
 * Which pair of world axes forms the movement plane. XY is value 0 and the default.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{  
	public enum MovementAxis
	{
		XY,
		XZ,
		YZ
	}
}
