/*
 * A hook that receives delta time through PreMove. It is ordered by the settable integer PrMOrder.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{  
	public interface IPreMover
	{
		void PreMove(float deltaTime);

		int PrMOrder { get; set; }
	}
}
