namespace IxlaNex
{
	/// <summary>
	/// A painting brush for the pen: Draw puts the newest piece of the stroke that the stroke
	/// manager holds onto its canvas.
	/// </summary>
	public abstract class BrushBase
	{
		public abstract void Draw(Stroke3Manager stroke);
	}
}
