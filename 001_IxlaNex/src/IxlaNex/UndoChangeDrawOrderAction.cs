using Quarino;
using UndoHandling;

namespace IxlaNex
{
	/// <summary>
	/// Handles undo for change in draw order.
	/// </summary>
	public class UndoChangeDrawOrderAction : IUndoAction, ISubUndo
	{
		/// <summary>
		/// Old draw order state.
		/// </summary>
		private DrawOrderGraph.DrawOrderState m_oldState;

		/// <summary>
		/// New draw order state.
		/// </summary>
		private DrawOrderGraph.DrawOrderState m_newState;

		/// <summary>
		/// Stickman application interface.
		/// </summary>
		private IStickman m_app;

		/// <summary>
		/// Old draw order state.
		/// </summary>
		public DrawOrderGraph.DrawOrderState OldState
		{
			get
			{
				return m_oldState;
			}
			set
			{
				m_oldState = value;
			}
		}

		/// <summary>
		/// New draw order state.
		/// </summary>
		public DrawOrderGraph.DrawOrderState NewState
		{
			get
			{
				return m_newState;
			}
			set
			{
				m_newState = value;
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
				return Language.Stickman.CHANGE_DRAW_ORDER;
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

			// Set draw order
			doc.DrawOrderGraph.Base = m_newState.Copy();

			// Refresh draw operation combo
			m_app.RefreshDrawOperation();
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

			// Set draw order
			doc.DrawOrderGraph.Base = m_oldState.Copy();

			// Refresh draw operation combo
			m_app.RefreshDrawOperation();
		}

		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="UndoChangeDrawOrderAction"/> class using the specified
		/// document.
		/// </summary>
		public UndoChangeDrawOrderAction(IStickman app)
		{
			m_app = app;
		}
	}
}
