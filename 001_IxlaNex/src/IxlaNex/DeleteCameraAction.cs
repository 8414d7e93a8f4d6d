/*
 * Removes the selected camera's frame manager and clears the camera selection. The manager, the
 * camera name and the selection views from before and after the clear are recorded in an
 * UndoDeleteCameraAction.
 */
using System.Windows.Forms;
using static IxlaNex.Language;

namespace IxlaNex
{
	
	public class DeleteCameraAction
	{
		public static void DeleteSelectedCamera(IStickman app)
		{
			CameraControl caControl = app.StickmanToolbar.CameraControl;
			if(caControl.SelectedCamera != null)
			{
				string caName = app.SelectedCamera;
				
				// REMOVE FRAME MANAGER
				CameraFrameManager frameManager = (CameraFrameManager)app.StickmanDocument.FrameManager(STICKMAN_TOOL_TYPE.CAMERA, caName, true);
				app.StickmanDocument.RemoveFrameManager(STICKMAN_TOOL_TYPE.CAMERA, caName);
				
				// UNDO STEP 1
				SelectedCameraView prevSelectedCameraView = new SelectedCameraView(app);
				caControl.SelectedCamera = null;
				SelectedCameraView selectedCameraView = new SelectedCameraView(app);
				
				UndoDeleteCameraAction undoDeleteCameraAction = new UndoDeleteCameraAction(app, selectedCameraView, prevSelectedCameraView);
				undoDeleteCameraAction.CameraName = caName;
				undoDeleteCameraAction.CameraFrameManager = frameManager;
				
				app.UndoManager.AddUndo(undoDeleteCameraAction);
				
				app.RefreshCameraControl();
				app.RefreshSelectedKeyFrames();
				
				app.ToolType = STICKMAN_TOOL_TYPE.CAMERA;
			}
		}
	}
}
