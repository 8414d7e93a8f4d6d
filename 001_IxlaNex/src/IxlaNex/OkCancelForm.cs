using System;
using System.Drawing;
using System.Windows.Forms;

namespace IxlaNex
{
	/// <summary>
	/// A fixed dialog built in code: rows of a label and a control stacked from the top, then OK
	/// and Cancel. OK closes the dialog with DialogResult.OK only when Accept agrees.
	/// </summary>
	public class OkCancelForm : System.Windows.Forms.Form
	{
		private const int MARGIN = 8;
		private const int LABEL_WIDTH = 130;

		private int m_y = MARGIN;
		private int m_width = 360;
		protected Button m_okButton = new Button();
		protected Button m_cancelButton = new Button();

		public OkCancelForm()
		{
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;

			m_okButton.Text = Language.Common.OK;
			m_okButton.Click += new EventHandler(m_okButton_Click);
			m_cancelButton.Text = Language.Common.CANCEL;
			m_cancelButton.DialogResult = DialogResult.Cancel;
			Controls.Add(m_okButton);
			Controls.Add(m_cancelButton);
			AcceptButton = m_okButton;
			CancelButton = m_cancelButton;
			LayoutButtons();
		}

		/// <summary>
		/// Adds a control below the last one; with a label the control stands right of it,
		/// without one it takes the dialog's width.
		/// </summary>
		protected Control AddRow(string label, Control control)
		{
			int x = MARGIN;
			if (label != null)
			{
				Label l = new Label();
				l.Text = label;
				l.SetBounds(MARGIN, m_y + 3, LABEL_WIDTH, 20);
				Controls.Add(l);
				x += LABEL_WIDTH;
			}
			else if (control.Width < m_width - 2 * MARGIN)
			{
				control.Width = m_width - 2 * MARGIN;
			}
			control.Location = new Point(x, m_y);
			Controls.Add(control);
			m_width = Math.Max(m_width, control.Right + MARGIN);
			m_y = control.Bottom + 6;
			LayoutButtons();
			return control;
		}

		private void LayoutButtons()
		{
			m_cancelButton.SetBounds(m_width - MARGIN - 80, m_y + 6, 80, 24);
			m_okButton.SetBounds(m_cancelButton.Left - 86, m_y + 6, 80, 24);
			ClientSize = new Size(m_width, m_okButton.Bottom + MARGIN);
		}

		/// <summary>
		/// Called when OK is pressed; false keeps the dialog open.
		/// </summary>
		protected virtual bool Accept()
		{
			return true;
		}

		private void m_okButton_Click(object sender, EventArgs e)
		{
			if (Accept())
			{
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		/// <summary>
		/// A number box with the given range and decimals.
		/// </summary>
		protected static NumericUpDown Numeric(decimal min, decimal max, decimal value, int decimals)
		{
			NumericUpDown n = new NumericUpDown();
			n.Minimum = min;
			n.Maximum = max;
			n.DecimalPlaces = decimals;
			n.Value = Math.Max(min, Math.Min(max, value));
			n.Width = 100;
			return n;
		}
	}
}
