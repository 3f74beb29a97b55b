/*
 * Six transition effect choices, numbered from Fade at 0 to Texture at 5.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{  
	public enum TransitionsFXShaders
	{
		Fade,
		Circle,
		Shutters,
		Wipe,
		Blinds,
		Texture
	}
}
