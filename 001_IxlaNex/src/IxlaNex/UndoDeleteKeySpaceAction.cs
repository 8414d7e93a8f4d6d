using System;
using UndoHandling;

namespace IxlaNex
{
	/// <summary>
	/// Action for undo of deleting key space.
	/// </summary>
	public class UndoDeleteKeySpaceAction : IUndoAction, ISubUndo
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
		/// Frame in which key frame is deleted.
		/// </summary>
		private int m_deleteFrame;

		/// <summary>
		/// Spaces deleted.
		/// </summary>
		private int m_spaces = 1;
		

		/// <summary>
		/// Frame in which key frame is deleted.
		/// </summary>
		public int DeleteFrame
		{
			get
			{
				return m_deleteFrame;
			}
			set
			{
				m_deleteFrame = value;
			}
		}
		

		/// <summary>
		/// Initializes a new instance of the <see cref="UndoDeleteKeySpaceAction"/>
		/// class using the specified Stickman application interface, tool type and
		/// frame number.
		/// </summary>
		public UndoDeleteKeySpaceAction(IStickman app, STICKMAN_TOOL_TYPE toolType, 
			string path, int spaces)
		{
			m_app = app;
			m_toolType = toolType;
			m_path = path;
			// The field default is 1, but the constructor always overwrites it.
			m_spaces = spaces;
		}

		
		/// <summary>
		/// Clone method.
		/// </summary>
		public UndoHandling.IUndoAction Clone()
		{
			return null;
		}

		/// <summary>
		/// Undo.
		/// </summary>
		public void Undo()
		{
			// Get collection
			IFrameManager itm = (IFrameManager)m_app.StickmanDocument.FrameManager(m_toolType, m_path, true);
			
			// The key frames are copied to an array first so the collection can change inside the
			// loops.
			KeyFrame[] array = new KeyFrame[itm.KeyFrames.Count];
			itm.KeyFrames.CopyTo(array, 0);

			int time = m_deleteFrame;

			// Delete frames after frame
			for (int i = array.Length - 1; i >= 0; i--)
			{
				// Undo shifts frames at or after the delete frame, while redo shifts only frames
				// after it, so the key at the delete frame moves back as well.
				if (array[i].Time >= time)
				{
					// All affected frames are removed before any is re-added, so a shifted frame
					// cannot clash with one still waiting to move.
					itm.KeyFrames.RemoveKeyFrame(array[i]);
				}
			}

			// Paste frames after frame
			for (int i = array.Length - 1; i >= 0; i--)
			{
				if (array[i].Time >= time)
				{
					// For example with delete frame 10 and 2 spaces, keys at 10 and 14 move to 12
					// and 16.
					array[i].Time += m_spaces;
					itm.KeyFrames.AddKeyFrame(array[i]);
				}
			}

			m_app.RefreshSelectedKeyFrames();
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
		/// Description.
		/// </summary>
		public string Description
		{
			get
			{
				return Language.Stickman.DELETE_KEY_SPACE;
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
			// Get collection
			IFrameManager itm = (IFrameManager)m_app.StickmanDocument.FrameManager(m_toolType, m_path, true);

			KeyFrame[] array = new KeyFrame[itm.KeyFrames.Count];
			itm.KeyFrames.CopyTo(array, 0);

			// DeleteFrame must be set before undo or redo, because the constructor does not take
			// it.
			int time = m_deleteFrame;
			
			// Delete frames after frame
			for (int i = 0; i < array.Length; i++)
			{
				// Only keys strictly after the delete frame move, so a key at the delete frame
				// stays.
				if (array[i].Time > time)
				{
					itm.KeyFrames.RemoveKeyFrame(array[i]);
				}
			}

			// Paste frames after frame
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i].Time > time)
				{
					// For example with delete frame 10 and 2 spaces, a key at 15 moves to 13. A
					// key at 11 would move to 9, before the delete frame.
					array[i].Time -= m_spaces;
					itm.KeyFrames.AddKeyFrame(array[i]);
				}
			}

			m_app.RefreshSelectedKeyFrames();
		}
	}
}
