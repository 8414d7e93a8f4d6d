namespace IxlaNex
{
	/// <summary>
	/// Provides undo method for action that update key.
	/// </summary>
	public class UpdateKeyFrameSubUndo : ISubUndo
	{
		/// <summary>
		/// Stickman application interface.
		/// </summary>
		private IStickman m_app;

		/// <summary>
		/// Tool type.
		/// </summary>
		private STICKMAN_TOOL_TYPE m_toolType;

		/// <summary>
		/// Path.
		/// </summary>
		private string m_path;

		/// <summary>
		/// Frame number.
		/// </summary>
		private int m_frame;

		/// <summary>
		/// Old value.
		/// </summary>
		private IVariable m_oldValue;

		/// <summary>
		/// New value.
		/// </summary>
		private IVariable m_newValue;

		/// <summary>
		/// Undoes.
		/// </summary>
		public void Undo()
		{
			// The manager is found again by tool type and path, because the stored manager may no
			// longer be the one in the document.
			IFrameManager itm = (IFrameManager)m_app.StickmanDocument.FrameManager(m_toolType, m_path, true);
			itm.UpdateKeyFrame(m_frame, m_oldValue);
			// Ends the temporary key so the restored value becomes the shown state.
			itm.EndTempKey();
		}
		
		/// <summary>
		/// Redoes.
		/// </summary>
		public void Redo()
		{
			IFrameManager itm = (IFrameManager)m_app.StickmanDocument.FrameManager(m_toolType, 
				m_path, true);
			itm.UpdateKeyFrame(m_frame, m_newValue);
			itm.EndTempKey();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="UpdateKeyFrameSubUndo"/>
		/// class using the specified drawing tool application interface, frame manager,
		/// frame number, old variable value and new variable value.
		/// </summary>
		public UpdateKeyFrameSubUndo(IStickman app, IFrameManager manager, int frame,
			IVariable oldValue, IVariable newValue)
		{
			m_app = app;
			// Only the tool type and path key of the manager are kept, and the manager itself is
			// fetched again later.
			m_toolType = manager.ToolType;
			m_path = manager.PathKey;
			m_frame = frame;
			m_oldValue = oldValue;
			// The new value is copied so later edits to the live variable cannot change what redo
			// writes back. The old value is stored as passed in.
			m_newValue = newValue.Copy();
		}
	}
}
