/*
 * Plays tones three ways, all through one FilePlayer held in m_player. Key buttons run KeyFunction
 * for the key name in their Tag. The sound box is evaluated by a Calculator holding the music
 * functions. The score is rendered by Game.MusicParser to a WAV file that is then either played or
 * just saved. Each new playback first cleans up the previous player.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ExpressionLib;
using MusicKeyboard;
using MusicKeyboard.Functions;
using SoundLib;

namespace IxlaNex.Win32
{
	/// <summary>
	/// A music keyboard: two octaves of piano keys from C4 that play their tone with the chosen
	/// instrument, a sound written with the music functions (Key, GuitarAccord, Instrument, Sine,
	/// Square, Sawtooth, Noise) that plays for two seconds, and a score in the music parser's
	/// commands that can be played or saved as a WAV file.
	/// </summary>
	public class MusicKeyboardForm : System.Windows.Forms.Form
	{
		private static readonly string[] WHITE_KEYS = { "C", "D", "E", "F", "G", "A", "B" };
		private static readonly string[] INSTRUMENT_NAMES = { "piano", "guitar", "flute", "gurgle", "oboe", "orgel", "strange1", "trekkspill", "trumpet" };
		/// <summary>
		/// Matched to INSTRUMENT_NAMES by index; the combo box's SelectedIndex picks the entry
		/// here.
		/// </summary>
		private static readonly float[][] INSTRUMENTS =
		{
			Instruments.ELECTRONIC_PIANO, Instruments.GUITAR_LIKE, Instruments.FLØYTE, Instruments.GURGLING, Instruments.OBOE,
			Instruments.ORGEL, Instruments.STRANGE1, Instruments.TREKKSPILL, Instruments.TRUMPET_1
		};

		private System.Windows.Forms.Label instrumentLabel;
		private System.Windows.Forms.ComboBox instrumentComboBox;
		private System.Windows.Forms.TextBox soundTextBox;
		private System.Windows.Forms.Button playSoundButton;
		private System.Windows.Forms.TextBox scoreTextBox;
		private System.Windows.Forms.Button playButton;
		private System.Windows.Forms.Button stopButton;
		private System.Windows.Forms.Button saveButton;

		private MusicKeyboardDocument m_doc = new MusicKeyboardDocument();
		private KeyFunction m_keyFunction;
		private Calculator m_calculator = new Calculator();
		private FilePlayer m_player;

		public MusicKeyboardForm()
		{
			// Also kept in a field, because key buttons call it directly instead of going through
			// the calculator.
			m_keyFunction = new KeyFunction(m_doc);
			m_calculator.Functions.Add(m_keyFunction);
			m_calculator.Functions.Add(new GuitarAccordFunction(m_doc));
			m_calculator.Functions.Add(new InstrumentFunction());
			m_calculator.Functions.Add(new SineFunction(m_doc));
			m_calculator.Functions.Add(new SquareFunction(m_doc));
			m_calculator.Functions.Add(new SawtoothFunction(m_doc));
			m_calculator.Functions.Add(new NoiseFunction(m_doc));
			InitializeComponent();
		}

		/// <summary>
		/// White key k of the two octaves sits at x = 8 + k * 32. A black key sits 22 to the right
		/// of its white key and is 20 wide, so G#5 (k = 11, x 382 to 402) straddles the G5/A5 edge
		/// at 392. E and B get no black key, giving 14 white and 10 black keys.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// Black keys first, so they lie over the white keys.
			for (int octave = 4; octave <= 5; octave++)
			{
				for (int i = 0; i < WHITE_KEYS.Length; i++)
				{
					int x = 8 + ((octave - 4) * 7 + i) * 32;
					if (WHITE_KEYS[i] != "E" && WHITE_KEYS[i] != "B")
					{
						AddKey(WHITE_KEYS[i] + "Sharp" + octave, new Rectangle(x + 22, 8, 20, 60), Color.Black);
					}
				}
			}
			for (int octave = 4; octave <= 5; octave++)
			{
				for (int i = 0; i < WHITE_KEYS.Length; i++)
				{
					AddKey(WHITE_KEYS[i] + octave, new Rectangle(8 + ((octave - 4) * 7 + i) * 32, 8, 32, 100), Color.White);
				}
			}
			this.instrumentLabel = new System.Windows.Forms.Label();
			this.instrumentLabel.Location = new Point(8, 120);
			this.instrumentLabel.Size = new Size(80, 21);
			this.instrumentLabel.Text = "Instrument";
			this.instrumentComboBox = new System.Windows.Forms.ComboBox();
			this.instrumentComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.instrumentComboBox.Items.AddRange(INSTRUMENT_NAMES);
			this.instrumentComboBox.SelectedIndex = 0;
			this.instrumentComboBox.Location = new Point(96, 118);
			this.instrumentComboBox.Size = new Size(160, 21);
			this.instrumentComboBox.SelectedIndexChanged += new EventHandler(this.instrumentComboBox_SelectedIndexChanged);
			this.soundTextBox = new System.Windows.Forms.TextBox();
			this.soundTextBox.Location = new Point(8, 148);
			this.soundTextBox.Size = new Size(360, 21);
			this.soundTextBox.Text = "GuitarAccord(\"C\")";
			this.playSoundButton = new System.Windows.Forms.Button();
			this.playSoundButton.Location = new Point(376, 147);
			this.playSoundButton.Size = new Size(80, 23);
			this.playSoundButton.Text = "Play sound";
			this.playSoundButton.Click += new EventHandler(this.playSoundButton_Click);
			this.scoreTextBox = new System.Windows.Forms.TextBox();
			this.scoreTextBox.Multiline = true;
			this.scoreTextBox.ScrollBars = ScrollBars.Vertical;
			this.scoreTextBox.Location = new Point(8, 178);
			this.scoreTextBox.Size = new Size(448, 100);
			this.scoreTextBox.Text = "instrument piano\r\nspeed 150\r\nC4 0-2-4-5-7---\r\nC4 ,,,,0---4---";
			this.playButton = new System.Windows.Forms.Button();
			this.playButton.Location = new Point(8, 286);
			this.playButton.Text = "Play";
			this.playButton.Click += new EventHandler(this.playButton_Click);
			this.stopButton = new System.Windows.Forms.Button();
			this.stopButton.Location = new Point(88, 286);
			this.stopButton.Text = "Stop";
			this.stopButton.Click += new EventHandler(this.stopButton_Click);
			this.saveButton = new System.Windows.Forms.Button();
			this.saveButton.Location = new Point(168, 286);
			this.saveButton.Text = "Save...";
			this.saveButton.Click += new EventHandler(this.saveButton_Click);
			this.Controls.Add(this.instrumentLabel);
			this.Controls.Add(this.instrumentComboBox);
			this.Controls.Add(this.soundTextBox);
			this.Controls.Add(this.playSoundButton);
			this.Controls.Add(this.scoreTextBox);
			this.Controls.Add(this.playButton);
			this.Controls.Add(this.stopButton);
			this.Controls.Add(this.saveButton);
			this.BackColor = Color.AliceBlue;
			this.ClientSize = new Size(464, 318);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "MusicKeyboardForm";
			this.Text = "Music Keyboard";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.MusicKeyboardForm_Closing);
			this.ResumeLayout(false);
		}

		private void AddKey(string key, Rectangle bounds, Color color)
		{
			Button button = new Button();
			button.FlatStyle = FlatStyle.Flat;
			button.BackColor = color;
			button.Bounds = bounds;
			// Tag holds the key name that KeyFunction receives, such as "CSharp4" or "C5".
			button.Tag = key;
			button.TabStop = false;
			button.Click += new EventHandler(this.keyButton_Click);
			this.Controls.Add(button);
		}

		private void keyButton_Click(object sender, EventArgs e)
		{
			FloatStream tone = (FloatStream)m_keyFunction.Run(new object[] { (string)((Button)sender).Tag });
			// The 0.5 here, against 2 for a generated sound, gives key presses a shorter note.
			Play(new NoteStream(m_doc.WaveFormat, tone, 0f, 0.5f));
		}

		private void instrumentComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The handler is attached only after SelectedIndex is set to 0 in InitializeComponent.
			// So DefaultInstrument changes only once the user picks another entry, and until then
			// whatever m_doc already holds is used.
			m_doc.DefaultInstrument = INSTRUMENTS[instrumentComboBox.SelectedIndex];
		}

		/// <summary>
		/// A generated sound plays for two seconds; other streams play to their end.
		/// </summary>
		private void playSoundButton_Click(object sender, EventArgs e)
		{
			try
			{
				// A result that is not a Stream becomes null and plays nothing, with no message. A
				// FloatStream is wrapped in a NoteStream first.
				Stream sound = m_calculator.Compute(soundTextBox.Text) as Stream;
				if (sound is FloatStream) sound = new NoteStream(m_doc.WaveFormat, (FloatStream)sound, 0f, 2f);
				if (sound != null) Play(sound);
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, Language.Common.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}

		private void playButton_Click(object sender, EventArgs e)
		{
			// The old player is cleaned up before the temp file it may have been playing is
			// deleted and rewritten.
			StopPlayer();
			string file = Path.Combine(Path.GetTempPath(), "MusicKeyboard.wav");
			try
			{
				if (File.Exists(file)) File.Delete(file);
				new Game.MusicParser(scoreTextBox.Text).Generate(file, m_doc.WaveFormat);
				m_player = new FilePlayer(m_doc.WaveFormat);
				m_player.OpenFile(file);
				m_player.Play();
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, Language.Common.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}

		private void saveButton_Click(object sender, EventArgs e)
		{
			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.Filter = "Wav (*.wav)|*.wav";
			if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				try
				{
					// Any existing file is deleted before Generate writes the new one.
					if (File.Exists(saveFileDialog.FileName)) File.Delete(saveFileDialog.FileName);
					new Game.MusicParser(scoreTextBox.Text).Generate(saveFileDialog.FileName, m_doc.WaveFormat);
				}
				catch (Exception ex)
				{
					MessageBox.Show(this, ex.Message, Language.Common.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
			}
		}

		private void stopButton_Click(object sender, EventArgs e)
		{
			StopPlayer();
		}

		private void Play(Stream stream)
		{
			// Only one player exists at a time; the previous one is cleaned up before the new one
			// opens the stream.
			StopPlayer();
			m_player = new FilePlayer(m_doc.WaveFormat);
			m_player.OpenStream(stream);
			m_player.Play();
		}

		private void StopPlayer()
		{
			if (m_player != null)
			{
				m_player.CleanUp();
				m_player = null;
			}
		}

		private void MusicKeyboardForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			StopPlayer();
		}
	}
}
