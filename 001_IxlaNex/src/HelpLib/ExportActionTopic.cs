/*
 * Help topic for export with a fixed body: the absolute node, its sub nodes and everything linked
 * by expressions, references or a shared simulation element.
 */
namespace HelpLib
{
	public class ExportActionTopic : HelpTopic
	{
		#region constructors
		public ExportActionTopic(string type)
			: base("Export Action", "")
		{
			Body = "Export\r\n" +
				HelpUtils.HEAD_LINE +
				"Exports the absolute node, all sub nodes and\r\n" +
				"all other elements connected to the absolute node\r\n" +
				"or sub nodes by expressions or references or\r\n" +
				"sharing the same simulation element.\r\n";
		}
		#endregion
	}
}
