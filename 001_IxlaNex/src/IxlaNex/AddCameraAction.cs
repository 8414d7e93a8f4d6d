/*
 * Creates a new camera from a generated name and a color the user picks. The camera is registered
 * as a 720x576 camera frame manager and selected. An undo step holding the camera selection from
 * before and after the add goes to the undo manager.
 */
using System.Drawing;
using System.Windows.Forms;
using UndoHandling;
using static IxlaNex.Language;

namespace IxlaNex
{
	
	public class AddCameraAction
	{
		public static void AddCamera(IStickman app)
		{
			string name = app.StickmanDocument.GenerateCameraName("cam");
			// A null or blank generated name ends the action without a message.
			if(name != null && name.Trim() != "")
			{
				string[] cameraes = app.StickmanDocument.GetCameraes();
				bool exist = false;
				// Compares the name with every existing camera name. A match only shows a message,
				// and no camera is created.
				foreach(string caName in cameraes)
				{
					if(caName == name)
					{
						exist = true;
					}
				}

				if(exist)
				{
					MessageBox.Show(Language.Stickman.A_CAMERA_WITH_SAME_NAME_ALREADY_EXISTS);
				}
				else
				{
					ColorDialog colorDlg = new ColorDialog();
					colorDlg.Color = Color.Blue;
					if(colorDlg.ShowDialog() == DialogResult.OK)
					{
						// Taken before the camera is added, so the undo step can restore the
						// earlier selection.
						SelectedCameraView prevSelectedCameraView = new SelectedCameraView(app);
						// CREATE CAMERA
						CameraFrameManager caFrameManager = new CameraFrameManager(720, 576, name);
						caFrameManager.Color = colorDlg.Color;
						app.StickmanDocument.AddFrameManager(caFrameManager);
						
						app.RefreshCameraControl();
						app.StickmanToolbar.CameraControl.SelectedCamera = name;
						
						SelectedCameraView selectedCameraView = new SelectedCameraView(app);
						UndoAddCameraAction undoAddCameraAction = 
							new UndoAddCameraAction(app, name, 
													caFrameManager.Color, 
													selectedCameraView, prevSelectedCameraView);
						app.UndoManager.AddUndo(undoAddCameraAction);
						
						app.ToolType = STICKMAN_TOOL_TYPE.CAMERA;
					}
				}
			}
		}
	}
}
