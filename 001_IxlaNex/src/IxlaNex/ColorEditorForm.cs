using System;
using System.Drawing;
using System.Windows.Forms;

namespace IxlaNex
{
	/// <summary>
	/// Edits a colour with its alpha: four boxes for alpha, red, green and blue, a preview, and
	/// the system colour dialog for picking the red, green and blue parts.
	/// </summary>
	public class ColorEditorForm : OkCancelForm
	{
		private NumericUpDown m_alpha = Numeric(0, 255, 255, 0);
		private NumericUpDown m_red = Numeric(0, 255, 0, 0);
		private NumericUpDown m_green = Numeric(0, 255, 0, 0);
		private NumericUpDown m_blue = Numeric(0, 255, 0, 0);
		private Panel m_preview = new Panel();
		private Button m_pickButton = new Button();

		public ColorEditorForm()
		{
			Text = "Color";
			AddRow("Alpha", m_alpha);
			AddRow("Red", m_red);
			AddRow("Green", m_green);
			AddRow("Blue", m_blue);
			m_preview.Size = new Size(100, 40);
			m_preview.BorderStyle = BorderStyle.FixedSingle;
			m_preview.Paint += new PaintEventHandler(m_preview_Paint);
			AddRow("Preview", m_preview);
			m_pickButton.Text = "Pick...";
			m_pickButton.Click += new EventHandler(m_pickButton_Click);
			AddRow("", m_pickButton);
			m_alpha.ValueChanged += new EventHandler(value_Changed);
			m_red.ValueChanged += new EventHandler(value_Changed);
			m_green.ValueChanged += new EventHandler(value_Changed);
			m_blue.ValueChanged += new EventHandler(value_Changed);
		}

		/// <summary>
		/// The colour shown; read it after OK.
		/// </summary>
		public Color SelectedColor
		{
			get { return Color.FromArgb((int)m_alpha.Value, (int)m_red.Value, (int)m_green.Value, (int)m_blue.Value); }
			set
			{
				m_alpha.Value = value.A;
				m_red.Value = value.R;
				m_green.Value = value.G;
				m_blue.Value = value.B;
			}
		}

		private void value_Changed(object sender, EventArgs e)
		{
			m_preview.Invalidate();
		}

		/// <summary>
		/// Draws the colour over a checker board, so its transparency shows.
		/// </summary>
		private void m_preview_Paint(object sender, PaintEventArgs e)
		{
			Rectangle r = m_preview.ClientRectangle;
			for (int y = 0; y < r.Height; y += 8)
				for (int x = 0; x < r.Width; x += 8)
					e.Graphics.FillRectangle(((x + y) / 8) % 2 == 0 ? Brushes.White : Brushes.LightGray, x, y, 8, 8);
			using (Brush b = new SolidBrush(SelectedColor))
				e.Graphics.FillRectangle(b, r);
		}

		private void m_pickButton_Click(object sender, EventArgs e)
		{
			ColorDialog dialog = new ColorDialog();
			dialog.Color = Color.FromArgb(255, SelectedColor);
			dialog.FullOpen = true;
			if (dialog.ShowDialog() == DialogResult.OK)
				SelectedColor = Color.FromArgb((int)m_alpha.Value, dialog.Color);
		}
	}
}
