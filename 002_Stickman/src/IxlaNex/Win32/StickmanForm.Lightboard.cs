/*
 * Toggles a companion link window and a see-through mode on the main form. A null field means the
 * link window is not open, and its Closed handler resets the field and menu check mark when the
 * user closes the window directly.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using MovieEditor;
using OdbLib;
using IxlaNex;
using System.Net.NetworkInformation;
using PackLib;

namespace IxlaNex.Win32
{
	public partial class StickmanForm : Form, IxlaNex.IStickman, IxlaNex.IBaseApp, IxlaNex.IFileApp
	{
		private void linkPhotoshopMenuItem_Click(object sender, System.EventArgs e)
		{
			if (m_linkPhotoshopForm == null)
			{
				m_linkPhotoshopForm = new LinkPhotoshopForm();
				m_linkPhotoshopForm.Closed += new EventHandler(m_linkPhotoshopForm_Closed);
				m_linkPhotoshopForm.App = this;
				m_linkPhotoshopForm.Show();
				linkPhotoshopMenuItem.Checked = true;
			}
			else
			{
				// Close raises the Closed handler, which already clears the field and the check
				// mark; the next lines repeat that.
				m_linkPhotoshopForm.Close();
				m_linkPhotoshopForm = null;
				linkPhotoshopMenuItem.Checked = false;
			}
		}

		void m_linkPhotoshopForm_Closed(object sender, System.EventArgs e)
		{
			m_linkPhotoshopForm = null;
			this.linkPhotoshopMenuItem.Checked = false;
		}

        private void lightboardMenuItem_Click(object sender, System.EventArgs e)
        {
            lightboardMenuItem.Checked = !lightboardMenuItem.Checked;
            // An opacity of 0.83 lets content behind the window show through while it stays
            // usable.
            if (lightboardMenuItem.Checked) this.Opacity = 0.83;
            else this.Opacity = 1;
        }


		private delegate void InvokeEnableControlsDelegate(bool enabled);
		private delegate void RefreshDelegate();
	}
}
