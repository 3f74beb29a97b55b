/*
 * Buoyant force mode: None at 0, the default, then PhysicsBased or Linear.
 */
namespace Water2DTool
{
	public enum Water2D_BuoyantForceMode { None, PhysicsBased, Linear }
}
