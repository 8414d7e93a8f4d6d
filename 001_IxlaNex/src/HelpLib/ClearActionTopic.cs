/*
 * Help topic for the clear action, with a fixed body that describes the Unparent and Hide options
 * for removed sub nodes.
 */
namespace HelpLib
{
	public class ClearActionTopic : HelpTopic
	{
		#region constructors
		public ClearActionTopic(string type)
			: base("Clear", "")
		{
			Body = "Clear\r\n" +
			HelpUtils.HEAD_LINE +
			"Removes all sub nodes.\r\n" +
			"You can select “Unparent” to move all sub nodes\r\n" +
			"after the absolute node or “Hide” to just remove them.\r\n";
		}
		#endregion
	}
}
