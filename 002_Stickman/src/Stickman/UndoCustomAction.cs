/*
 * Undo entry that wraps another action and forwards Undo, Redo and Description to it. The wrapped
 * action must be set through Action and must also implement ISubUndo, because Undo and Redo cast
 * it to that interface.
 */
using System;
using UndoHandling;
using IxlaNex;

namespace Stickman
{
	public class UndoCustomAction : IUndoAction, ISubUndo
	{
		private IUndoAction m_action;
		public IUndoAction Action
		{
			get { return m_action; }
			set { m_action = value; }
		}

		/// <summary>
		/// Stored and exposed only; no member of this class reads it.
		/// </summary>
		private string m_docName;
		public string DocName
		{
			get { return m_docName; }
			set { m_docName = value; }
		}

		private StickmanForm m_form;

		#region IUndoAction Member

		public UndoCustomAction(StickmanForm form)
		{
			m_form = form;
		}


		public IUndoAction Clone()
		{
			return null;
		}

		public string Description
		{
			get { return m_action.Description; }
		}

		#endregion

		#region IActionItem Members

		/// <summary>
		/// Throws if Action is null or does not implement ISubUndo.
		/// </summary>
		public void Redo()
		{
			((ISubUndo)m_action).Redo();
		}

		public bool Repeatable
		{
			get { return false; }
		}

		public void Undo()
		{
			((ISubUndo)m_action).Undo();
		}

		#endregion
	}
}
