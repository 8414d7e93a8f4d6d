/*
 * Gives the object browser the matrix tool's help. ListTopics adds five HelpTopic objects through
 * AddNode: four gesture topics, then a general explanation of matrices.
 */
namespace HelpLib
{
	public class MatrixToolObjectBrowserData : IObjectBrowserData
	{
		#region constructors
		public MatrixToolObjectBrowserData()
		{
		}
		#endregion

		#region methods
		public void ListTopics(ObjectBrowserForm form)
		{
			form.AddNode(new HelpTopic("Move",
				"Move\r\n" +
				HelpUtils.HEAD_LINE +
				"Press left mouse button, drag and release.\r\n"));

			form.AddNode(new HelpTopic("Rotate",
				"Rotate\r\n" +
				HelpUtils.HEAD_LINE +
				"Press right mouse button, drag and release.\r\n"));

			// Resize offers three alternative gestures joined by 'or' lines, then notes that
			// holding Shift after pressing the button turns off snapping.
			form.AddNode(new HelpTopic("Resize",
				"Resize\r\n" +
				HelpUtils.HEAD_LINE +
				"Hold Shift, press left mouse button, drag and release.\r\n" +
				"or\r\n" +
				"Press both mouse buttons, drag and release.\r\n" +
				"or\r\n" +
				"Hold the mouse cursor over a corner of the grid,\r\n" +
				"press left mouse button, drag and release.\r\n" +
				"\r\n" +
				"To turn off snapping, press and hold shift after pressing the mouse button.\r\n"));

			// Flip is started from the grid's edges while Resize uses its corners; both carry the
			// same note about snapping.
			form.AddNode(new HelpTopic("Flip",
				"Flip\r\n" +
				HelpUtils.HEAD_LINE +
				"Hold the mouse cursor over one of the edges of the grid,\r\n" +
				"press left mouse button, drag and release.\r\n" +
				"\r\n" +
				"To turn off snapping, press and hold shift after pressing the mouse button.\r\n"));

			// The general topic describes a matrix as a coordinate system. Multiplying matrices
			// combines systems and the order matters, since A*B differs from B*A, and 1/A is the
			// inverse. The topic ends with a small tree drawn with '|-' lines that shows a matrix
			// node nested in another with graphics below it.
			form.AddNode(new HelpTopic("About Matrix Tool",
				"About Matrix Tool\r\n" +
				HelpUtils.HEAD_LINE +
				"A matrix is kind of way to describe a coordinate system.\r\n" +
				"In matrix tool, we can manipulate the matrix by moving, rotate or resize\r\n" +
				"a grid with a center.\r\n" +
				"It is not necessary to understand the underlying behaviour of matrix\r\n" +
				"to use it. Just think of it as a 'box' we can put things and move around.\r\n" +
				"\r\n" +
				"Matrix multiplication is used to combine coordinate systems\r\n" +
				"together and create one, new coordinate system.\r\n" +
				"For example: A*B = C\r\n" +
				"A*B and B*A is not the same!\r\n" +
				"\r\n" +
				"A matrix can be inverted:\r\n" +
				"1/A is the inverse of A.\r\n" +
				"\r\n" +
				"In Quarino, matrix nodes are combined to draw graphics to the screen:\r\n" +
				"leftHandMatrix\r\n" +
				"|- leftHand (matrix)\r\n" +
				"   |- (left hand graphics)\r\n"));

		}
		#endregion
	}
}
