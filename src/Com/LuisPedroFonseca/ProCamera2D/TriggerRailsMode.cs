/*
 * Two modes, Disable at 0 and Enable at 1. Disable is the default.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{  
	public enum TriggerRailsMode
	{
		Disable,
		Enable
	}
}
