/*
 * Trigger area shape, circle or rectangle. CIRCLE is the default value.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{  
	public enum TriggerShape
	{
		CIRCLE,
		RECTANGLE
	}
}
