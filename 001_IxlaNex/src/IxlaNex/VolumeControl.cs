/*
 * Edits a VolumeKey in place with two sliders. While a slider moves, the key's Volume and Pan are
 * set from the slider values divided by 100, and a pending flag is set. Releasing a mouse button
 * or a key on a slider turns that flag into one VolumeKeyChanged. RefreshData pushes the key back
 * onto the sliders.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IxlaNex
{
	/// <summary>
	/// Volume (0 to 100 %) and pan (left -100 to right 100) sliders for the selected sound's volume
	/// key. Moving a slider changes VolumeKey; VolumeKeyChanged is raised once the slider is
	/// released, so one drag gives one key frame.
	/// </summary>
	public class VolumeControl : UserControl
	{
		public event EventHandler VolumeKeyChanged;

		private Label volumeLabel;
		private TrackBar volumeTrackBar;
		private Label panLabel;
		private TrackBar panTrackBar;
		private VolumeKey m_volumeKey = new VolumeKey();
		private bool m_changed = false;
		private bool m_refreshing = false;

		public VolumeControl()
		{
			volumeLabel = new Label();
			volumeLabel.Dock = DockStyle.Top;
			volumeLabel.Height = 16;
			volumeTrackBar = NewTrackBar(0, 100);

			panLabel = new Label();
			panLabel.Dock = DockStyle.Top;
			panLabel.Height = 16;
			panTrackBar = NewTrackBar(-100, 100);

			// Top-docked controls are laid out from the last one added, so this order puts the
			// volume label at the top and the pan slider at the bottom.
			this.Controls.Add(panTrackBar);
			this.Controls.Add(panLabel);
			this.Controls.Add(volumeTrackBar);
			this.Controls.Add(volumeLabel);
			RefreshData();
		}

		private TrackBar NewTrackBar(int min, int max)
		{
			TrackBar trackBar = new TrackBar();
			trackBar.Dock = DockStyle.Top;
			trackBar.Minimum = min;
			trackBar.Maximum = max;
			trackBar.TickFrequency = 10;
			trackBar.ValueChanged += new EventHandler(trackBar_ValueChanged);
			trackBar.MouseUp += new MouseEventHandler(trackBar_MouseUp);
			trackBar.KeyUp += new KeyEventHandler(trackBar_KeyUp);
			return trackBar;
		}

		/// <summary>
		/// The key shown and changed by the sliders.
		/// </summary>
		[Browsable(false)]
		public VolumeKey VolumeKey
		{
			get { return m_volumeKey; }
			set
			{
				// The given object itself is then edited by the sliders; resetting m_changed drops
				// any unreleased change made to the previous key.
				m_volumeKey = value == null ? new VolumeKey() : value;
				m_changed = false;
				RefreshData();
			}
		}

		private void RefreshData()
		{
			// Without this guard, setting the volume slider would fire ValueChanged and write the
			// still-old pan slider value into the new key before its own pan is shown.
			m_refreshing = true;
			// Key values are fractions: 0.75 shows as 75, and a volume of 1.3 gives 130, which is
			// held at 100.
			volumeTrackBar.Value = Clamp((int)System.Math.Round(m_volumeKey.Volume * 100), volumeTrackBar);
			panTrackBar.Value = Clamp((int)System.Math.Round(m_volumeKey.Pan * 100), panTrackBar);
			m_refreshing = false;
			RefreshLabels();
		}

		private static int Clamp(int value, TrackBar trackBar)
		{
			return System.Math.Max(trackBar.Minimum, System.Math.Min(trackBar.Maximum, value));
		}

		private void RefreshLabels()
		{
			volumeLabel.Text = "Volume: " + volumeTrackBar.Value + " %";
			panLabel.Text = "Pan: " + panTrackBar.Value;
		}

		private void trackBar_ValueChanged(object sender, EventArgs e)
		{
			RefreshLabels();
			if (m_refreshing)
				return;
			m_volumeKey.Volume = volumeTrackBar.Value / 100f;
			m_volumeKey.Pan = panTrackBar.Value / 100f;
			m_changed = true;
		}

		private void RaiseIfChanged()
		{
			if (!m_changed)
				return;
			m_changed = false;
			if (VolumeKeyChanged != null)
				VolumeKeyChanged(this, new EventArgs());
		}

		private void trackBar_MouseUp(object sender, MouseEventArgs e)
		{
			RaiseIfChanged();
		}

		private void trackBar_KeyUp(object sender, KeyEventArgs e)
		{
			RaiseIfChanged();
		}
	}
}
