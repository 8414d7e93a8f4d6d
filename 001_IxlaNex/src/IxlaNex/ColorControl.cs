/*
 * Shows a colour as four 0 to 255 track bars with value labels and a swatch. The Color setter
 * pushes values into the bars with m_refreshing set, so their ValueChanged handler ignores those
 * changes. A user move on any bar rebuilds the colour from all four bars, updates the labels and
 * swatch, and raises ColorChanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IxlaNex
{
	/// <summary>
	/// Edits a color with alpha, red, green and blue sliders (0 to 255) beside a swatch; moving a
	/// slider raises ColorChanged.
	/// </summary>
	public class ColorControl : UserControl
	{
		public event EventHandler ColorChanged;

		/// <summary>
		/// Index 0 to 3 is alpha, red, green and blue. This matches m_names, RefreshData and the
		/// FromArgb call.
		/// </summary>
		private TrackBar[] m_trackBars = new TrackBar[4];
		private Label[] m_labels = new Label[4];
		private Panel swatchPanel;
		private Color m_color = Color.Black;
		private bool m_refreshing = false;
		private static readonly string[] m_names = new string[] { "Alpha", "Red", "Green", "Blue" };

		public ColorControl()
		{
			swatchPanel = new Panel();
			swatchPanel.Dock = DockStyle.Right;
			swatchPanel.Width = 48;
			swatchPanel.BorderStyle = BorderStyle.FixedSingle;
			swatchPanel.Paint += new PaintEventHandler(swatchPanel_Paint);
			this.Controls.Add(swatchPanel);

			// Docked controls are laid out in reverse order of adding.
			for (int i = m_names.Length - 1; i >= 0; i--)
			{
				TrackBar trackBar = new TrackBar();
				trackBar.Dock = DockStyle.Top;
				trackBar.Minimum = 0;
				trackBar.Maximum = 255;
				trackBar.TickFrequency = 32;
				trackBar.ValueChanged += new EventHandler(trackBar_ValueChanged);
				m_trackBars[i] = trackBar;

				Label label = new Label();
				label.Dock = DockStyle.Top;
				label.Height = 14;
				m_labels[i] = label;

				// Each bar is added before its label, so the label sits above its bar. Because the
				// loop runs from Blue to Alpha, Alpha ends up at the top.
				this.Controls.Add(trackBar);
				this.Controls.Add(label);
			}
			// This must run after all four bars exist. It starts them at Color.Black, which shows
			// as Alpha 255 and red, green and blue 0.
			RefreshData();
		}

		/// <summary>
		/// The color shown. Setting it does not raise ColorChanged.
		/// </summary>
		public Color Color
		{
			get { return m_color; }
			set
			{
				m_color = value;
				RefreshData();
			}
		}

		private void RefreshData()
		{
			// Setting Value from code fires ValueChanged, which returns early while this flag is
			// set.
			m_refreshing = true;
			int[] values = new int[] { m_color.A, m_color.R, m_color.G, m_color.B };
			for (int i = 0; i < values.Length; i++)
			{
				m_trackBars[i].Value = values[i];
				m_labels[i].Text = m_names[i] + ": " + values[i];
			}
			m_refreshing = false;
			swatchPanel.Invalidate();
		}

		private void trackBar_ValueChanged(object sender, EventArgs e)
		{
			if (m_refreshing)
				return;
			// Every bar is read, not only the sender, because one bar alone cannot give the
			// colour.
			m_color = Color.FromArgb(m_trackBars[0].Value, m_trackBars[1].Value, m_trackBars[2].Value, m_trackBars[3].Value);
			for (int i = 0; i < m_labels.Length; i++)
				m_labels[i].Text = m_names[i] + ": " + m_trackBars[i].Value;
			swatchPanel.Invalidate();
			if (ColorChanged != null)
				ColorChanged(this, new EventArgs());
		}

		/// <summary>
		/// The color over a checkerboard, so its transparency shows.
		/// </summary>
		private void swatchPanel_Paint(object sender, PaintEventArgs e)
		{
			int size = 8;
			for (int y = 0; y < swatchPanel.Height; y += size)
			{
				for (int x = 0; x < swatchPanel.Width; x += size)
				{
					// The square's index along the diagonal picks the shade. At x 8, y 0 it is 1,
					// so light gray; at x 8, y 8 it is 2, so white.
					Brush check = ((x + y) / size) % 2 == 0 ? Brushes.White : Brushes.LightGray;
					e.Graphics.FillRectangle(check, x, y, size, size);
				}
			}
			// The colour is filled over the checks, so at alpha 128 they show through half and at
			// alpha 255 they are hidden.
			using (Brush brush = new SolidBrush(m_color))
				e.Graphics.FillRectangle(brush, swatchPanel.ClientRectangle);
		}
	}
}
