/*
 * Lists the select tool's help. ListTopics adds two HelpTopic objects through AddNode: clicking
 * selects a figure, and dragging activates the matrix tool for moving, rotating and resizing.
 */
namespace HelpLib
{
	public class SelectToolObjectBrowserData : IObjectBrowserData
	{
		#region constructors
		public SelectToolObjectBrowserData()
		{
		}
		#endregion

		#region methods
		public void ListTopics(ObjectBrowserForm form)
		{
			form.AddNode(new HelpTopic("Select Figure",
				"Select Figure\r\n" +
				HelpUtils.HEAD_LINE +
				"Click on a figure to select it.\r\n"));

			form.AddNode(new HelpTopic("Activate Matrix Tool",
				"Activate Matrix Tool\r\n" +
				HelpUtils.HEAD_LINE +
				"Press left mouse button and drag.\r\n" +
				"Matrix tool will be activated which lets you move,\r\n" +
				"rotate and resize the figure.\r\n"));
		}
		#endregion
	}
}
