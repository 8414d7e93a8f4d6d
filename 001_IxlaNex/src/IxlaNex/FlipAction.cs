/*
 * Mirrors the selected figure by negating one axis of a copy of the matrix tool's scale. The copy
 * is stored as a key frame at the selected frame, inside a single undo step. The cast to
 * MatrixDrawingTool throws unless that tool is active.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace IxlaNex
{
	/// <summary>
	/// Summary description for FlipAction.
	/// </summary>
	public class FlipAction
	{
		public static void FlipHorizontalMatrix(IStickman app)
		{
			MatrixDrawingTool tool=(MatrixDrawingTool)app.ToolManager.Tool;
			string path=app.SelectedFigure;
			// The change is made on a copy so the tool's own matrix changes only through the key
			// frame added below.
			MatrixElement m=(MatrixElement)tool.Matrix.Copy();

			// Only X is negated. Example: scale (2, 1) becomes (-2, 1), and flipping again gives
			// back (2, 1).
			m.Scale=new PointF(-m.Scale.X,m.Scale.Y);
			UndoSubUndoListAction undo=new UndoSubUndoListAction(Language.Quarino.FLIP+" '"+path+"'");
			StickmanHelper helper=new StickmanHelper(app,undo);
			IFrameManager fm=app.StickmanDocument.FrameManager(STICKMAN_TOOL_TYPE.MATRIX,path,true);
			
			helper.AddKeyFrame(app.SelectedFrame,m,fm);
			helper.Refresh();
			app.UndoManager.AddUndo(undo);
		}

		public static void FlipVerticalMatrix(IStickman app)
		{
			MatrixDrawingTool tool=(MatrixDrawingTool)app.ToolManager.Tool;
			string path=app.SelectedFigure;
			MatrixElement m=(MatrixElement)tool.Matrix.Copy();

			// The vertical flip negates only Y. Example: (2, 1) becomes (2, -1).
			m.Scale=new PointF(m.Scale.X,-m.Scale.Y);
			UndoSubUndoListAction undo=new UndoSubUndoListAction(Language.Quarino.FLIP+" '"+path+"'");
			StickmanHelper helper=new StickmanHelper(app,undo);
			IFrameManager fm=app.StickmanDocument.FrameManager(STICKMAN_TOOL_TYPE.MATRIX,path,true);
			
			helper.AddKeyFrame(app.SelectedFrame,m,fm);
			helper.Refresh();
			app.UndoManager.AddUndo(undo);
		}
	}
}
