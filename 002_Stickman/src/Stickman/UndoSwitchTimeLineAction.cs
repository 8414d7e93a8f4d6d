/*
 * Undoable switch between the form's two time-line views. Undo and Redo both flip ShowFrameControl
 * and refresh the selected key frames, because the toggle is its own inverse. This holds only
 * while each call runs against the state the previous one left.
 */
using IxlaNex;

namespace Stickman
{
	public class UndoSwitchTimeLineAction : UndoHandling.IUndoAction, ISubUndo
	{
		private StickmanForm m_form;

		public UndoSwitchTimeLineAction(StickmanForm form)
		{
			m_form = form;
		}

		#region IUndoAction Member

		public UndoHandling.IUndoAction Clone()
		{
			return null;
		}

		#endregion

		#region IActionItem Members

		public void Undo()
		{
			// Flipping, rather than storing the old value, relies on Undo and Redo alternating.
			m_form.ShowFrameControl = !m_form.ShowFrameControl;
			m_form.RefreshSelectedKeyFrames();
		}

		public bool Repeatable
		{
			get { return false; }
		}

		public string Description
		{
			get { return "Switch Time Line"; }
		}

		public void Redo()
		{
			m_form.ShowFrameControl = !m_form.ShowFrameControl;
			m_form.RefreshSelectedKeyFrames();
		}

		#endregion
	}
}
