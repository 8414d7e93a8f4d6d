using System;
using UndoHandling;
using Quarino;

namespace IxlaNex
{
	/// <summary>
	/// Action for undo of deleting camera.
	/// </summary>
	public class UndoDeleteCameraAction: IUndoAction, ISubUndo
	{
		/// <summary>
		/// Camera frame manager.
		/// </summary>
		private CameraFrameManager m_cameraFrameManager;

		/// <summary>
		/// Camera name.
		/// </summary>
		private string m_cameraName;

		/// <summary>
		/// Stickman document interface.
		/// </summary>
		private IStickman m_app;

		/// <summary>
		/// Old selected camera view.
		/// </summary>
		private SelectedCameraView m_oldView;

		/// <summary>
		/// New selected camera view.
		/// </summary>
		private SelectedCameraView m_newView;
		
 
		/// <summary>
		/// Camera name.
		/// </summary>
		public string CameraName
		{
			get
			{
				return m_cameraName;
			}
			set
			{
				m_cameraName = value;
			}
		}

		/// <summary>
		/// Camera frame manager.
		/// </summary>
		public CameraFrameManager CameraFrameManager
		{
			get
			{
				return m_cameraFrameManager;
			}
			set
			{
				m_cameraFrameManager = value;
			}
		}


		/// <summary>
		/// Clone method.
		/// </summary>
		public UndoHandling.IUndoAction Clone()
		{
			return null;
		}

		/// <summary>
		/// Description.
		/// </summary>
		public string Description
		{
			get
			{
				// The description uses the DESIGN_CAMERA text with the camera name.
				return Language.Stickman.DESIGN_CAMERA + " '" + m_cameraName + "'";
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

			// The camera is removed by name, while undo re-adds the stored manager instance with
			// its key frames.
			doc.RemoveFrameManager(STICKMAN_TOOL_TYPE.CAMERA, m_cameraName);
			m_app.RefreshCameraControl();

			// Refresh the camera list before restoring the selection so the view matches the list.
			m_newView.Restore();

			m_app.ToolType = STICKMAN_TOOL_TYPE.CAMERA;		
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

			// Re-add camera frame manager
			doc.AddFrameManager(m_cameraFrameManager); 
			m_app.RefreshCameraControl();

			m_oldView.Restore();

			m_app.ToolType = STICKMAN_TOOL_TYPE.CAMERA;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="UndoDeleteCameraAction"/>
		/// class using the specified document.
		/// </summary>
		public UndoDeleteCameraAction(IStickman app, SelectedCameraView newView, SelectedCameraView oldView)
		{
			// The name and manager are set through properties after construction and must be set
			// before undo or redo runs.
			m_app = app;
			m_newView = newView;
			m_oldView = oldView;
		}
	}
}
