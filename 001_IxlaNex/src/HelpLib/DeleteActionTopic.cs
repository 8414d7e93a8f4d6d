/*
 * Help topic that inserts type twice, so "switch" gives "Deletes the switch ... linked to the
 * switch."
 */
namespace HelpLib
{
	public class DeleteActionTopic : HelpTopic
	{
		#region constructors
		public DeleteActionTopic(string type)
			: base("Delete Action", "")
		{
			Body = "Delete Action\r\n" +
				HelpUtils.HEAD_LINE +
				"Deletes the " + type + " and all draw instances\r\n" +
				"and references linked to the " + type + ".\r\n";
		}
		#endregion
	}
}
