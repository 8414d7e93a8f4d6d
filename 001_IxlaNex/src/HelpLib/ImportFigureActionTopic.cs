/*
 * Help topic with a fixed body saying that a figure is imported as a sub node.
 */
namespace HelpLib
{
	public class ImportFigureActionTopic : HelpTopic
	{
		#region constructors
		public ImportFigureActionTopic(string type)
			: base("Import Figure Action", "")
		{
			Body = "Import Figure Action\r\n" +
				HelpUtils.HEAD_LINE +
				"Imports a figure as a sub node.";

		}
		#endregion
	}
}
