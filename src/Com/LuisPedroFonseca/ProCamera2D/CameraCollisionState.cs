/*
 * Holds eight booleans, a vertical and a horizontal flag for each of the four corners. All of them
 * start false in a default value.
 */
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{  
	public struct CameraCollisionState
	{
		public bool VTopLeft;
		public bool HTopLeft;
		
		public bool VTopRight;
		public bool HTopRight;
		
		public bool VBottomLeft;
		public bool HBottomLeft;
		
		public bool VBottomRight;
		public bool HBottomRight;
	}
}
