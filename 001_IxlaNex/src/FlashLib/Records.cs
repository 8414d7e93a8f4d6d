namespace FlashLib
{
	/// <summary>
	/// The header of one tag in a Flash movie: the tag code and the length of the body that
	/// follows it in bytes.
	/// </summary>
	public struct Tag
	{
		public int TagCode;
		public int Length;

		public Tag(int tagCode, int length)
		{
			TagCode = tagCode;
			Length = length;
		}
	}

	/// <summary>
	/// One record of a shape's record list (edge, style change or end).
	/// </summary>
	public interface ShapeRecord
	{
	}

	/// <summary>
	/// One record of a text's record list (setup, glyphs or end).
	/// </summary>
	public interface TextRecord
	{
	}

	/// <summary>
	/// One filter of a placed object's filter list.
	/// </summary>
	public interface AnyFilter
	{
	}
}
