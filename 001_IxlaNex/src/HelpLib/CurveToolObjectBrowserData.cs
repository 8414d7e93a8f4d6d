/*
 * Provides the curve tool's help for the object browser. ListTopics builds nine HelpTopic objects
 * and adds each to the form through AddNode, in the written order. Most topics name the left-side
 * mode that must be active before the gesture works. Fill Color instead uses a right-click dialog.
 */
namespace HelpLib
{
	public class CurveToolObjectBrowserData : IObjectBrowserData
	{
		#region constructors
		public CurveToolObjectBrowserData()
		{
		}
		#endregion

		#region methods
		public void ListTopics(ObjectBrowserForm form)
		{
			// Body layout: the title, HelpUtils.HEAD_LINE, the mode sentence, an empty CRLF line,
			// then the gesture steps.
			form.AddNode(new HelpTopic("Add Point to End",
				"Add Point to End\r\n" +
				HelpUtils.HEAD_LINE +
				"Make sure the mode 'Add Point to End' is selected on the left side.\r\n" +
				"\r\n" +
				"Press the left mouse button and drag to place the new point.\r\n"));

			// The title 'Fill Color' also appears among the rectangle tool's topics; each tool
			// builds its own instance.
			form.AddNode(new HelpTopic("Fill Color",
				"Fill Color\r\n" +
				HelpUtils.HEAD_LINE +
				"Right-click and choose a color from the dialog that appears.\r\n"));

			form.AddNode(new HelpTopic("Move Point",
				"Move Point\r\n" +
				HelpUtils.HEAD_LINE +
				"Make sure the mode 'Move Points' is selected on the left side.\r\n" +
				"\r\n" +
				"Hold the mouse cursor over a point, press left mouse button and drag.\r\n"));

			form.AddNode(new HelpTopic("Move All Points",
				"Move All Points\r\n" +
				HelpUtils.HEAD_LINE +
				"Make sure the mode 'Move Points' is selected on the left side.\r\n" +
				"\r\n" +
				"Hold the mouse cursor over the center of the shape,\r\n" +
				"press left mouse button, drag and release.\r\n"));

			// Rotate Indexes shares the 'Move Points' mode with the two move topics and is told
			// apart from them by holding Shift while clicking.
			form.AddNode(new HelpTopic("Rotate Indexes",
				"Rotate Indexes\r\n" +
				HelpUtils.HEAD_LINE +
				"Make sure the mode 'Move Points' is selected on the left side.\r\n" +
				"\r\n" +
				"Hold Shift and click with left or right mouse button.\r\n" +
				"\r\n"));

			form.AddNode(new HelpTopic("Delete Point",
				"Delete Point\r\n" +
				HelpUtils.HEAD_LINE +
				"Make sure the mode 'Delete Point' is selected on the left side.\r\n" +
				"\r\n" +
				"Hold the mouse cursor over a point and click.\r\n"));

			form.AddNode(new HelpTopic("Add Between Points",
				"Add Between Points\r\n" +
				HelpUtils.HEAD_LINE +
				"Make sure the mode 'Add Between Points' is selected on the left side.\r\n" +
				"\r\n" +
				"Hold the mouse cursor between two points, click, drag to place\r\n" +
				"the new point and release.\r\n"));

			// The longest body, with three paragraphs: closing a shape, cutting a hole by
			// overlapping an existing shape, and leaving the shape open to get a stroke.
			form.AddNode(new HelpTopic("Draw Freehand",
				"Draw Freehand\r\n" +
				HelpUtils.HEAD_LINE +
				"Make sure the mode 'Freehand Drawing' is selected on the left side.\r\n" +
				"\r\n" +
				"Press the left mouse button, draw a shape and end near the beginning to\r\n" +
				"draw a closed shape.\r\n" +
				"\r\n" +
				"You can dig out a hole if you have a shape already:\r\n" +
				"Start outside, press the left mouse button and draw a shape overlapping with the\r\n" +
				"existing shape. End near the beginning.\r\n" +
				"\r\n" +
				"You can draw a stroke by not closing the shape.\r\n"));

			// The general topic comes last and names the shape kinds this tool edits.
			form.AddNode(new HelpTopic("About Curve Tool",
				"About Curve Tool\r\n" +
				HelpUtils.HEAD_LINE +
				"Curve tool is used to manipulate the shape of curves, polygon,\r\n" +
				"openCurve and stroke and their respective border elements.\r\n"));

		}
		#endregion
	}
}
