using System;
using System.Windows.Forms;
using Quarino;
using UndoHandling;

namespace IxlaNex
{
	/// <summary>
	/// Action for undo/redo of changing frame.
	/// </summary>
	public class UndoChangeFrameAction : IUndoAction, ISubUndo
	{
		/// <summary>
		/// Old frame number.
		/// </summary>
		private int m_oldFrame;

		/// <summary>
		/// New frame number.
		/// </summary>
		private int m_newFrame;

		/// <summary>
		/// Stickman application interface.
		/// </summary>
		private IStickman m_app;
	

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
				return Language.Stickman.CHANGE_SELECTED_FRAME;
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
			// The selected frame is set first, and the document then follows that value.
			m_app.SelectedFrame = m_newFrame;

			StickmanDocument doc = m_app.StickmanDocument;
			// The document must be moved to the frame before the refresh, so the views draw the
			// right poses.
			doc.SetFrame(m_app.SelectedFrame);

			m_app.RefreshSelectedFrame();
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
			m_app.SelectedFrame = m_oldFrame;
			
			StickmanDocument doc = m_app.StickmanDocument;
			doc.SetFrame(m_app.SelectedFrame);

			m_app.RefreshSelectedFrame();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="UndoChangeFrameAction"/>
		/// class using the specified drawing tool application interface, old frame value
		/// and new frame value.
		/// </summary>
		public UndoChangeFrameAction(IStickman app, int oldFrame, int newFrame)
		{
			// Both frames are stored as values, and nothing is done at construction.
			m_app = app;
			m_oldFrame = oldFrame;
			m_newFrame = newFrame;
		}
	}
}
