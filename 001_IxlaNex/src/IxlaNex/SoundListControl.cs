using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IxlaNex
{
	/// <summary>
	/// Caption and sorted list of the sounds in the app's document; choosing one raises
	/// SelectedSoundChanged.
	/// </summary>
	public class SoundListControl : UserControl
	{
		public event EventHandler SelectedSoundChanged;

		private Label soundsLabel;
		/// <summary>
		/// Public, as DeleteSoundAction removes the deleted sound's entry itself.
		/// </summary>
		public ListBox soundListBox;
		private IStickman m_app;
		private bool m_refreshing = false;

		public SoundListControl()
		{
			soundsLabel = new Label();
			soundsLabel.Dock = DockStyle.Top;
			soundsLabel.Height = 16;
			soundsLabel.BackColor = Color.Black;
			soundsLabel.ForeColor = Color.White;
			soundsLabel.BorderStyle = BorderStyle.Fixed3D;
			soundsLabel.TextAlign = ContentAlignment.TopCenter;
			soundsLabel.Font = new Font("Verdana", 8.25F, FontStyle.Bold);
			soundsLabel.Text = "Sounds";

			soundListBox = new ListBox();
			soundListBox.Dock = DockStyle.Fill;
			soundListBox.IntegralHeight = false;
			soundListBox.Sorted = true;
			soundListBox.SelectedIndexChanged += new EventHandler(soundListBox_SelectedIndexChanged);

			this.Controls.Add(soundListBox);
			this.Controls.Add(soundsLabel);
		}

		[Browsable(false)]
		public IStickman App
		{
			get { return m_app; }
			set { m_app = value; }
		}

		/// <summary>
		/// Name of the selected sound, or null. Setting it does not raise SelectedSoundChanged.
		/// </summary>
		public string SelectedSound
		{
			get { return (string)soundListBox.SelectedItem; }
			set
			{
				m_refreshing = true;
				soundListBox.SelectedIndex = value == null ? -1 : soundListBox.Items.IndexOf(value);
				m_refreshing = false;
			}
		}

		/// <summary>
		/// Lists the sounds of the app's document, keeping the selection while its sound exists.
		/// </summary>
		public void RefreshData()
		{
			string selected = SelectedSound;
			m_refreshing = true;
			soundListBox.BeginUpdate();
			soundListBox.Items.Clear();
			if (m_app != null && m_app.StickmanDocument != null)
			{
				foreach (object name in m_app.StickmanDocument.SoundListItems.Keys)
					soundListBox.Items.Add(name);
			}
			soundListBox.EndUpdate();
			m_refreshing = false;
			SelectedSound = selected;
			if (SelectedSound != selected && SelectedSoundChanged != null)
				SelectedSoundChanged(this, new EventArgs());
		}

		private void soundListBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!m_refreshing && SelectedSoundChanged != null)
				SelectedSoundChanged(this, new EventArgs());
		}
	}
}
