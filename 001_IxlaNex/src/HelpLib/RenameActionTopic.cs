/*
 * Help topic that inserts type twice, so "matrix" gives "Gives the matrix a new name." and says
 * that dependent references and expressions update.
 */
namespace HelpLib
{
	public class RenameActionTopic : HelpTopic
	{
		#region constructors
		public RenameActionTopic(string type)
			: base("Rename Action", "")
		{
			Body = "Rename Action\r\n" +
				HelpUtils.HEAD_LINE +
				"Gives the " + type + " a new name.\r\n" +
				"All references and expressions using the " + type + " will update.\r\n";
		}
		#endregion
	}
}
