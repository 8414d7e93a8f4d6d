/*
 * Supplies the line tool's help for the object browser. ListTopics adds four HelpTopic objects
 * through the form's AddNode, in order: three need the 'Move' mode and the last needs 'Draw'.
 */
namespace HelpLib
{
	public class LineToolObjectBrowserData : IObjectBrowserData
	{
		#region constructors
		public LineToolObjectBrowserData()
		{
		}
		#endregion

		#region methods
		public void ListTopics(ObjectBrowserForm form)
		{
			// Move Point and Expand Line start from the same cursor position over a line point;
			// holding Shift chooses expanding.
			form.AddNode(new HelpTopic("Move Point",
				"Move Point\r\n" +
				HelpUtils.HEAD_LINE +
				"Make sure the mode 'Move' is selected at the left side.\r\n" +
				"\r\n" +
				"Place the mouse cursor over one of the line points.\r\n" +
				"Then press left mouse button, drag and release.\r\n"));

			// Move Line differs from Move Point only in where the cursor sits: on the line between
			// the points rather than on one of them.
			form.AddNode(new HelpTopic("Move Line",
				"Move Line\r\n" +
				HelpUtils.HEAD_LINE +
				"Make sure the mode 'Move' is selected at the left side.\r\n" +
				"\r\n" +
				"Place the mouse cursor at the line between the line points.\r\n" +
				"Press left mouse button, drag and release.\r\n"));

			form.AddNode(new HelpTopic("Expand Line",
				"Expand Line\r\n" +
				HelpUtils.HEAD_LINE +
				"Make sure the mode 'Move' is selected at the left side.\r\n" +
				"\r\n" +
				"Place the mouse cursor over one of the line points.\r\n" +
				"Hold Shift, press left mouse button, drag and release.\r\n"));

			form.AddNode(new HelpTopic("Draw Line",
				"Draw Line\r\n" +
				HelpUtils.HEAD_LINE +
				"Make sure the mode 'Draw' is selected at the left side.\r\n" +
				"\r\n" +
				"Place the mouse cursor where you want the line to start.\r\n" +
				"Press the left mouse button, drag and release.\r\n"));
		}
		#endregion
	}
}
