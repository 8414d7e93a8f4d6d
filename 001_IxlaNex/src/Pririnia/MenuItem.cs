/*
 * Holds a menu entry's text, enabled flag and an arbitrary tag object. ProcessClicked raises
 * Clicked to any subscribers without consulting Enabled, so callers decide whether a disabled item
 * fires.
 */
using System;
using System.Runtime.CompilerServices;

namespace Pririnia {
	public class MenuItem {
		private string   m_text;
		private bool     m_enabled = true;
		private object   m_tag;

		public MenuItem(string text) {
			m_text = text;
		}

		public string Text {
			get {
				return m_text;
			}
			set {
				m_text = value;
			}
		}
		public object Tag {
			get {
				return m_tag;
			}
			set {
				m_tag = value;
			}
		}
		public bool Enabled {
			get {
				return m_enabled;
			}
			set {
				m_enabled = value;
			}
		}

		public void ProcessClicked(EventArgs e) {
			if(Clicked != null) {
				Clicked(this, e);
			}
		}
		public event EventHandler Clicked;
	}
}
