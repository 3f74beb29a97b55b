/*
 * Returns a replacement for a given position, using delta time. POOrder holds a settable integer
 * order.
 */
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{  
	public interface IPositionOverrider
	{
		Vector3 OverridePosition(float deltaTime, Vector3 originalPosition);
		int POOrder { get; set; }
	}
}
