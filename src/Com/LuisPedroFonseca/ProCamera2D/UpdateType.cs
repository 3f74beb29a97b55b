/*
 * Three update timing choices: LateUpdate, FixedUpdate and ManualUpdate. LateUpdate is 0 and the
 * default.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{  
	public enum UpdateType
	{
		LateUpdate,
		FixedUpdate,
		ManualUpdate
	}
}
