/*
 * Records a time change of one key frame and the selected frame before and after it, and replays
 * it. Undo and Redo each remove the same KeyFrame object from the track found by tool type and
 * path, set its time to OldTime or NewTime, add it back and set the matching selected frame.
 * KeyFrame and the four times must be set before use.
 */
namespace IxlaNex
{
	/// <summary>
	/// キー時間を移動した undo
	/// </summary>
	public class UndoMoveKeyFrameAction : UndoHandling.IUndoAction, ISubUndo
	{
		STICKMAN_TOOL_TYPE m_toolType;
		string m_path;
		KeyFrame m_keyFrame;
		int m_oldTime;
		int m_newTime;
		int m_oldSelectedFrame;
		int m_newSelectedFrame;
		IStickman m_app;

		public KeyFrame KeyFrame
		{
			get { return m_keyFrame; }
			set { m_keyFrame = value; }
		}

		public int OldTime
		{
			get { return m_oldTime; }
			set { m_oldTime = value; }
		}

		public int NewTime
		{
			get { return m_newTime; }
			set { m_newTime = value; }
		}

		public int OldSelectedFrame
		{
			get { return m_oldSelectedFrame; }
			set { m_oldSelectedFrame = value; }
		}

		public int NewSelectedFrame
		{
			get { return m_newSelectedFrame; }
			set { m_newSelectedFrame = value; }
		}

		public UndoMoveKeyFrameAction( IStickman app, STICKMAN_TOOL_TYPE toolType, string path )
		{
			m_app = app;
			m_toolType = toolType;
			m_path = path;
		}

		public UndoHandling.IUndoAction Clone()
		{
			return null;
		}

		public void Undo()
		{
			IFrameManager manager = m_app.StickmanDocument.FrameManager( m_toolType, m_path, true );
			// The key is removed before its time changes and re-added afterwards, so the
			// collection takes it in under the new time.
			manager.KeyFrames.RemoveKeyFrame( m_keyFrame );
			m_keyFrame.Time = m_oldTime;
			manager.KeyFrames.AddKeyFrame( m_keyFrame );
			// The selected frame is set before the refresh, so the refreshed key selection
			// reflects the restored frame.
			m_app.SelectedFrame = m_oldSelectedFrame;
			m_app.RefreshSelectedKeyFrames();
		}

		public bool Repeatable
		{
			get { return false; }
		}

		public string Description
		{
			get { return Language.Stickman.MOVE_KEY_FRAME; }
			set {}
		}

		public void Redo()
		{
			IFrameManager manager = m_app.StickmanDocument.FrameManager( m_toolType, m_path, true );
			manager.KeyFrames.RemoveKeyFrame( m_keyFrame );
			m_keyFrame.Time = m_newTime;
			manager.KeyFrames.AddKeyFrame( m_keyFrame );
			m_app.SelectedFrame = m_newSelectedFrame;
			m_app.RefreshSelectedKeyFrames();
		}
	}
}
