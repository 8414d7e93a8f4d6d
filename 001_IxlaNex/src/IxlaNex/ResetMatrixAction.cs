/*
 * When the matrix tool type is active, sets a key frame holding a default MatrixElement at the
 * selected frame for the selected figure, as one undo step. Any other tool type does nothing.
 */
namespace IxlaNex
{
	/// <summary>
	/// Summary description for ResetMatrixAction.
	/// </summary>
	public class ResetMatrixAction
	{
		public static void ResetMatrix(IStickman app)
		{
			STICKMAN_TOOL_TYPE toolType=app.ToolType;
			switch(toolType)
			{
				case STICKMAN_TOOL_TYPE.MATRIX:
					IFrameManager fm=app.StickmanDocument.FrameManager(toolType,app.SelectedFigure,true);
					UndoSubUndoListAction undo=new UndoSubUndoListAction("Reset Matrix");
					StickmanHelper helper=new StickmanHelper(app,undo);

					helper.AddKeyFrame(app.SelectedFrame,new MatrixElement(),fm);

					helper.Refresh();
					app.UndoManager.AddUndo(undo);
					break;
			}
			
		}
	}
}
