/*
 * Builds a dialog with a colour swatch, a pen size box, a clear button and a picture box showing
 * the bitmap it was given, which is painted on directly, not on a copy. Mouse down starts a stroke
 * and paints a dot, each mouse move paints a segment from the last point to the new one, and mouse
 * up ends the stroke, so Bmp hands back that same, now painted, bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace IxlaNex
{
	/// <summary>
	/// Paints on a bitmap with the mouse: the left button draws lines in the chosen colour and
	/// size. Bmp is the painted bitmap.
	/// </summary>
	public class DrawImageForm : OkCancelForm
	{
		private Bitmap m_bmp;
		private PictureBox m_picture = new PictureBox();
		private Label m_colorLabel = new Label();
		private NumericUpDown m_size = Numeric(1, 200, 3, 0);
		private Button m_clearButton = new Button();
		private bool m_drawing;
		private Point m_last;

		public DrawImageForm(Bitmap bmp)
		{
			Text = "Paint Image";
			m_bmp = bmp;
			m_colorLabel.Size = new Size(100, 22);
			m_colorLabel.BorderStyle = BorderStyle.FixedSingle;
			// The label's back colour is the pen colour: PaintLine reads it and the colour dialog
			// writes it.
			m_colorLabel.BackColor = Color.Black;
			m_colorLabel.Click += new EventHandler(m_colorLabel_Click);
			AddRow("Color", m_colorLabel);
			AddRow("Size", m_size);
			m_clearButton.Text = "Clear";
			m_clearButton.Click += new EventHandler(m_clearButton_Click);
			AddRow("", m_clearButton);
			m_picture.BorderStyle = BorderStyle.FixedSingle;
			// Two pixels more than the bitmap leave room for the one-pixel border on each side, so
			// the whole image shows.
			m_picture.Size = new Size(bmp.Width + 2, bmp.Height + 2);
			m_picture.Image = bmp;
			m_picture.MouseDown += new MouseEventHandler(m_picture_MouseDown);
			m_picture.MouseMove += new MouseEventHandler(m_picture_MouseMove);
			m_picture.MouseUp += new MouseEventHandler(m_picture_MouseUp);
			AddRow(null, m_picture);
		}

		/// <summary>
		/// The bitmap that is painted on.
		/// </summary>
		public Bitmap Bmp
		{
			get { return m_bmp; }
		}

		/// <summary>
		/// Draws a round-capped line from a to b on the bitmap.
		/// </summary>
		private void PaintLine(Point a, Point b)
		{
			using (Graphics g = Graphics.FromImage(m_bmp))
			using (Pen pen = new Pen(m_colorLabel.BackColor, (float)m_size.Value))
			{
				g.SmoothingMode = SmoothingMode.AntiAlias;
				pen.StartCap = LineCap.Round;
				pen.EndCap = LineCap.Round;
				// A line from a point to itself may draw nothing; moving b one pixel right makes a
				// click without movement leave a round dot.
				if (a == b)
					b.X++;
				g.DrawLine(pen, a, b);
			}
			// The picture box shows m_bmp itself, so it only needs a repaint to show the new
			// pixels.
			m_picture.Invalidate();
		}

		private void m_picture_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
				return;
			m_drawing = true;
			m_last = e.Location;
			// Painting the first point at once makes a single click leave a mark.
			PaintLine(m_last, m_last);
		}

		private void m_picture_MouseMove(object sender, MouseEventArgs e)
		{
			if (!m_drawing)
				return;
			PaintLine(m_last, e.Location);
			// m_last moves on so the next move continues from here, joining the segments into one
			// stroke.
			m_last = e.Location;
		}

		private void m_picture_MouseUp(object sender, MouseEventArgs e)
		{
			m_drawing = false;
		}

		private void m_clearButton_Click(object sender, EventArgs e)
		{
			using (Graphics g = Graphics.FromImage(m_bmp))
				g.Clear(Color.Transparent);
			m_picture.Invalidate();
		}

		private void m_colorLabel_Click(object sender, EventArgs e)
		{
			ColorEditorForm dialog = new ColorEditorForm();
			dialog.SelectedColor = m_colorLabel.BackColor;
			// The pen colour changes only when the dialog is confirmed.
			if (dialog.ShowDialog() == DialogResult.OK)
				m_colorLabel.BackColor = dialog.SelectedColor;
		}
	}
}
