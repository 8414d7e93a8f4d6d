/*
 * Shows a 0 to 100 track bar with a label that follows its value, and raises NextClicked from the
 * Next button. The value is stored in a static field only when Next is pressed. A later instance
 * starts from the last confirmed value, and moving the bar without pressing Next leaves later
 * instances unchanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace IxlaNex
{
	/// <summary>
	/// Wizard step that asks for a transparency from 0 % (opaque) to 100 % (invisible), and raises
	/// NextClicked when Next is pressed. The last chosen value prefills the next instance.
	/// </summary>
	public class TransparencyStepControl : UserControl
	{
		public event EventHandler NextClicked;

		private Label transparencyLabel;
		private TrackBar transparencyTrackBar;
		private Button nextButton;
		/// <summary>
		/// Shared by all instances; it stays 50 until a Next press stores another value.
		/// </summary>
		private static int s_percent = 50;

		public TransparencyStepControl()
		{
			transparencyLabel = new Label();
			transparencyLabel.Dock = DockStyle.Top;
			transparencyLabel.Height = 23;

			transparencyTrackBar = new TrackBar();
			transparencyTrackBar.Dock = DockStyle.Top;
			transparencyTrackBar.Minimum = 0;
			transparencyTrackBar.Maximum = 100;
			transparencyTrackBar.TickFrequency = 10;
			transparencyTrackBar.Value = s_percent;
			transparencyTrackBar.ValueChanged += new EventHandler(transparencyTrackBar_ValueChanged);

			nextButton = new Button();
			nextButton.Dock = DockStyle.Bottom;
			nextButton.Height = 32;
			nextButton.BackColor = SystemColors.Control;
			nextButton.FlatStyle = FlatStyle.Flat;
			nextButton.Text = "Next";
			nextButton.Click += new EventHandler(nextButton_Click);

			// Docking works from the last added control back, so the button takes the bottom edge,
			// the label the top edge, and the track bar sits just below the label.
			this.Controls.Add(transparencyTrackBar);
			this.Controls.Add(transparencyLabel);
			this.Controls.Add(nextButton);
			RefreshLabel();
		}

		/// <summary>
		/// The chosen transparency, 0 (opaque) to 1 (invisible).
		/// </summary>
		public float TransparencyFactor
		{
			// A track value of 35 gives 0.35.
			get { return transparencyTrackBar.Value / 100f; }
		}

		public string NextButtonText
		{
			get { return nextButton.Text; }
			set { nextButton.Text = value; }
		}

		private void RefreshLabel()
		{
			transparencyLabel.Text = Language.Quarino.TRANSPARENCY + ": " + transparencyTrackBar.Value + " %";
		}

		private void transparencyTrackBar_ValueChanged(object sender, EventArgs e)
		{
			RefreshLabel();
		}

		private void nextButton_Click(object sender, EventArgs e)
		{
			s_percent = transparencyTrackBar.Value;
			if (NextClicked != null)
				NextClicked(this, new EventArgs());
		}
	}
}
