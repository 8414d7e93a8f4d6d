/*
 * Lists the point tool's help in the object browser. ListTopics passes two HelpTopic objects to
 * AddNode, one for each mode.
 */
namespace HelpLib
{
	public class PointToolObjectBrowserData : IObjectBrowserData
	{
		#region constructors
		public PointToolObjectBrowserData()
		{
		}
		#endregion

		#region methods
		public void ListTopics(ObjectBrowserForm form)
		{
			// Each body names the left-side mode it needs: 'Move' for dragging the point and 'Set
			// Position' for clicking to place it.
			form.AddNode(new HelpTopic("Move Point",
				"Move Point\r\n" +
				HelpUtils.HEAD_LINE +
				"Make sure the mode 'Move' is selected at the left side.\r\n" +
				"\r\n" +
				"Holde the mouse cursor over the point.\r\n" +
				"Press left mouse button, drag and release.\r\n"));

			form.AddNode(new HelpTopic("Set Point Position",
				"Set Point Position\r\n" +
				HelpUtils.HEAD_LINE +
				"Make sure the mode 'Set Position' is selected at the left side.\r\n" +
				"\r\n" +
				"Click to set the point position.\r\n"));
		}
		#endregion
	}
}
