using System;
using System.Collections;

namespace UndoHandling
{
	/// <summary>
	/// Keeps the done actions in order with a position between the undone and the redoable ones.
	/// Adding an action drops every action that was undone and not redone.
	/// </summary>
	public class UndoManager
	{
		private ArrayList m_actions = new ArrayList();
		// Number of actions before the position, i.e. the ones that can be undone.
		private int m_position = 0;
		private int m_totalActions = 0;

		/// <summary>
		/// Raised after an action was added, so the title can show it.
		/// </summary>
		public event EventHandler AddedUndoAction;

		/// <summary>
		/// The action is recorded as done already; it is not run here.
		/// </summary>
		public void AddUndo(IUndoAction action)
		{
			if (action == null)
				return;
			m_actions.RemoveRange(m_position, m_actions.Count - m_position);
			m_actions.Add(action);
			m_position = m_actions.Count;
			m_totalActions++;
			if (AddedUndoAction != null)
				AddedUndoAction(this, EventArgs.Empty);
		}

		public void Undo()
		{
			if (m_position == 0)
				return;
			m_position--;
			((IUndoAction)m_actions[m_position]).Undo();
		}

		public void Redo()
		{
			if (m_position == m_actions.Count)
				return;
			((IUndoAction)m_actions[m_position]).Redo();
			m_position++;
		}

		public void Clear()
		{
			m_actions.Clear();
			m_position = 0;
		}

		/// <summary>
		/// The action the next Undo reverses, or null.
		/// </summary>
		public IUndoAction LastAction
		{
			get { return m_position > 0 ? (IUndoAction)m_actions[m_position - 1] : null; }
		}

		/// <summary>
		/// The action the next Redo runs again, or null.
		/// </summary>
		public IUndoAction NextAction
		{
			get { return m_position < m_actions.Count ? (IUndoAction)m_actions[m_position] : null; }
		}

		/// <summary>
		/// Position among the kept actions, e.g. "3/5".
		/// </summary>
		public string PositionText
		{
			get { return m_position + "/" + m_actions.Count; }
		}

		/// <summary>
		/// Actions added since the manager was made; Clear does not reset it.
		/// </summary>
		public int TotalActions
		{
			get { return m_totalActions; }
		}
	}
}
