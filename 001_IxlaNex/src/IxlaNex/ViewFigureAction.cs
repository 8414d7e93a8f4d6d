/*
 * Centers the selected figure by shifting a camera's offset so the figure's matrix origin lands on
 * a fixed view center, then records an undo entry. With the camera tool active and a camera
 * selected, the camera element for the selected frame is moved. Otherwise the design camera is
 * moved. Graphics are refreshed whenever a figure is selected.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

using UndoHandling;
using SvenLib;

namespace IxlaNex
{
	/// <summary>
	/// Action for viewing selected figure in the middle of the window.
	/// </summary>
	public class ViewFigureAction
	{
		public ViewFigureAction()
		{}

		/// <summary>
		/// Performs the action.
		/// </summary>
		public static void ViewFigure(IStickman app)
		{
			// With no figure selected nothing happens, not even a refresh.
			if (app.SelectedFigure != null)
			{
				// Get figure matrix
				string selectedFigure = app.SelectedFigure;
				Matrix matrix;
				matrix = app.StickmanDocument.ParentGraph.ComputeMatrix(selectedFigure,
					app.StickmanDocument, app.SelectedFrame);
				
				// Compute offset change
				System.Drawing.PointF viewCenter = new PointF(360, 288);
				// The figure's origin is the translation part of its computed matrix.
				PointF matrixOffset = new PointF(matrix.OffsetX, matrix.OffsetY);

				IxlaNex.STICKMAN_TOOL_TYPE toolType = 
					(IxlaNex.STICKMAN_TOOL_TYPE)app.ToolType;

				if (toolType == STICKMAN_TOOL_TYPE.CAMERA && 
					app.StickmanToolbar.CameraControl.SelectedCamera != null)
				{
					// Set camera
					CameraFrameManager frameManager = (CameraFrameManager)app.StickmanDocument
						.FrameManager(toolType, app.SelectedCamera, true);
					MatrixElement matrixElement = frameManager.CameraAt(app.SelectedFrame);

					// Register undo sub undo action
					ISubUndo subUndoAction;
					UndoSubUndoListAction undoAction = new UndoSubUndoListAction("View Figure");
					// The copy is taken before the offset changes, so it holds the old camera
					// state for undo.
					MatrixElement copy = (MatrixElement)matrixElement.Copy();
					matrixOffset = matrixElement.PointToParent(matrixOffset);
					// New offset = viewCenter + (offset - origin); e.g. offset (100,100) and
					// parent-space origin (200,150) give (360,288) + (-100,-50) = (260,238).
					matrixElement.Offset = Vecmath.Add(viewCenter, Vecmath.Subtract(matrixElement.Offset, matrixOffset));

					// The undo entry is registered only when the camera actually changed.
					if (MatrixDrawingTool.HasChanged(copy, (MatrixElement)matrixElement))
					{
						subUndoAction = new ChangeCameraSubUndo(app, copy, matrixElement);
						undoAction.AddSubUndo(subUndoAction);

						app.UndoManager.AddUndo(undoAction);
					}
				}
				else
				{
					// Register undo sub undo action
					ISubUndo subUndoAction;
					UndoSubUndoListAction undoAction = new UndoSubUndoListAction("View Figure");
					MatrixElement copy = (MatrixElement)app.DesignCamera.Copy();
					matrixOffset = app.DesignCamera.PointToParent(matrixOffset);
					app.DesignCamera.Offset = Vecmath.Add(viewCenter, Vecmath.Subtract(app.DesignCamera.Offset, matrixOffset));

					if (MatrixDrawingTool.HasChanged(copy, app.DesignCamera))
					{
						subUndoAction = new ChangeCameraSubUndo(app, copy, app.DesignCamera);
						undoAction.AddSubUndo(subUndoAction);

						app.UndoManager.AddUndo(undoAction);
					}
				}

				app.RefreshGraphics();
			}
		}
	}
}
