using System.Drawing;

namespace IxlaNex
{
	/// <summary>
	/// Summary description for ResetCameraAction.
	/// </summary>
	public class ResetCameraAction
	{
		/// <summary>
		/// Resets the selected camera, or the design camera when the camera tool is not active, to
		/// a default matrix with the given offset.
		/// </summary>
		public static void ResetSelectedCamera(IStickman app)
		{
			MatrixElement m=new MatrixElement();
			m.Offset=new PointF(360,288);
			UndoSubUndoListAction undo=new UndoSubUndoListAction(Language.Stickman.RESET_CAMERA_TOOL);
			StickmanHelper helper=new StickmanHelper(app,undo);
			
			// add key to selected camera
			if (app.ToolType==STICKMAN_TOOL_TYPE.CAMERA)
			{
				IFrameManager fm=app.StickmanDocument.FrameManager(app.ToolType,app.SelectedPath,true);
				helper.AddKeyFrame(app.SelectedFrame,m,fm);
			}
			else  // set design camera
			{
				helper.SetDesignCamera(m);
			}

			// refresh graphics
			helper.Refresh();
			app.UndoManager.AddUndo(undo);
		}
	}
}
