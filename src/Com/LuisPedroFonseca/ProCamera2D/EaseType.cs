/*
 * Easing curve choices. EaseInOut is value 0 and therefore the default.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{  
	public enum EaseType
	{
		EaseInOut,
		EaseOut,
		EaseIn,
		Linear
	}
}
