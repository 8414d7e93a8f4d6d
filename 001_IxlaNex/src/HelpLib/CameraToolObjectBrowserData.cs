/*
 * Feeds the object browser the camera tool's help. ListTopics builds one HelpTopic for each mouse
 * gesture (move, rotate, zoom) and one general topic, and it passes each to the form through
 * AddNode in the order written.
 */
namespace HelpLib
{
	public class CameraToolObjectBrowserData : IObjectBrowserData
	{
		#region constructors
		public CameraToolObjectBrowserData()
		{
		}
		#endregion

		#region methods
		public void ListTopics(ObjectBrowserForm form)
		{
			// Each body repeats the title as its first line, then HelpUtils.HEAD_LINE, then text
			// lines that each end in CRLF.
			form.AddNode(new HelpTopic("Move Camera",
				"Move Camera\r\n" +
				HelpUtils.HEAD_LINE +
				"Press left mouse button, drag and release.\r\n"));

			form.AddNode(new HelpTopic("Rotate Camera",
				"Rotate Camera\r\n" +
				HelpUtils.HEAD_LINE +
				"Press right mouse button, drag and release.\r\n"));

			form.AddNode(new HelpTopic("Zoom Camera",
				"Zoom Camera\r\n" +
				HelpUtils.HEAD_LINE +
				"Hold Shift, press left mouse button, drag and release.\r\n" +
				"or\r\n" +
				"Press both mouse buttons, drag and release.\r\n"));

			form.AddNode(new HelpTopic("About Camera Tool",
				"About Camera Tool\r\n" +
				HelpUtils.HEAD_LINE +
				"A camera uses the same underlying structure as a matrix node\r\n" +
				"but instead of put things into it, we 'look through it'.\r\n" +
				"\r\n" +
				"A camera is always rotating around the center of the screen.\r\n"));

		}
		#endregion
	}
}
