/*
 * Sine wave setting: a single wave at 0, the default, or multiple waves.
 */
namespace Water2DTool
{
	public enum Water2D_SineWaves { SingleSineWave, MultipleSineWaves }
}
