using UndoHandling;

namespace IxlaNex
{
	/// <summary>
	/// Handles undo for the delete key frame action.
	/// </summary>
	public class UndoDeleteKeyFrameAction : IUndoAction, ISubUndo
	{
		/// <summary>
		/// The removed key frame.
		/// </summary>
		private KeyFrame m_keyFrame;

		/// <summary>
		/// Key frame tool type.
		/// </summary>
		private STICKMAN_TOOL_TYPE m_keyFrameType;

		/// <summary>
		/// Path.
		/// </summary>
		private string m_path;

		/// <summary>
		/// New selected frame.
		/// </summary>
		private int m_newSelectedFrame;

		/// <summary>
		/// Stickman interface.
		/// </summary>
		private IStickman m_app;


		/// <summary>
		/// Key frame tool type.
		/// </summary>
		public STICKMAN_TOOL_TYPE KeyFrameType
		{
			get
			{
				return m_keyFrameType;
			}
			set
			{
				m_keyFrameType = value;
			}
		}

		/// <summary>
		/// Path.
		/// </summary>
		public string Path
		{
			get
			{
				return m_path;
			}
			set
			{
				m_path = value;
			}
		}


		/// <summary>
		/// Gets the key frame collection to which key frame belongs.
		/// </summary>
		private KeyFrameCollection GetKeyFrames()
		{
			StickmanDocument doc = m_app.StickmanDocument;
			IFrameManager itm = (IFrameManager)doc.FrameManager(m_keyFrameType, m_path, true);
            // The manager is fetched again each time instead of being kept, so these steps work on
            // the manager currently in the document.
            return itm.KeyFrames;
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
				return Language.Stickman.DELETE_KEY;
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
			KeyFrameCollection keyFrames = GetKeyFrames();
			// The key frame is removed by reference, so the same instance that undo added must be
			// used.
			keyFrames.RemoveKeyFrame(m_keyFrame);

			// End temp key
			if (m_keyFrameType == STICKMAN_TOOL_TYPE.MATRIX)
			{
				// Only matrix managers have a temporary key ended here, and other types are
				// refreshed only.
				MatrixFrameManager itm = (MatrixFrameManager)m_app.StickmanDocument
					.FrameManager(STICKMAN_TOOL_TYPE.MATRIX, m_path, true);
				itm.EndTempKey();
			}
			m_app.RefreshSelectedKeyFrames();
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
			KeyFrameCollection keyFrames = GetKeyFrames();
			keyFrames.AddKeyFrame(m_keyFrame);
			// After re-adding, the selection moves to the restored key frame so it is visible.
			m_app.SelectedFrame = m_keyFrame.Time;

			// End temp key
			if (m_keyFrameType == STICKMAN_TOOL_TYPE.MATRIX)
			{
				MatrixFrameManager itm = (MatrixFrameManager)m_app.StickmanDocument
					.FrameManager(STICKMAN_TOOL_TYPE.MATRIX, m_path, true);
				itm.EndTempKey();
			}
			m_app.RefreshSelectedKeyFrames();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="UndoDeleteKeyFrameAction"/>
		/// class using the specified Stickman application interface, removed key frame,
		/// key frame tool type and new selected frame.
		/// </summary>
		public UndoDeleteKeyFrameAction(IStickman app, KeyFrame keyFrame,
			string path, STICKMAN_TOOL_TYPE keyFrameType,
			int newSelectedFrame)
		{
			m_app = app;
			m_keyFrame = keyFrame;
			m_path = path;
			m_keyFrameType = keyFrameType;
			// The new selected frame is stored but neither undo nor redo reads it.
			m_newSelectedFrame = newSelectedFrame;
		}
	}
}
