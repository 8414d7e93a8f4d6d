/*
 * Help topic for inserting a drawing into the draw order; the body names the given type and is
 * filled in after the base constructor runs.
 */
namespace HelpLib
{
	public class InsertInDrawOrderActionTopic : HelpTopic
	{
		#region constructors
		public InsertInDrawOrderActionTopic(string type)
			: base("Insert in Draw Order Action", "")
		{
			Body = "Insert in Draw Order Action\r\n" +
				HelpUtils.HEAD_LINE +
				"Inserts a drawing of the " + type + " in the draw order:\r\n" +
				"at the end, or before, after or inside the selected draw operation.\r\n";
		}
		#endregion
	}
}
