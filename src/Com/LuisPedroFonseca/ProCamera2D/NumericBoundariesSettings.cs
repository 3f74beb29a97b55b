/*
 * Four side limits, each a float paired with its own enable flag, plus one overall flag. In a
 * default value every flag is false and every limit is zero.
 */
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{  
	public struct NumericBoundariesSettings
	{
		public bool UseNumericBoundaries;
		public bool UseTopBoundary;
		public float TopBoundary;
		public bool UseBottomBoundary;
		public float BottomBoundary;
		public bool UseLeftBoundary;
		public float LeftBoundary;
		public bool UseRightBoundary;
		public float RightBoundary;
	}
}
