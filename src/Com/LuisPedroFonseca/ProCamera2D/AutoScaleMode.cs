/*
 * Four auto-scale choices: None, Floor, Ceil or Round. None is value 0 and so the default.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{  
	public enum AutoScaleMode
	{
		None,
		Floor,
		Ceil,
		Round
	}
}
