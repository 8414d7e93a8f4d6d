/*
 * Tracks which mouse buttons and keys are held. Each down event adds an entry to a hashtable and
 * each up event removes it. Queries only test whether an entry is present.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace IxlaNex
{
	public class InputHelper
	{
		Hashtable m_mouseState = new Hashtable();
		Hashtable m_keyboardState = new Hashtable();

		public InputHelper()
		{
		}

		public void MouseDown(MouseButtons button)
		{
			m_mouseState[button] = true;
		}

		public void MouseUp(MouseButtons button)
		{
			if (m_mouseState.Contains(button))
				m_mouseState.Remove(button);
		}

		public void KeyDown(Keys key)
		{
			m_keyboardState[key] = true;
		}

		public void KeyUp(Keys key)
		{
			if (m_keyboardState.Contains(key))
				m_keyboardState.Remove(key);
		}

		public bool IsKeyDown(Keys key)
		{
			return m_keyboardState.Contains(key);
		}

		/// <summary>
		/// Forgets all held buttons and keys at once, so the query properties report false until
		/// new down events arrive.
		/// </summary>
		public void Reset()
		{
			m_mouseState.Clear();
			m_keyboardState.Clear();
		}

		public bool IsLeftMouseDown
		{
			get
			{
				return m_mouseState.Contains(MouseButtons.Left);
			}
		}

		public bool IsRightMouseDown
		{
			get
			{
				return m_mouseState.Contains(MouseButtons.Right);
			}
		}

		public bool IsMiddleMouseDown
		{
			get
			{
				return m_mouseState.Contains(MouseButtons.Middle);
			}
		}

		/// <summary>
		/// Checks Keys.ControlKey, not the Keys.Control modifier flag, so it only reports true if
		/// KeyDown was given ControlKey; the same holds for ShiftKey below.
		/// </summary>
		public bool IsCtrlDown
		{
			get
			{
				return m_keyboardState.Contains(Keys.ControlKey);
			}
		}

		public bool IsShiftDown
		{
			get
			{
				return m_keyboardState.Contains(Keys.ShiftKey);
			}
		}
	}
}
