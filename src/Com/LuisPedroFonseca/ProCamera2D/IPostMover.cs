/*
 * A hook that receives delta time through PostMove. It is ordered by the settable integer PMOrder.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{  
	public interface IPostMover
	{
		void PostMove(float deltaTime);
		
		int PMOrder { get; set; }
	}
}
