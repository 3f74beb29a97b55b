namespace Water2DTool
{
	/// <summary>
	/// The file is named Water2D_ControlPoint, but the type is Water2D_ControlPointPosition.
	/// </summary>
	public enum Water2D_ControlPointPosition { LeftEdge, RightEdge }
}
