/*
 * Help topic whose body inserts type, so "rectangle" gives "Flips the rectangle either horizontal
 * or vertical."
 */
namespace HelpLib
{
	public class FlipActionTopic : HelpTopic
	{
		#region constructors
		public FlipActionTopic(string type)
		: base("Flip Action", "")
		{
			Body = "Flip Action\r\n" +
				HelpUtils.HEAD_LINE +
				"Flips the " + type + " either horizontal or vertical.\r\n";
		}
		#endregion
	}
}
