/*
 * Adds three help topics for the drawing tool (drawing, erasing and the canvas) to an
 * ObjectBrowserForm when it asks for them. Each topic's body repeats its title above
 * HelpUtils.HEAD_LINE.
 */
namespace HelpLib
{
	/// <summary>
	/// Help topics for the drawing tool, which paints on a canvas of the animation editor.
	/// </summary>
	public class DrawingToolObjectBrowserData : IObjectBrowserData
	{
		#region IObjectBrowserData Members

		/// <summary>
		/// The form clears its tree and nesting stack before calling this, so these nodes, added
		/// without StartAddSubNodes, all land at the top level.
		/// </summary>
		public void ListTopics(ObjectBrowserForm form)
		{
			form.AddNode(new HelpTopic("Draw",
				"Draw\r\n" + HelpUtils.HEAD_LINE +
				"Make sure the mode 'Draw' is selected at the left side.\r\n" +
				"\r\n" +
				"Choose a pen size and a color in the drawing tool bar.\r\n" +
				"Press the left mouse button on the canvas, drag and release.\r\n"));

			form.AddNode(new HelpTopic("Erase",
				"Erase\r\n" + HelpUtils.HEAD_LINE +
				"Make sure the mode 'Erase' is selected at the left side.\r\n" +
				"\r\n" +
				"Choose an eraser size in the drawing tool bar.\r\n" +
				"Press the left mouse button on the canvas, drag and release.\r\n"));

			form.AddNode(new HelpTopic("Canvas",
				"Canvas\r\n" + HelpUtils.HEAD_LINE +
				"The drawing tool paints on the canvas selected in the drawing tool bar.\r\n" +
				"Create a canvas first if there is none.\r\n" +
				"Every stroke can be undone.\r\n"));
		}

		#endregion
	}
}
