/*
 * Surface wave source: None by default, or random splashes, sine waves or a control point.
 */
namespace Water2DTool
{
	public enum Water2D_SurfaceWaves { None, RandomSplashes, SineWaves, ControlPoint }
}
