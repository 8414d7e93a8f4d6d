using System;
using System.Drawing;
using Quarino;
using UndoHandling;

namespace IxlaNex
{
	/// <summary>
	/// Action for undo after adding camera.
	/// </summary>
	public class UndoAddCameraAction : IUndoAction, ISubUndo
	{
		/// <summary>
		/// Camera name.
		/// </summary>
		private string m_cameraName;

		/// <summary>
		/// Camera color.
		/// </summary>
		private Color m_cameraColor;

		
		/// <summary>
		/// New selected camera view.
		/// </summary>
		private RefreshLib.IView m_selectedCameraView;

		/// <summary>
		/// Old selected camera view.
		/// </summary>
		private RefreshLib.IView m_oldSelectedCameraView;


		/// <summary>
		/// Stickman document interface.
		/// </summary>
		private IStickman m_app;


		/// <summary>
		/// Clone method.
		/// </summary>
		public UndoHandling.IUndoAction Clone()
		{
			// Returning null means this step cannot be cloned.
			return null;
		}

		/// <summary>
		/// Description.
		/// </summary>
		public string Description
		{
			get
			{
				return Language.Stickman.ADD_CAMERA + " '" + m_cameraName + "'";
			}
			set
			{
			}
		}

		/// <summary>
		/// Redo.
		/// </summary>
		public void Redo()
		{
			StickmanDocument doc = m_app.StickmanDocument;

			// Add camera
			CameraFrameManager itm = new CameraFrameManager(720, 720, m_cameraName);
			itm.Color = m_cameraColor;

			doc.AddFrameManager(itm);

			m_app.RefreshCameraControl();
			// Restore the selection only after the camera list is refreshed, so the view can find
			// the re-added camera.
			m_selectedCameraView.Restore();
		}

		/// <summary>
		/// Repeatable flag.
		/// </summary>
		public bool Repeatable
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Undo.
		/// </summary>
		public void Undo()
		{
			StickmanDocument doc = m_app.StickmanDocument;

			// Delete camera
			doc.RemoveFrameManager(STICKMAN_TOOL_TYPE.CAMERA, m_cameraName);

			// The camera list is refreshed before the old selection is restored, so the removed
			// camera is no longer offered.
			m_app.RefreshCameraControl();
			m_oldSelectedCameraView.Restore();

			m_app.ToolType = STICKMAN_TOOL_TYPE.CAMERA;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="UndoAddCameraAction"/>
		/// class using the specified document, camera name, camera color,
		/// new selected camera view and old selected camera view.
		/// </summary>
		public UndoAddCameraAction(IStickman app, string cameraName, Color cameraColor,
			SelectedCameraView view, SelectedCameraView oldSelectedCameraView)
		{
			m_app = app;
			m_cameraName = cameraName;
			m_cameraColor = cameraColor;
			m_selectedCameraView = view;
			m_oldSelectedCameraView = oldSelectedCameraView;
			// Building this step also switches the tool to camera mode.
			m_app.ToolType = STICKMAN_TOOL_TYPE.CAMERA;
		}
	}
}
