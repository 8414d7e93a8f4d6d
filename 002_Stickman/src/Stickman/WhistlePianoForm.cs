/*
 * Records audio from the default input device into a WAV file the user picks, but its Play button
 * plays a generated chord stream instead of the recording. Record writes a header through
 * RecordWriter and starts a WaveInRecorder whose DataArrived callback appends each buffer to the
 * file stream. Stop disposes the recorder and closes the writer, or stops the FilePlayer. The end
 * of playback sets m_callStop, which timer1 polls in order to press Stop. The Stop button's
 * Enabled state is the busy flag that Record, Play, Closing and the keys check.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

using IxlaNex;
using SoundLib;


namespace Stickman
{	
	/// <summary>
	/// Kopiert/Tweaked fra IxlaNex.
	/// </summary>
	public class WhistlePianoForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button recordButton;
		private System.Windows.Forms.Button stopButton;
		private System.Windows.Forms.Label infoLabel;
		private System.Windows.Forms.Button playButton;
		private System.Windows.Forms.Label tipLabel;
		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox comboBox1;
		private System.ComponentModel.IContainer components;

		// recording and playback are using these objects
		private WaveInRecorder m_recorder;
		/// <summary>
		/// Set only in Load and shared by the writer, the recorder and the generated chord stream;
		/// it is null until Load runs, and Play depends on it.
		/// </summary>
		private WaveFormat m_waveFormat;
		/// <summary>
		/// Reused between callbacks and only ever grown, so it may be longer than the current
		/// chunk; only size bytes are copied and written.
		/// </summary>
		private byte[] m_recordBuffer;
		private RecordWriter m_writer;
		private System.IO.FileStream m_file;
		private string m_lastRecordedFile;
		private FilePlayer m_player; // new
		/// <summary>
		/// Set by the player's ReachedEnd handler and cleared by timer1_Tick just before it presses
		/// Stop.
		/// </summary>
		private bool m_callStop = false; // new, used by timer

		public WhistlePianoForm()
		{
			InitializeComponent();
		}


		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(WhistlePianoForm));
			this.recordButton = new System.Windows.Forms.Button();
			this.stopButton = new System.Windows.Forms.Button();
			this.infoLabel = new System.Windows.Forms.Label();
			this.playButton = new System.Windows.Forms.Button();
			this.tipLabel = new System.Windows.Forms.Label();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.label1 = new System.Windows.Forms.Label();
			this.comboBox1 = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// recordButton
			// 
			this.recordButton.BackColor = System.Drawing.Color.White;
			this.recordButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.recordButton.Location = new System.Drawing.Point(8, 40);
			this.recordButton.Name = "recordButton";
			this.recordButton.Size = new System.Drawing.Size(32, 24);
			this.recordButton.TabIndex = 4;
			this.recordButton.Text = "R";
			this.recordButton.Click += new System.EventHandler(this.recordButton_Click);
			// 
			// stopButton
			// 
			this.stopButton.BackColor = System.Drawing.SystemColors.Control;
			this.stopButton.Enabled = false;
			this.stopButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.stopButton.Location = new System.Drawing.Point(48, 40);
			this.stopButton.Name = "stopButton";
			this.stopButton.TabIndex = 0;
			this.stopButton.Text = "Stop [S]";
			this.stopButton.Click += new System.EventHandler(this.stopButton_Click);
			// 
			// infoLabel
			// 
			this.infoLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.infoLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.infoLabel.Location = new System.Drawing.Point(8, 8);
			this.infoLabel.Name = "infoLabel";
			this.infoLabel.Size = new System.Drawing.Size(200, 24);
			this.infoLabel.TabIndex = 3;
			// 
			// playButton
			// 
			this.playButton.BackColor = System.Drawing.SystemColors.Control;
			this.playButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.playButton.Location = new System.Drawing.Point(128, 40);
			this.playButton.Name = "playButton";
			this.playButton.TabIndex = 1;
			this.playButton.Text = "Play [P]";
			this.playButton.Click += new System.EventHandler(this.playButton_Click);
			// 
			// tipLabel
			// 
			this.tipLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tipLabel.BackColor = System.Drawing.Color.LemonChiffon;
			this.tipLabel.Location = new System.Drawing.Point(8, 96);
			this.tipLabel.Name = "tipLabel";
			this.tipLabel.Size = new System.Drawing.Size(200, 56);
			this.tipLabel.TabIndex = 2;
			this.tipLabel.Text = "Plug in your microphone and use R, S and P to control the recording.";
			// 
			// timer1
			// 
			this.timer1.Enabled = true;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 72);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(48, 23);
			this.label1.TabIndex = 5;
			this.label1.Text = "Style";
			// 
			// comboBox1
			// 
			this.comboBox1.Location = new System.Drawing.Point(64, 72);
			this.comboBox1.Name = "comboBox1";
			this.comboBox1.Size = new System.Drawing.Size(144, 21);
			this.comboBox1.TabIndex = 6;
			this.comboBox1.Text = "comboBox1";
			// 
			// WhistlePianoForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BackColor = System.Drawing.Color.AliceBlue;
			this.ClientSize = new System.Drawing.Size(216, 157);
			this.Controls.Add(this.comboBox1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.tipLabel);
			this.Controls.Add(this.playButton);
			this.Controls.Add(this.infoLabel);
			this.Controls.Add(this.stopButton);
			this.Controls.Add(this.recordButton);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.Name = "WhistlePianoForm";
			this.Text = "Whistle Piano";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SoundRecorderForm_KeyDown);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.SoundRecorderForm_Closing);
			this.Load += new System.EventHandler(this.SoundRecorderForm_Load);
			this.ResumeLayout(false);
		}
		
		/// <summary>
		/// Pressing Stop first ends any recording or chord playback in progress; if the save dialog
		/// is cancelled, nothing else changes.
		/// </summary>
		private void recordButton_Click(object sender, System.EventArgs e)
		{
			if (stopButton.Enabled) stopButton.PerformClick();

			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.Filter = "Wav (*.wav)|*.wav";

			if (saveFileDialog.ShowDialog() == DialogResult.OK)
			{
				string fileName = saveFileDialog.FileName;
				try
				{
					// open file and writer to record to					
					m_file = new System.IO.FileStream(fileName, System.IO.FileMode.Create);
					// FileMode.Create overwrites an existing file, and the header is written
					// before the recorder exists, so all audio data follows it.
					m_writer = new RecordWriter(m_file, m_waveFormat);
					m_writer.WriteHeader();

					// initialize the recorder to use WaveFormat and buffer size
					// and specify the method DataArrived as callback method
					m_recorder = new WaveInRecorder(
						-1,					// use default device
						m_waveFormat,			// use selected format
						16384,				// buffer size of 16KB
						3,					// use triple buffering
						new BufferDoneEventHandler(DataArrived));	// callback method

					recordButton.BackColor = Color.Red;

					// toggle button state
					playButton.Enabled = false;
					EnableStopButton(true);

					// remember the file, so that Play button can use it
					m_lastRecordedFile = fileName;
				}
				catch(Exception ex)
				{
					// A file opened before the failure is closed, and the file, writer and recorder
					// are reset.
					MessageBox.Show(this, ex.Message, Language.Common.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					if (m_file != null) m_file.Close();
					m_file = null;
					m_writer = null;
					m_recorder = null;
				}
			}
		}

		// new data is available
		private void DataArrived(IntPtr data, int size)
		{
				// allocate new record buffer, if needed
				if (m_recordBuffer == null ||	m_recordBuffer.Length < size)
					m_recordBuffer = new byte[size];

				// copy data
				System.Runtime.InteropServices.Marshal.Copy(data, m_recordBuffer, 0, size);

				// write data to file
				m_file.Write(m_recordBuffer, 0, size);
		}

		/// <summary>
		/// Clearing m_recorder in finally means a throwing Dispose still leaves the form out of
		/// recording mode, while the exception still reaches the caller.
		/// </summary>
		private void Stop()
		{
			WaveInRecorder recorder = m_recorder;

			if (recorder != null)
			{
				try
				{
					recorder.Dispose();
				}
				finally
				{
					m_recorder = null;
				}
			}
		}

		/// <summary>
		/// A non-null m_recorder means recording and a non-null m_player means chord playback; with
		/// neither, only the button states are reset.
		/// </summary>
		private void stopButton_Click(object sender, System.EventArgs e)
		{
			if (m_recorder != null)
			{
				// stop recording/playback
				Stop();

				// close file
				if (m_writer != null) m_writer.Close();

				recordButton.BackColor = Color.White;

				// toggle buttons
				stopButton.Enabled = false;
				// Play starts enabled in this form, and this re-enables it after Record turned it
				// off.
				playButton.Enabled = true;
			}

			if (m_player != null)
			{
				// stop playback
				m_player.Stop();
				m_player.CleanUp();
				m_player.ReachedEnd -= new EventHandler(m_player_ReachedEnd);
				m_player = null;
			}

			EnableStopButton(false);
			recordButton.Enabled = true;
		}

		private void SoundRecorderForm_Load(object sender, System.EventArgs e)
		{
			playButton.Text = Language.SoundRecorder.PLAY + " [P]"; stopButton.Text = Language.SoundRecorder.STOP + " [S]"; tipLabel.Text = IxlaNex.Language.SoundRecorder.PLUG_IN_YOUR_MICROPHONE + ".";
			// Select default format: 44kHz, 16bit, stereo
			m_waveFormat = new WaveFormat(44100, 16, 2);
			infoLabel.Text = m_waveFormat.nSamplesPerSec.ToString() + "Hz " + m_waveFormat.wBitsPerSample + "bit stereo";
		}

		/// <summary>
		/// Play needs no recording: after stopping anything active, it always builds a new player
		/// for the generated stream.
		/// </summary>
		private void playButton_Click(object sender, System.EventArgs e)
		{
			if (stopButton.Enabled) stopButton.PerformClick();

			m_player = new FilePlayer(m_waveFormat);
			m_player.ReachedEnd += new EventHandler(m_player_ReachedEnd);
			// The chord stream is built in m_waveFormat and opened as a stream rather than a file;
			// ReachedEnd is hooked before Play so that the stream's end reaches the timer.
			m_player.OpenStream(Tones.CreateAccordStream(GuitarAccords.ACCORD_B, 0.05f, 1f, m_waveFormat, Instruments.TREKKSPILL));
			m_player.Play();

			// toggle button state
			EnableStopButton(true);
			recordButton.Enabled = false;
		}

		private void SoundRecorderForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (stopButton.Enabled) stopButton.PerformClick();
		}

		// called when file end has been reached
		private void m_player_ReachedEnd(object sender, EventArgs e)
		{
			// call button later, and avoid doing work in playback thread
			m_callStop = true;
		}

		/// <summary>
		/// A Windows Forms timer ticks on the UI thread, so the Stop handler updates the controls
		/// from that thread.
		/// </summary>
		private void timer1_Tick(object sender, System.EventArgs e)
		{
			if (m_callStop && stopButton.Enabled)
			{
				m_callStop = false;
				stopButton.PerformClick();
			}
		}

		private void EnableStopButton(bool enable)
		{
			stopButton.Enabled = enable;
			if (enable) stopButton.BackColor = Color.PowderBlue;
			else stopButton.BackColor = SystemColors.Control;
		}

		/// <summary>
		/// KeyPreview sends keys here before the focused control, and each shortcut fires only when
		/// its button is enabled, so the keys follow the same rules as clicks.
		/// </summary>
		private void SoundRecorderForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.R && recordButton.Enabled) recordButton.PerformClick();
			if (e.KeyCode == Keys.S && stopButton.Enabled) stopButton.PerformClick();
			if (e.KeyCode == Keys.P && playButton.Enabled) playButton.PerformClick();
		}
	}
}
