using System;
using System.Drawing;
using System.Windows.Forms;
using UndoHandling;
using Quarino;

namespace IxlaNex
{
	/// <summary>
	/// Action for undo of copying key frame.
	/// </summary>
	public class UndoCopyKeyFrameAction : IUndoAction, ISubUndo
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
		/// The key frame that was copied.
		/// </summary>
		private KeyFrame m_keyFrame;

		/// <summary>
		/// The insert time where the new key frame should be inserted.
		/// </summary>
		private int m_insertTime;
		

		/// <summary>
		/// The key frame that was copied.
		/// </summary>
		public KeyFrame KeyFrame
		{
			get
			{
				return m_keyFrame;
			}
			set
			{
				m_keyFrame = value;
			}
		}

		/// <summary>
		/// Insert time
		/// </summary>
		public int InsertTime
		{
			get
			{
				return m_insertTime;
			}
			set
			{
				m_insertTime = value;
			}
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="UndoCopyKeyFrameAction"/>
		/// class using the specified drawing tool application interface, tool type and
		/// object path.
		/// </summary>
		public UndoCopyKeyFrameAction(IStickman app, STICKMAN_TOOL_TYPE toolType, string path)
		{
			m_app = app;
			m_toolType = toolType;
			m_path = path;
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

			// Delete the key frame that was copied
			KeyFrame keyFrame = itm.KeyFrames.KeyFrameAt(m_insertTime);

			// If no key frame is at that time, for example one removed by another step, undo does
			// nothing.
			if (keyFrame != null)
			{
				itm.KeyFrames.RemoveKeyFrame(keyFrame);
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
				return Language.Stickman.COPY_KEY_FRAME;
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
			// Get tag
			object tag = m_keyFrame.Tag;
			// A variable tag is copied so each redo gives an independent key frame, and other tags
			// are shared.
			if (tag is IVariable)
			{
				tag = ((IVariable)m_keyFrame.Tag).Copy();
			}

			// Copy key frame
			KeyFrame keyFrame = new KeyFrame(m_insertTime,
				m_keyFrame.Color, m_keyFrame.Text, tag);

			// Get collection
			IFrameManager itm = (IFrameManager)m_app.StickmanDocument.FrameManager(m_toolType, m_path, true);

			// Add key frame copy
			itm.KeyFrames.AddKeyFrame(keyFrame);

			m_app.RefreshSelectedKeyFrames();
		}
	}
}
