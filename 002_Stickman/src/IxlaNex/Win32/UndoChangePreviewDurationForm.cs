/*
 * Undo entries that act on a StickmanForm. The preview-area action stores the timeline slider's
 * start, length and offset both before and after a change, and writes one set back on Undo or
 * Redo. The custom action wraps another undo action and forwards Undo and Redo to it through
 * ISubUndo. Both report themselves as not repeatable.
 */
using System;
using UndoHandling;
using IxlaNex;

namespace IxlaNex.Win32
{

	/// <summary>
	/// Holds both snapshots by value, so Undo and Redo can each be run any number of times in any
	/// order.
	/// </summary>
	public class UndoPreviewAreaChangedAction: IUndoAction, IxlaNex.ISubUndo
	{
		private StickmanForm m_form;
		private int			 m_oldPreviewStart;
		private int			 m_oldPreviewLength;
		private int			 m_oldPreviewOffset;
		private int			 m_newPreviewStart;
		private int			 m_newPreviewLength;
		private int			 m_newPreviewOffset;
		
		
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

		public IUndoAction	Clone()
		{
			return null;
		}

		
		/// <summary>
		/// All three slider values are assigned before RefreshSlider is called, so the refresh sees
		/// the complete old state and not a mix of old and new.
		/// </summary>
		public void Undo()
		{
			m_form.slider.StartFrame = m_oldPreviewStart;
			m_form.slider.PreviewLength = m_oldPreviewLength;
			m_form.slider.Offset = m_oldPreviewOffset;
			m_form.RefreshSlider();
		}
		
		public bool	Repeatable
		{
			get
			{
				return false;
			}
		}
		
		public string Description
		{
			get
			{
				return "Change Time Line";
			}
		}
		
		public void Redo()
		{
			m_form.slider.StartFrame = m_newPreviewStart;
			m_form.slider.PreviewLength = m_newPreviewLength;
			m_form.slider.Offset = m_newPreviewOffset;
			m_form.RefreshSlider();
		}
	}

	/// <summary>
	/// Delegates to Action, which must be set before Description, Undo or Redo is used.
	/// </summary>
	public class UndoCustomAction: IUndoAction, IxlaNex.ISubUndo
	{
		
		private IUndoAction		m_action;
		public IUndoAction Action
		{
			get
			{
				return m_action;
			}
			set
			{
				m_action = value;
			}
		}
		
		private string			m_docName;
		public string DocName
		{
			get
			{
				return m_docName;
			}
			set
			{
				m_docName = value;
			}
		}
		
		private StickmanForm	m_form;
		
		public IUndoAction	Clone()
		{
			return null;
		}

		public UndoCustomAction(StickmanForm form)
		{
			m_form = form;
		}
		
		
		
		public string Description
		{
			get
			{
				// A null Action throws NullReferenceException here.
				return m_action.Description;
			}
		}

		public void Redo()
		{
			((ISubUndo)m_action).Redo();
		}

		public bool Repeatable
		{
			get
			{
				return false;
			}
		}

		public void Undo()
		{
			((ISubUndo)m_action).Undo();
		}
	}

}
