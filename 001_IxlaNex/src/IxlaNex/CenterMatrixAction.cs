/*
 * Moves the selected figure's matrix origin to the average position of its control points at the
 * selected frame, and shifts the control points by the distance the origin moved in document
 * coordinates. The points come from the figure's QuarinoDocument and the matrix value from its
 * MATRIX frame manager. Both results are keyed at the selected frame through a StickmanHelper into
 * one undo entry named Center Matrix.
 */
using System.Windows.Forms;
using UndoHandling;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace IxlaNex
{
    public class CenterMatrixAction
    {
        public static void CenterMatrix(IStickman app)
        {
            string figure = app.SelectedFigure;

            if (figure == null)
                return;

            // Undo > Key > Setup
            QuarinoDocument doc = app.StickmanDocument.GetFigure(figure);
			ControlPointCollection cpCollection = ControlPointCollection.FromDocument(doc);
			PointElement[] points = cpCollection.GetPoints();
			
			// With no control points there is no average to take, so the method stops before any
			// frame manager is requested.
			if (points.Length == 0)
				return;
			
			// Get The Matrix Manager
            IFrameManager matrixManager
                = app.StickmanDocument.FrameManager(STICKMAN_TOOL_TYPE.MATRIX,
                figure, true);

			MatrixElement matrixElement = matrixManager.VariableAt(app.SelectedFrame) as MatrixElement;
			// Edits go to the result of Copy, not to the value held by the manager, and reach the
			// document only through AddKeyFrame below.
			matrixElement = matrixElement.Copy() as MatrixElement;

			// compute average position;
			double x = 0, y = 0;
			foreach (PointElement point in points)
			{
				// Each point is mapped through the placement and then through the matrix, so the
				// average lands in the same space that is then assigned to Offset; for example,
				// points mapping to (0,0) and (10,20) average to (5,10).
				PointF eleCenter = matrixElement.PointToParent(doc.Placement.PointToParent(point.Pos));
				x += eleCenter.X;
				y += eleCenter.Y;
			}
			
			float averageX = (float)(x / points.Length);
			float averageY = (float)(y / points.Length);
			PointF newCenter = new PointF(averageX, averageY);

			// compute current center
			PointF oldCenter = doc.Placement.PointToChild(matrixElement.PointToChild(new PointF(0, 0)));
			
			// set new matrix center
			matrixElement.Offset = new PointF(newCenter.X, newCenter.Y);
			
			// The origin is mapped back into document space both before and after Offset changes,
			// so oldCenter must be taken before that assignment.
			PointF matrixCenter = doc.Placement.PointToChild(matrixElement.PointToChild(new PointF(0, 0)));

			// Get The ControlPoint Manager
            IFrameManager pointManager
                = app.StickmanDocument.FrameManager(STICKMAN_TOOL_TYPE.CONTROL_POINTS,
                figure + "\\Root", true);

            ControlPointStateCollection collection
                = new ControlPointStateCollection();
				
			// diff is how far the origin moved in document coordinates; adding it to every point's
			// Pos moves the points by that same amount.
			PointF diff = new PointF(matrixCenter.X - oldCenter.X, matrixCenter.Y - oldCenter.Y);
			
			foreach (PointElement point in points)
			{
				collection.Add(point.Name, new PointF(point.Pos.X + diff.X, point.Pos.Y + diff.Y));
			}
			
			UndoSubUndoListAction undoAction
				= new UndoSubUndoListAction("Center Matrix");

			StickmanHelper helper = new StickmanHelper(app, undoAction);
			// Both key frames go to the same helper and undo list, so one undo reverts the matrix
			// and the points together.
			helper.AddKeyFrame(app.SelectedFrame, matrixElement, matrixManager);
			helper.AddKeyFrame(app.SelectedFrame, collection, pointManager);
			
			app.UndoManager.AddUndo(undoAction);
			helper.Refresh();
        }
    }
}
