using System;

namespace IxlaNex
{
	/// <summary>
	/// Raised by PointControl when another control point collection is selected.
	/// </summary>
	public class ControlPointCollectionEventArgs : EventArgs
	{
	}
}
