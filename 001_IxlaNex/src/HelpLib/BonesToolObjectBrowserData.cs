/*
 * Adds five help topics for the bones tool to an ObjectBrowserForm, one HelpTopic node each, in
 * the order of the calls. Each topic takes a title and a body; the body repeats the title, then
 * HelpUtils.HEAD_LINE, then CRLF-separated step-by-step instructions.
 */
using HelpLib;

namespace HelpLib
{
	/// <summary>
	/// Help topics for the bones tool.
	/// </summary>
	public class BonesToolObjectBrowserData : IObjectBrowserData
	{
		public BonesToolObjectBrowserData()
		{
		}

		#region IObjectBrowserData Members

		/// <summary>
		/// Each call adds all five topics to the given form; nothing checks whether they are
		/// already there.
		/// </summary>
		public void ListTopics(ObjectBrowserForm form)
		{
			// The first argument is the node's title; the body repeats that same title above
			// HEAD_LINE as its heading.
			form.AddNode(new HelpTopic("Add Point",
				"Add Point\r\n" + HelpUtils.HEAD_LINE +
				"Make sure the mode 'Add Control Point' is selected at the left side.\r\n" +
				"\r\n" +
				"Press the left mouse button and drag to place the control point.\r\n"));

			form.AddNode(new HelpTopic("Add Bone",
				"Add Bone\r\n" + HelpUtils.HEAD_LINE +
				"Make sure the mode 'Add Bone' is selected at the left side.\r\n" +
				"\r\n" +
				"Hold the mouse cursor over a control point,\r\n" +
				"press the left mouse button and drag the mouse over another\r\n" +
				"control point. Then release the button.\r\n"));

			form.AddNode(new HelpTopic("Move Point",
				"Move Point\r\n" + HelpUtils.HEAD_LINE +
				"Make sure the mode 'Move Control Point' is selected at the left side.\r\n" +
				"\r\n" +
				"Select a control point, drag and release the button.\r\n" +
				"\r\n" +
				"Attached graphics and bones will update automatically.\r\n"));

			form.AddNode(new HelpTopic("Delete Bone",
				"Delete Bone\r\n" + HelpUtils.HEAD_LINE +
				"Make sure the mode 'Delete Bone' is selected at the left side.\r\n" +
				"\r\n" +
				"Hold the mouse cursor over a bone and click.\r\n"));

			// This overview topic is added last, after the four task topics.
			form.AddNode(new HelpTopic("About Bones Tool",
				"About Bones Tool\r\n" + HelpUtils.HEAD_LINE +
				"The bones tool is a fast way to create control points\r\n" +
				"and connect them with bone elements.\r\n" +
				"\r\n" +
				"Everything the bones tool does can be done other ways in Quarino,\r\n" +
				"but the bones tool is the fastest way to do it.\r\n"));
		}

		#endregion
	}
}
