/*
 * Dialog that shows a pen as a colour swatch, a width box and three drop-down lists, and turns
 * them back into a pen. Setting SelectedPen loads the controls from a pen, the user edits them
 * (clicking the swatch opens a colour dialog), and reading SelectedPen builds a new Pen from what
 * the controls show.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace IxlaNex
{
	/// <summary>
	/// Edits a pen's colour, width, dash style and line caps; SelectedPen gives a new pen with
	/// the chosen values.
	/// </summary>
	public class PenEditorForm : OkCancelForm
	{
		private Label m_colorLabel = new Label();
		private NumericUpDown m_width = Numeric(0, 1000, 1, 2);
		private ComboBox m_dashStyle = new ComboBox();
		private ComboBox m_startCap = new ComboBox();
		private ComboBox m_endCap = new ComboBox();

		public PenEditorForm()
		{
			Text = "Pen";
			m_colorLabel.Size = new Size(100, 22);
			m_colorLabel.BorderStyle = BorderStyle.FixedSingle;
			// Black until SelectedPen is set; the swatch's BackColor is the only place the chosen
			// colour is kept.
			m_colorLabel.BackColor = Color.Black;
			m_colorLabel.Click += new EventHandler(m_colorLabel_Click);
			AddRow("Color", m_colorLabel);
			AddRow("Width", m_width);
			AddRow("Dash Style", Fill(m_dashStyle, new object[] { DashStyle.Solid, DashStyle.Dash, DashStyle.Dot, DashStyle.DashDot, DashStyle.DashDotDot }));
			// One array fills both cap lists, so the start and end caps offer the same eight
			// choices.
			object[] caps = new object[] { LineCap.Flat, LineCap.Square, LineCap.Round, LineCap.Triangle, LineCap.ArrowAnchor, LineCap.RoundAnchor, LineCap.SquareAnchor, LineCap.DiamondAnchor };
			AddRow("Start Cap", Fill(m_startCap, caps));
			AddRow("End Cap", Fill(m_endCap, caps));
		}

		private static ComboBox Fill(ComboBox box, object[] items)
		{
			box.DropDownStyle = ComboBoxStyle.DropDownList;
			box.Width = 140;
			box.Items.AddRange(items);
			// Selecting the first item gives every list a SelectedItem from the start, so the
			// casts in the SelectedPen getter have a value.
			box.SelectedIndex = 0;
			return box;
		}

		/// <summary>
		/// Setting it shows the pen's values; getting it makes a new pen from the shown values.
		/// </summary>
		public Pen SelectedPen
		{
			get
			{
				// Each read creates a new Pen that the caller then owns; the width goes from
				// decimal to float.
				Pen pen = new Pen(m_colorLabel.BackColor, (float)m_width.Value);
				pen.DashStyle = (DashStyle)m_dashStyle.SelectedItem;
				pen.StartCap = (LineCap)m_startCap.SelectedItem;
				pen.EndCap = (LineCap)m_endCap.SelectedItem;
				return pen;
			}
			set
			{
				if (value == null)
					return;
				m_colorLabel.BackColor = value.Color;
				// NumericUpDown rejects a Value outside its range, so the width is clamped first:
				// a pen wider than Maximum shows as Maximum.
				m_width.Value = Math.Max(m_width.Minimum, Math.Min(m_width.Maximum, (decimal)value.Width));
				// Custom has no entry in the list, so a pen with a custom dash is shown, and later
				// rebuilt, as Solid.
				m_dashStyle.SelectedItem = value.DashStyle == DashStyle.Custom ? DashStyle.Solid : value.DashStyle;
				// A cap that is not in the list, such as LineCap.NoAnchor, leaves the previous
				// selection in place.
				if (m_startCap.Items.Contains(value.StartCap))
					m_startCap.SelectedItem = value.StartCap;
				if (m_endCap.Items.Contains(value.EndCap))
					m_endCap.SelectedItem = value.EndCap;
			}
		}

		private void m_colorLabel_Click(object sender, EventArgs e)
		{
			ColorEditorForm dialog = new ColorEditorForm();
			dialog.SelectedColor = m_colorLabel.BackColor;
			// Only OK copies the colour back; cancelling keeps the swatch as it was.
			if (dialog.ShowDialog() == DialogResult.OK)
				m_colorLabel.BackColor = dialog.SelectedColor;
		}
	}
}
