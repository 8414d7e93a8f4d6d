/*
 * Supplies the switch tool's help for the object browser. ListTopics adds three HelpTopic objects
 * through AddNode: setting the value, the key frame preview, and a general description.
 */
namespace HelpLib
{
	public class SwitchToolObjectBrowserData : IObjectBrowserData
	{
		#region constructors
		public SwitchToolObjectBrowserData()
		{
		}
		#endregion

		#region methods
		public void ListTopics(ObjectBrowserForm form)
		{
			// Lists four ways to set the value: left-click increases it, right-click decreases it,
			// Shift-click sets it to 0, and keys 0-9 set it directly.
			form.AddNode(new HelpTopic("Set Switch Value",
				"Set Switch Value\r\n" +
				HelpUtils.HEAD_LINE +
				"Left-click to increase the switch value.\r\n" +
				"\r\n" +
				"Right-click to decrease the switch value.\r\n" +
				"\r\n" +
				"Hold Shift and click to set the switch value to 0.\r\n" +
				"\r\n" +
				"Type 0-9 at the keyboard to set switch value directly.\r\n" +
				"This technique is quicker when animating speech.\r\n"));

			form.AddNode(new HelpTopic("Key Frame View",
				"Key Frame View\r\n" +
				HelpUtils.HEAD_LINE +
				"This topic is related to figure developement with Quarino.\r\n" +
				"\r\n" +
				"To zoom in key frame preview (at the time line),\r\n" +
				"put the switch node inside a view node.\r\n" +
				"\r\n" +
				"The first draw instance of the switch node is used by Stickman.\r\n"));

			// Describes how the index picks a sub node: 0 is the first and 1 the second, negative
			// values select as the text states, and switches reset to 0 when a figure is read from
			// a file.
			form.AddNode(new HelpTopic("About Switch Tool",
				"About Switch Tool\r\n" +
				HelpUtils.HEAD_LINE +
				"The behaviour of a switch is to only show one of the sub nodes at a time.\r\n" +
				"0 is the first node, 1 the second and so further.\r\n" +
				"-1 is the second, -2 is the third and so further.\r\n" +
				"When a figure is read from a file, the switches are reset to 0.\r\n" +
				"\r\n" +
				"Stickman analyzes a figure and finds all switches with no\r\n" +
				"expression assigned to the ShowIndex property.\r\n"));

		}
		#endregion
	}
}
