namespace IxlaNex
{
	/// <summary>
	/// Marks a draw operation whose drawing depends on the place of each child (a switch shows
	/// child n, a z-order sorts by child index), so the draw order optimizer must not remove or
	/// flatten its children.
	/// </summary>
	public interface ISubDrawOperationDepending
	{
	}
}
