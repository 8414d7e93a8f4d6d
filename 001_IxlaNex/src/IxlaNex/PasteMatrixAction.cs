/*
 * Moves the matrix tool's figure to a copied matrix. The result is converted into offset,
 * rotation, scale and shear, and these are written into the tool's matrix. An undo step is
 * recorded, and change processing runs only if something changed.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace IxlaNex
{
	/// <summary>
	/// Summary description for PasteMatrixAction.
	/// </summary>
	public class PasteMatrixAction
	{
		public static void PasteMatrix(IStickman app)
		{
			app.ToolManager.ReleaseAllControlKeys();
			if (app.ToolManager.Tool is MatrixDrawingTool&&app.CopiedMatrix!=null)
			{
				MatrixDrawingTool tool=(MatrixDrawingTool)app.ToolManager.Tool;
				string path=app.SelectedFigure;
				// The figure matrix is cloned because Invert below changes it in place.
				Matrix figureMatrix=app.StickmanDocument.ParentGraph.ComputeMatrix(path,app.StickmanDocument,app.SelectedFrame).Clone();

				Matrix copiedMatrix=app.CopiedMatrix.Clone();
				Matrix currentMatrix=tool.Matrix.Matrix.Clone();

				// Combines the tool's current matrix with the inverse of the figure's parent
				// transform and the copied matrix. This removes the parent transform from the
				// copied placement.
				Matrix mm=currentMatrix;
				figureMatrix.Invert();
				mm.Multiply(figureMatrix);
				mm.Multiply(copiedMatrix);

				// paste matrix
				MatrixElement info=MatrixElement.GetMatrixInfo(mm);

				UndoSubUndoListAction undo=new UndoSubUndoListAction("Paste Matrix Position");
				MatrixElement previousMatrix=(MatrixElement)tool.Matrix.Copy();

				MatrixElement m=tool.Matrix;
				
				m.Offset=info.Offset;

				// The new angle goes through RotateFunction.Rotate together with the current angle
				// instead of being assigned directly.
				m.Rotate=ExpressionLib.RotateFunction.Rotate(info.Rotate,m.Rotate);
				
				m.Scale=info.Scale;
				// Scales that differ by less than 0.001 are made exactly uniform. Example:
				// (1.0004, 1.0) becomes (1.0004, 1.0004).
				if (Math.Abs(m.Scale.X-m.Scale.Y)<0.001f)
				{
					m.Scale=new PointF(m.Scale.X,m.Scale.X);
				}

				m.Shear=info.Shear;

				// The sub-undo is added whether or not anything changed. ProcessChanged and the
				// refresh run only when HasChanged reports a change.
				undo.AddSubUndo(new ChangeVariableSubUndo(app,previousMatrix,(MatrixElement)tool.Matrix.Copy()));
				if (MatrixDrawingTool.HasChanged(previousMatrix,tool.Matrix))
				{
					tool.ProcessChanged(undo);
					app.RefreshGraphics();
				}
				app.ToolType=STICKMAN_TOOL_TYPE.MATRIX;
			}
		}
	}
}
