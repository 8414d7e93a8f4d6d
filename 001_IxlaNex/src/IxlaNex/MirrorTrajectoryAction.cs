/*
 * Mirrors every key frame of the selected figure's MATRIX frame manager, horizontally by scaling X
 * by -1 or vertically by scaling Y by -1. The results are re-keyed at the same times in one undo
 * entry.
 */
using System.Windows.Forms;
using UndoHandling;
using System.Drawing.Drawing2D;

namespace IxlaNex
{
    public class MirrorTrajectoryAction
    {
		public static void MirrorTrajectoryHorizontal(IStickman app)
		{
			Matrix mirror = new Matrix();
			mirror.Scale(-1, 1);
			
			MirrorTrajectory(app, mirror);
		}

		public static void MirrorTrajectoryVertical(IStickman app)
		{
			Matrix mirror = new Matrix();
			mirror.Scale(1, -1);
			
			MirrorTrajectory(app, mirror);
		}
		
        public static void MirrorTrajectory(IStickman app, Matrix mirror)
        {
            string figure = app.SelectedFigure;

            if (figure == null)
                return;

            // Undo > Key > Setup
            IFrameManager matrixManager
                = app.StickmanDocument.FrameManager(STICKMAN_TOOL_TYPE.MATRIX,
                figure, true);

            UndoSubUndoListAction undoAction
                = new UndoSubUndoListAction("Mirror Trajectory Horizontal");

            StickmanHelper helper = new StickmanHelper(app, undoAction);
            
            KeyFrame[] keyFrames = matrixManager.KeyFrames.GetKeyFrames();

			foreach (KeyFrame keyFrame in keyFrames)
			{
			    Matrix matrix = new Matrix();
				MatrixElement mat = keyFrame.Tag as MatrixElement;
				// Multiply prepends by default, so the result applies the key frame's matrix first
				// and the mirror second; a key frame that puts the origin at (100,50) puts it at
				// (-100,50) after a horizontal mirror.
				matrix.Multiply(mirror);
				matrix.Multiply(mat.Matrix);
				MatrixElement newValue = MatrixElement.GetMatrixInfo(matrix);
				
			    helper.AddKeyFrame(keyFrame.Time, newValue, matrixManager);
			}

            app.UndoManager.AddUndo(undoAction);
            helper.Refresh();
        }
    }
}
