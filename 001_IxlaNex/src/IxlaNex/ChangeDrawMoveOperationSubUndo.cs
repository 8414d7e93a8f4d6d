using System;

namespace IxlaNex
{
	/// <summary>
	/// Provides undo method for action that changes draw move operation time.
	/// </summary>
	public class ChangeDrawMoveOperationSubUndo : ISubUndo
	{
		/// <summary>
		/// Stickman application interface.
		/// </summary>
		private IStickman m_app;

		/// <summary>
		/// Index for the move operation.
		/// </summary>
		private int m_moveOperationIndex;

		/// <summary>
		/// Old time.
		/// </summary>
		private int m_oldTime;

		/// <summary>
		/// New time.
		/// </summary>
		private int m_newTime;

		/// <summary>
		/// Undoes.
		/// </summary>
		public void Undo()
		{
			// Get move operation
			DrawOrderGraph.MoveOperation moveOperation = (DrawOrderGraph.MoveOperation)
				m_app.StickmanDocument.DrawOrderGraph.MoveOperations[m_moveOperationIndex];

			// Set time
			moveOperation.Time = m_oldTime;
		}
		
		/// <summary>
		/// Redoes.
		/// </summary>
		public void Redo()
		{
			// Get move operation
			DrawOrderGraph.MoveOperation moveOperation = (DrawOrderGraph.MoveOperation)
				m_app.StickmanDocument.DrawOrderGraph.MoveOperations[m_moveOperationIndex];

			// Set time
			moveOperation.Time = m_newTime;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ChangeDrawMoveOperationSubUndo"/>
		/// class using the specified Stickman application interface, move operation index, old time
		/// and new time.
		/// </summary>
		public ChangeDrawMoveOperationSubUndo(IStickman app, int moveOperationIndex,
			int oldTime, int newTime)
		{
			// The operation is kept by its index, so undo and redo expect MoveOperations to hold
			// the same order as when this step was made.
			m_app = app;
			m_moveOperationIndex = moveOperationIndex;
			m_oldTime = oldTime;
			m_newTime = newTime;
		}
	}
}
