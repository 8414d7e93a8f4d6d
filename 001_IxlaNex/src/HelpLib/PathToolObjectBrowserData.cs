/*
 * Lists the path tool's help. ListTopics adds two HelpTopic objects through AddNode: dragging a
 * path point, and a note that a path needs at least two key frames.
 */
namespace HelpLib
{
	public class PathToolObjectBrowserData : IObjectBrowserData
	{
		#region constructors
		public PathToolObjectBrowserData()
		{
		}
		#endregion

		#region methods

		public void ListTopics(ObjectBrowserForm form)
		{
			form.AddNode(new HelpTopic("Move Path Point",
				"Move Path Point\r\n" +
				HelpUtils.HEAD_LINE +
				"Hold the mouse cursor over a path point,\r\n" +
				"then press left mouse button, drag and release.\r\n"));

			form.AddNode(new HelpTopic("About Path Tool",
				"About Path Tool\r\n" +
				HelpUtils.HEAD_LINE +
				"You need at least two key frames to get a path.\r\n"));
		}
		#endregion
	}
}
