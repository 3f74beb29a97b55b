/*
 * Adjusts a float size delta given delta time. SDCOrder is its settable integer order.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{  
	public interface ISizeDeltaChanger
	{
		float AdjustSize(float deltaTime, float originalDelta);
		
		int SDCOrder { get; set; }
	}
}
