/*
 * Supplies the object browser with the color tool's help. ListTopics hands three HelpTopic objects
 * to the form through AddNode: setting a color, picking a color and a general description.
 */
namespace HelpLib
{
	public class ColorToolObjectBrowserData : IObjectBrowserData
	{
		#region constructors
		public ColorToolObjectBrowserData()
		{
		}
		#endregion

		#region methods
		public void ListTopics(ObjectBrowserForm form)
		{
			// Bodies follow the shared layout of a title line, HelpUtils.HEAD_LINE, then
			// CRLF-terminated text lines, with an empty CRLF line between paragraphs.
			form.AddNode(new HelpTopic("Set Color",
				"Set Color\r\n" +
				HelpUtils.HEAD_LINE +
				"Choose a color pencil and click on the figure to color it.\r\n" +
				"or\r\n" +
				"Click on the color preview circle to choose a custom color,\r\n" +
				"then click on the figure to color.\r\n" +
				"\r\n" +
				"Notice that coloring images are not supported.\r\n"));

			form.AddNode(new HelpTopic("Pick Color",
				"Pick Color\r\n" +
				HelpUtils.HEAD_LINE +
				"Right-click on a figure to pick color.\r\n" +
				"\r\n" +
				"Notice that pick color from images are not supported.\r\n"));

			form.AddNode(new HelpTopic("About Color Tool",
				"About Color Tool\r\n" +
				HelpUtils.HEAD_LINE +
				"The color tool is used to adjust colors on a figure directly.\r\n" +
				"\r\n" +
				"If you color a shape that is connected to a brush through a reference,\r\n" +
				"all shapes connected to the same brush will also update.\r\n"));
		}
		#endregion
	}
}
