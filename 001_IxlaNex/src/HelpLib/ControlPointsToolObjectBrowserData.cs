/*
 * Lists the control points tool's help in the object browser. ListTopics creates ten HelpTopic
 * objects and passes each to the form's AddNode in sequence. They cover selecting, moving, locking
 * and unlocking points, keyboard poses, helpers for overlapping points, left and right markers,
 * and how point nodes group under matrix nodes.
 */
namespace HelpLib
{
	public class ControlPointsToolObjectBrowserData : IObjectBrowserData
	{
		#region constructors
		public ControlPointsToolObjectBrowserData()
		{
		}
		#endregion

		#region methods
		public void ListTopics(ObjectBrowserForm form)
		{
			// The five point-editing topics open with the same paragraph requiring the 'Move
			// Control Points' mode, so edit them together if that mode's name changes.
			form.AddNode(new HelpTopic("Select Points",
				"Select Points\r\n" +
				HelpUtils.HEAD_LINE +
				"To make this command work,\r\n" +
				"make sure the mode 'Move Control Points' is selected at the left side.\r\n" +
				"\r\n" +
				"Drag a rectangle around the control points with left mouse button.\r\n" +
				"or\r\n" +
				"Select a single control point.\r\n" +
				"\r\n" +
				"To not loose the previous selected points, hold Shift.\r\n"));

			form.AddNode(new HelpTopic("Unselect Points",
				"Unselect Points\r\n" +
				HelpUtils.HEAD_LINE +
				"To make this command work,\r\n" +
				"make sure the mode 'Move Control Points' is selected at the left side.\r\n" +
				"\r\n" +
				"Click on an empty spot.\r\n"));

			form.AddNode(new HelpTopic("Move Points",
				"Move Points\r\n" +
				HelpUtils.HEAD_LINE +
				"To make this command work,\r\n" +
				"make sure the mode 'Move Control Points' is selected at the left side.\r\n" +
				"\r\n" +
				"Press right mouse button, drag and release the button.\r\n" +
				"or\r\n" +
				"Press left mouse button on a selected control point and drag it.\r\n"));

			// Lock and Unlock differ by whether points are selected or unselected before the
			// Ctrl-click on an empty spot; clicking a point directly is the alternative for each.
			form.AddNode(new HelpTopic("Lock Points",
				"Lock Points\r\n" +
				HelpUtils.HEAD_LINE +
				"To make this command work,\r\n" +
				"make sure the mode 'Move Control Points' is selected at the left side.\r\n" +
				"\r\n" +
				"Select points, hold Ctrl and click on an empty spot.\r\n" +
				"or\r\n" +
				"Click on a control point.\r\n"));

			form.AddNode(new HelpTopic("Unlock Points",
				"Unlock Points\r\n" +
				HelpUtils.HEAD_LINE +
				"To make this command work,\r\n" +
				"make sure the mode 'Move Control Points' is selected at the left side.\r\n" +
				"\r\n" +
				"Unselect points, hold Ctrl and click on an empty spot.\r\n" +
				"or\r\n" +
				"Hold Ctrl and click on a locked point.\r\n"));

			// Set Pose relies on poses assigned in the 'Keyboard Control...' dialog rather than on
			// a mode, so it has no mode paragraph.
			form.AddNode(new HelpTopic("Set Pose",
				"Set Pose\r\n" +
				HelpUtils.HEAD_LINE +
				"Type a letter from A-Z at the keyboard.\r\n" +
				"The poses need to be assigned with the 'Keyboard Control...' dialog.\r\n"));

			form.AddNode(new HelpTopic("Help Points",
				"Help Points\r\n" +
				HelpUtils.HEAD_LINE +
				"If two or more selected points overlap, some yellow help points will appear.\r\n" +
				"Drag one of those help points to separate the selected points from each other.\r\n"));

			// Describes the ring color drawn around points whose names start with 'right' (yellow)
			// or 'left' (turquoise).
			form.AddNode(new HelpTopic("Left vs Right",
				"Left vs Right\r\n" +
				HelpUtils.HEAD_LINE +
				"Control points with name starting with 'right' shows\r\n" +
				"a yellow circle around the red center.\r\n" +
				"Control points with name starting with 'left' shows\r\n" +
				"a turquise circle around the red center.\r\n"));

			// Aimed at figure development: point nodes under an absolute node follow the camera,
			// yet they still group with other points in the same matrix node.
			form.AddNode(new HelpTopic("Absolute Points",
				"Absolute Points\r\n" +
				HelpUtils.HEAD_LINE +
				"This topic is related to figure developement with Quarino.\r\n" +
				"\r\n" +
				"Point nodes that are sub nodes of an absolute node,\r\n" +
				"will be attached to the camera.\r\n" +
				"\r\n" +
				"This is useful when building animation tools that should\r\n" +
				"not depend on the position and size of the figure.\r\n" +
				"They work seamless with other control points\r\n" +
				"and belong to the same group if they are inside\r\n" +
				"the same matrix node.\r\n"));

			// The general topic comes last and repeats the grouping rule that point nodes under
			// one matrix node form one group.
			form.AddNode(new HelpTopic("About Control Points Tool",
				"About Control Points Tool\r\n" +
				HelpUtils.HEAD_LINE +
				"Control points are not visible in the final movie or picture.\r\n" +
				"They are used to tell an Quarino figure how to move the body parts.\r\n" +
				"The control points are linked to the figure through expressions.\r\n" +
				"Control points can be used in many flexible ways.\r\n" +
				"\r\n" +
				"To create a new control point in Quarino,\r\n" +
				"add a point node or use the bone tool.\r\n" +
				"All point nodes that are sub nodes of the same matrix node\r\n" +
				"will belong to the same group.\r\n"));
		}
		#endregion
	}
}
