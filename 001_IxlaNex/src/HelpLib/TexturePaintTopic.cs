/*
 * Help topic whose body inserts type, so "curve" gives "...a texture that fit inside the curve."
 */
namespace HelpLib
{
	public class TexturePaintTopic : HelpTopic
	{
		#region constructors
		public TexturePaintTopic(string type)
			: base("Texture Paint Action", "")
		{
			Body = "Texture Paint Action\r\n" +
				HelpUtils.HEAD_LINE +
				"Creates a new image filled with a texture that fit inside the " + type + ".\r\n";

		}
		#endregion
	}
}
