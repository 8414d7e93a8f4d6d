namespace IxlaNex
{
	/// <summary>
	/// Provides undo method for action that affects the animation end.
	/// </summary>
	public class ChangeAnimationEndSubUndo : ISubUndo
	{
		/// <summary>
		/// Stickman application interface.
		/// </summary>
		private IStickman m_app;

		/// <summary>
		/// Old animation end time.
		/// </summary>
		private int m_oldEnd;

		/// <summary>
		/// New animation end time.
		/// </summary>
		private int m_newEnd;

		/// <summary>
		/// Undoes.
		/// </summary>
		public void Undo()
		{
			// Only the stored end value is set back, and nothing is refreshed here.
			m_app.StickmanDocument.AnimationInfo.End = m_oldEnd;
		}
		
		/// <summary>
		/// Redoes.
		/// </summary>
		public void Redo()
		{
			m_app.StickmanDocument.AnimationInfo.End = m_newEnd;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ChangeAnimationEndSubUndo"/>
		/// class using the specified Stickman application interface, old animation end
		/// time and new animation end time.
		/// </summary>
		public ChangeAnimationEndSubUndo(IStickman app, int oldEnd, int newEnd)
		{
			// Both end times are kept as plain values, so later changes to the document do not
			// alter them.
			m_app = app;
			m_oldEnd = oldEnd;
			m_newEnd = newEnd;
		}
	}
}
