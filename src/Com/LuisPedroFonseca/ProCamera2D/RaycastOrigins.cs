/*
 * Four corner points stored as Vector3 values. Each one is the zero vector by default.
 */
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{  
	public struct RaycastOrigins
	{
		public Vector3 TopRight, TopLeft, BottomRight, BottomLeft;
	}
}
