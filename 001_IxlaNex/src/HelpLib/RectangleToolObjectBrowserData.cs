/*
 * Supplies the rectangle tool's help for the object browser. ListTopics adds four HelpTopic
 * objects to the form through AddNode, in the order written.
 */
namespace HelpLib
{
	public class RectangleToolObjectBrowserData : IObjectBrowserData
	{
		#region constructors
		public RectangleToolObjectBrowserData()
		{
		}
		#endregion

		#region methods
		public void ListTopics(ObjectBrowserForm form)
		{
			// One body covers two cases: dragging the whole rectangle, or only the edge under the
			// cursor.
			form.AddNode(new HelpTopic("Move Rectangle",
				"Move Rectangle\r\n" +
				HelpUtils.HEAD_LINE +
				"Make sure the mode 'Move' is selected on the left side.\r\n" +
				"\r\n" +
				"To move the whole rectangle, hold the mouse cursor over it\r\n" +
				"and press the left mouse button, drag and then release.\r\n" +
				"\r\n" +
				"If you want to just move one edge, hold the mouse cursor over\r\n" +
				"the edge, press the left mouse button, drag and then release.\r\n"));

			// Fill Color needs no mode; it works through a right-click dialog.
			form.AddNode(new HelpTopic("Fill Color",
				"Fill Color\r\n" +
				HelpUtils.HEAD_LINE +
				"Right-click and select a color from the dialog that appears.\r\n"));

			// Draw Rectangle and Draw Square both need the 'Draw' mode; holding Shift turns the
			// drag into a square.
			form.AddNode(new HelpTopic("Draw Rectangle",
				"Draw Rectangle\r\n" +
				HelpUtils.HEAD_LINE +
				"Make sure the mode 'Draw' is selected on the left side.\r\n" +
				"\r\n" +
				"Press the left mouse button, drag and release.\r\n"));

			form.AddNode(new HelpTopic("Draw Square",
				"Draw Square\r\n" +
				HelpUtils.HEAD_LINE +
				"Make sure the mode 'Draw' is selected on the left side.\r\n" +
				"\r\n" +
				"Hold Shift, press the left mouse button, drag and release.\r\n"));

		}
		#endregion
	}
}
