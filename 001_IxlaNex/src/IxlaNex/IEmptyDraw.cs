namespace IxlaNex
{
	/// <summary>
	/// Marks an element that draws nothing itself but stands in the draw order, such as a point:
	/// DrawOrderManager wraps it in an EmptyDrawOperation, where the point search finds it.
	/// </summary>
	public interface IEmptyDraw
	{
	}
}
