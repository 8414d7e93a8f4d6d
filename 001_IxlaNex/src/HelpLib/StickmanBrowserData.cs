/*
 * Builds the help browser's topic tree. StickmanBrowserData adds a Tools node with one heading per
 * drawing tool, and each tool's own browser-data class fills in that heading's topics. An
 * Animation Guidelines node follows the Tools node. AnimationGuidelinesObjectBrowserData adds two
 * plain text topics, and two HelpTopic subclasses set fixed bodies in their constructors. Each
 * StartAddSubNodes call comes right after the AddNode of its parent topic and is matched by an
 * EndAddSubNodes call.
 */
namespace HelpLib {
	/// <summary>
	/// Adds the Tools node, whose children are one heading per tool with that tool's topics nested
	/// under it, and then the Animation Guidelines node.
	/// </summary>
	public class StickmanBrowserData : IObjectBrowserData {
		#region IObjectBrowserData Members

		public void ListTopics(ObjectBrowserForm form) {
			// Each topic body starts with its title, a line break and HelpUtils.HEAD_LINE; the
			// tool headings have nothing more, so their content is only the nested topics.
			form.AddNode(new HelpTopic("Tools", "Tools\r\n" + HelpUtils.HEAD_LINE
				));
			// Opens the level under Tools; it is closed by the second EndAddSubNodes at the end of
			// the tool list, not by the next one.
			form.StartAddSubNodes();
			form.AddNode(new HelpTopic("Camera Tool", "Camera Tool\r\n" + HelpUtils.HEAD_LINE
				));
			// Every tool follows the same three steps: its heading node, StartAddSubNodes, then
			// its browser-data class adds topics before EndAddSubNodes closes that level.
			form.StartAddSubNodes();
			(new CameraToolObjectBrowserData()).ListTopics(form);
			form.EndAddSubNodes();
			form.AddNode(new HelpTopic("Color Tool", "Color Tool\r\n" + HelpUtils.HEAD_LINE
				));
			form.StartAddSubNodes();
			(new ColorToolObjectBrowserData()).ListTopics(form);
			form.EndAddSubNodes();
			form.AddNode(new HelpTopic("Control Points", "Control Points\r\n" + HelpUtils.HEAD_LINE
				));
			form.StartAddSubNodes();
			(new ControlPointsToolObjectBrowserData()).ListTopics(form);
			form.EndAddSubNodes();
			form.AddNode(new HelpTopic("Curve Tool", "Curve Tool\r\n" + HelpUtils.HEAD_LINE
				));
			form.StartAddSubNodes();
			(new CurveToolObjectBrowserData()).ListTopics(form);
			form.EndAddSubNodes();
			form.AddNode(new HelpTopic("Drawing Tool", "Drawing Tool\r\n" + HelpUtils.HEAD_LINE
				));
			form.StartAddSubNodes();
			(new DrawingToolObjectBrowserData()).ListTopics(form);
			form.EndAddSubNodes();
			form.AddNode(new HelpTopic("Line Tool", "Line Tool\r\n" + HelpUtils.HEAD_LINE
				));
			form.StartAddSubNodes();
			(new LineToolObjectBrowserData()).ListTopics(form);
			form.EndAddSubNodes();
			form.AddNode(new HelpTopic("Matrix Tool", "Matrix Tool\r\n" + HelpUtils.HEAD_LINE
				));
			form.StartAddSubNodes();
			(new MatrixToolObjectBrowserData()).ListTopics(form);
			form.EndAddSubNodes();
			form.AddNode(new HelpTopic("Path Tool", "Path Tool\r\n" + HelpUtils.HEAD_LINE
				));
			form.StartAddSubNodes();
			(new PathToolObjectBrowserData()).ListTopics(form);
			form.EndAddSubNodes();
			form.AddNode(new HelpTopic("Point Tool", "Point Tool\r\n" + HelpUtils.HEAD_LINE
				));
			form.StartAddSubNodes();
			(new PointToolObjectBrowserData()).ListTopics(form);
			form.EndAddSubNodes();
			form.AddNode(new HelpTopic("Rectangle Tool", "Rectangle Tool\r\n" + HelpUtils.HEAD_LINE
				));
			form.StartAddSubNodes();
			(new RectangleToolObjectBrowserData()).ListTopics(form);
			form.EndAddSubNodes();
			form.AddNode(new HelpTopic("Select Tool", "Select Tool\r\n" + HelpUtils.HEAD_LINE
				));
			form.StartAddSubNodes();
			(new SelectToolObjectBrowserData()).ListTopics(form);
			form.EndAddSubNodes();
			form.AddNode(new HelpTopic("Switch Tool", "Switch Tool\r\n" + HelpUtils.HEAD_LINE
				));
			form.StartAddSubNodes();
			(new SwitchToolObjectBrowserData()).ListTopics(form);
			form.EndAddSubNodes();
			// Closes the Tools level, so Animation Guidelines is added beside Tools rather than
			// among the tool headings.
			form.EndAddSubNodes();
			form.AddNode(new HelpTopic("Animation Guidelines", "Animation Guidelines\r\n" + HelpUtils.HEAD_LINE
				));
			form.StartAddSubNodes();
			(new AnimationGuidelinesObjectBrowserData()).ListTopics(form);
			form.EndAddSubNodes();
		}

		#endregion
	}
	/// <summary>
	/// Adds two flat text topics with no StartAddSubNodes, so both go into whatever level the
	/// caller has open; StickmanBrowserData calls it under its Animation Guidelines node.
	/// </summary>
	public class AnimationGuidelinesObjectBrowserData : IObjectBrowserData {
		#region IObjectBrowserData Members

		public void ListTopics(ObjectBrowserForm form) {
			form.AddNode(new HelpTopic("Quarino -> Stickman -> Video Editing", "Quarino -> Stickman -> Video Editing\r\n" + HelpUtils.HEAD_LINE +
"In all animations projects where there is a lot of data,\r\n" +
"you need a good workflow to produce good results.\r\n" +
"A workflow can be thought of as an assembler line\r\n" +
"where A does his job and sends the result to B.\r\n" +
"\r\n" +
"In this software the workflow is set up for you.\r\n" +
"Build things in Quarino and organize it as a figure library.\r\n" +
"A library is simply a subfolder of 'My Documents\\stickman\\packages'\r\n" +
"\r\n" +
"For every thing you add to your scene, you slow it down.\r\n" +
"Do the important animation first with fewest figures as possible.\r\n" +
"Add decoration to the last.\r\n" +
"\r\n" +
"One trick is to export with small resolution first.\r\n" +
"Take advantage of the features you have in the video editor,\r\n" +
"because it is the result that counts, not your scene.\r\n"));
			// The frame arithmetic in this text assumes 25 frames per second, e.g. 100 frames / 25
			// = 4 seconds.
			form.AddNode(new HelpTopic("Story", "Story\r\n" + HelpUtils.HEAD_LINE +
"It is said 'An animator is an actor with a pencil'.\r\n" +
"\r\n" +
"Sometimes, we have the script ready and just need to perform it.\r\n" +
"The use of camera, the length of each clip and the movements are important.\r\n" +
"For short movies, there is not enough time to develop an emotional relationship\r\n" +
"between the viewer and the characters, unless you put something in they recognize.\r\n" +
"Try put in things you experience every day, as a sign to the viewer that 'this is real'.\r\n" +
"\r\n" +
"For some story planning, a calculator and notepad is required.\r\n" +
"25 frames per second is standard in Stickman.\r\n" +
"This framerate is converted to rendered framerate when exporting.\r\n" +
"When you work in Stickman, the frames per second is always 25.\r\n" +
"\r\n" +
"Length in seconds = Length in frames / 25\r\n" +
"Length in frames = Length in seconds * 25\r\n" +
"\r\n" +
"In a serious project, the workflow of the story goes\r\n" +
"script -> storyboard -> animated storyboard -> real animation.\r\n"));
		}

		#endregion
	}

	public class InToolCameraControlTopic : HelpTopic {
		/// <summary>
		/// The base gets an empty body and Body is then assigned the full text, built around
		/// HelpUtils.HEAD_LINE.
		/// </summary>
		public InToolCameraControlTopic() : base("In-Tool Camera Control", ""
			) {
			Body = "In-Tool Camera Control" + "\r\n" + HelpUtils.HEAD_LINE +
"To activate the camera tool temporarily, press Ctrl+Shift\r\n" +
"When you are done, release Ctrl+Shift to jump back to the previous tool\r\n" +
"\r\n" +
"Left mouse button - Drag to move the camera\r\n" +
"Right mouse button - Drag to rotate the camera\r\n" +
"Middle mouse button or\r\n" +
"Both left and right mouse buttons - Drag to zoom the camera";
		}
	}

	public class ShortcutsActionTopic : HelpTopic {
		/// <summary>
		/// Only newOfSame changes the text: when true, a third shortcut line for N is appended
		/// after the blank line; when false, the body ends with that blank line.
		/// </summary>
		public ShortcutsActionTopic(string type, bool newOfSame) : base("Shortcuts", "") {
			Body = "Shortcuts" + "\r\n" + HelpUtils.HEAD_LINE +
"You can use certain keyboard combinations to make the process go faster:\r\n" +
"\r\n" +
"Ctrl+D\t" + "Duplicate the selected variable" + "\r\n" +
"Ctrl+R\t" + "Rename selected variable" + "\r\n" +
"\r\n" +
(newOfSame ? "N\t" + "Create new node of the same type as currently edited" + "\r\n" : "");
		}
	}
}
