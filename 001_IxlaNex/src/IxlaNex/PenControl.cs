/*
 * Edits a pen as a colour and a width, building a new Pen from the two child controls whenever it
 * is read. Both child change events go through OnPenChanged. The m_refreshing flag silences it
 * while SelectedPen is being set, so only the user's edits raise PenChanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IxlaNex
{
	/// <summary>
	/// Edits a pen: its width and, with a ColorControl, its color. Each change raises PenChanged.
	/// </summary>
	public class PenControl : UserControl
	{
		public event EventHandler PenChanged;

		private Label widthLabel;
		private NumericUpDown widthNumeric;
		private ColorControl colorControl;
		private bool m_refreshing = false;

		public PenControl()
		{
			colorControl = new ColorControl();
			colorControl.Dock = DockStyle.Fill;
			colorControl.ColorChanged += new EventHandler(colorControl_ColorChanged);

			widthNumeric = new NumericUpDown();
			widthNumeric.Dock = DockStyle.Top;
			widthNumeric.DecimalPlaces = 1;
			widthNumeric.Minimum = 0;
			widthNumeric.Maximum = 1000;
			widthNumeric.Increment = 0.5M;
			widthNumeric.ValueChanged += new EventHandler(widthNumeric_ValueChanged);

			widthLabel = new Label();
			widthLabel.Dock = DockStyle.Top;
			widthLabel.Height = 14;
			widthLabel.Text = "Width";

			// Added in this order, the label docks at the top, the width box sits under it and the
			// colour control fills the rest.
			this.Controls.Add(colorControl);
			this.Controls.Add(widthNumeric);
			this.Controls.Add(widthLabel);
		}

		/// <summary>
		/// A new pen of the chosen color and width. Setting it does not raise PenChanged.
		/// </summary>
		[Browsable(false)]
		public Pen SelectedPen
		{
			// Each read makes a new Pen, which the caller owns.
			get { return new Pen(colorControl.Color, (float)widthNumeric.Value); }
			set
			{
				m_refreshing = true;
				colorControl.Color = value.Color;
				// Widths outside 0..1000 are clamped, so 1500 shows as 1000.
				widthNumeric.Value = Math.Max(widthNumeric.Minimum, Math.Min(widthNumeric.Maximum, (decimal)value.Width));
				m_refreshing = false;
			}
		}

		private void OnPenChanged()
		{
			if (!m_refreshing && PenChanged != null)
				PenChanged(this, new EventArgs());
		}

		private void colorControl_ColorChanged(object sender, EventArgs e)
		{
			OnPenChanged();
		}

		private void widthNumeric_ValueChanged(object sender, EventArgs e)
		{
			OnPenChanged();
		}
	}
}
