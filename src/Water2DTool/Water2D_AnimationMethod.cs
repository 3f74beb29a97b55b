/*
 * Animation method: None at 0, the default, then Follow or Snap.
 */
namespace Water2DTool
{
	public enum Water2D_AnimationMethod { None, Follow, Snap }
}
