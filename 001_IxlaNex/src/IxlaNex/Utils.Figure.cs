using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace IxlaNex
{
 /// <summary>
 /// The helpers of Utils that work on figures and their drawing.
 /// </summary>
 internal partial class Utils
 {
  /// <summary>
  /// Adds the root matrix and the visibility switch to a figure that lacks them: every root draw
  /// operation is wrapped in its own switch between itself and a shared empty design. Safe to
  /// call on a figure that already has both.
  /// </summary>
  public static void AddUtilsToFigure(QuarinoDocument doc)
  {
	  string rootName = "rootMatrix";
	  if ((doc.Calculator[rootName]) == null)
	  {
		  MatrixElement root = new MatrixElement();
		  root.Name = rootName;
		  doc.Calculator.AddNew(root);
		  IDrawOperation rootOp = DrawOrderManager.GetStandardDrawOperation(root);
		  doc.DrawOrderManager.AddChild(rootOp);
	  }

	  string switchName = "visibilitySwitch";
	  if ((doc.Calculator[switchName]) == null)
	  {
		  SwitchElement visibilitySwitch = new SwitchElement();
		  visibilitySwitch.Name = switchName;
		  doc.Calculator.AddNew(visibilitySwitch);

		  IDrawOperation[] rootOp = doc.DrawOrderManager.GetChildren();

		  DesignElement emptyDesign = new DesignElement();
		  emptyDesign.Name = doc.Calculator.GenerateNewName("empty");
		  doc.Calculator.AddNew(emptyDesign);

		  foreach (IDrawOperation op in rootOp)
			  doc.DrawOrderManager.RemoveChild(op);

		  foreach (IDrawOperation op in rootOp)
		  {
			  IDrawOperation newSwitchOp = DrawOrderManager.GetStandardDrawOperation(visibilitySwitch);
			  DrawOperationCollection newSwitchColl = (DrawOperationCollection)newSwitchOp;
			  IDrawOperation newEmptyOp = DrawOrderManager.GetStandardDrawOperation(emptyDesign);

			  doc.DrawOrderManager.AddChild(newSwitchOp);
			  newSwitchColl.AddChild(op.Copy(doc.Calculator));
			  newSwitchColl.AddChild(newEmptyOp);
		  }
	  }
  }

  /// <summary>
  /// Draws where the camera looks: the outline of its 720x576 frame and a cross at its centre.
  /// The camera matrix places the camera's centre (a default camera stands at 360,288).
  /// </summary>
  public static void DrawCameraReferencePoints(IGraphics g, Matrix cameraMatrix, Color color, Control renderBox, Viewport viewport)
  {
	  PointF[] frame = { new PointF(-360, -288), new PointF(360, -288), new PointF(360, 288), new PointF(-360, 288) };
	  PointF[] cross = { new PointF(-10, 0), new PointF(10, 0), new PointF(0, -10), new PointF(0, 10) };
	  cameraMatrix.TransformPoints(frame);
	  cameraMatrix.TransformPoints(cross);
	  using (Pen pen = new Pen(color, 1))
	  {
		  g.DrawPolygon(renderBox, pen, frame);
		  g.DrawLine(renderBox, pen, cross[0], cross[1]);
		  g.DrawLine(renderBox, pen, cross[2], cross[3]);
	  }
  }
 }
}
