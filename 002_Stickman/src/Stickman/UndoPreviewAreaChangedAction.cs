/*
 * Undoable change of the time line's preview area. It holds the slider's start frame, preview
 * length and offset both before and after the change. Undo and Redo write one of the two sets back
 * to the form and then refresh the slider.
 */
using IxlaNex;

namespace Stickman
{
	public class UndoPreviewAreaChangedAction : UndoHandling.IUndoAction, ISubUndo
	{
		private StickmanForm m_form;

		/// <summary>
		/// State restored by Undo.
		/// </summary>
		private int m_oldPreviewStart;
		private int m_oldPreviewLength;
		private int m_oldPreviewOffset;

		/// <summary>
		/// State reapplied by Redo.
		/// </summary>
		private int m_newPreviewStart;
		private int m_newPreviewLength;
		private int m_newPreviewOffset;

		public UndoPreviewAreaChangedAction(StickmanForm form,
			int oldPreviewStart, int oldPreviewLength, int oldPreviewOffset,
			int newPreviewStart, int newPreviewLength, int newPreviewOffset)
		{
			m_form = form;

			m_oldPreviewStart = oldPreviewStart;
			m_oldPreviewLength = oldPreviewLength;
			m_oldPreviewOffset = oldPreviewOffset;

			m_newPreviewStart = newPreviewStart;
			m_newPreviewLength = newPreviewLength;
			m_newPreviewOffset = newPreviewOffset;
		}



		#region IUndoAction Member

		public UndoHandling.IUndoAction Clone()
		{
			return null;
		}

		#endregion

		#region IActionItem Members

		/// <summary>
		/// The offset is written to both the slider and OffsetControl so the two controls keep
		/// showing the same value.
		/// </summary>
		public void Undo()
		{
			m_form.slider.StartFrame = m_oldPreviewStart;
			m_form.slider.PreviewLength = m_oldPreviewLength;
			m_form.slider.Offset = m_oldPreviewOffset;

			m_form.OffsetControl.Offset = m_oldPreviewOffset;

			// The refresh comes last, after all three values are set.
			m_form.RefreshSlider();
		}

		public bool Repeatable
		{
			get { return false; }
		}

		public string Description
		{
			get { return "Change Time Line"; }
		}

		public void Redo()
		{
			m_form.slider.StartFrame = m_newPreviewStart;
			m_form.slider.PreviewLength = m_newPreviewLength;
			m_form.slider.Offset = m_newPreviewOffset;
			
			m_form.OffsetControl.Offset = m_newPreviewOffset;

			m_form.RefreshSlider();
		}

		#endregion
	}
}
