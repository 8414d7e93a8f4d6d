/*
 * Builds a grid of 36 accord buttons, each tagged with its index into ACCORDS. A click writes the
 * fret pattern and note names into infoLabel. It then asks GuitarAccordFunction for the accord's
 * sound and plays it with a new FilePlayer, cleaning up any earlier one first. Closing the form
 * cleans up the player as well.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MusicKeyboard;
using MusicKeyboard.Functions;
using SoundLib;

namespace IxlaNex.Win32
{
	/// <summary>
	/// A table of guitar accords: a column for each of the twelve roots and a row each for the
	/// major, seventh and minor accord. A click plays the accord for two seconds and shows the
	/// frets to hold, from the low string to the high one, and the notes that sound.
	/// </summary>
	public class GuitarTableForm : System.Windows.Forms.Form
	{
		private static readonly string[] ROOTS = { "C", "CSharp", "D", "EFlat", "E", "F", "FSharp", "G", "GSharp", "A", "BFlat", "B" };
		private static readonly string[] KINDS = { "", "7", "m" };
		/// <summary>
		/// Ordered by root, with three kinds per root, so index i pairs ROOTS[i / 3] with KINDS[i %
		/// 3]. For example, i = 19 gives "FSharp" and "7", which is ACCORD_FSharp7.
		/// </summary>
		private static readonly int[][] ACCORDS =
		{
			GuitarAccords.ACCORD_C, GuitarAccords.ACCORD_C7, GuitarAccords.ACCORD_Cm,
			GuitarAccords.ACCORD_CSharp, GuitarAccords.ACCORD_CSharp7, GuitarAccords.ACCORD_CSharpm,
			GuitarAccords.ACCORD_D, GuitarAccords.ACCORD_D7, GuitarAccords.ACCORD_Dm,
			GuitarAccords.ACCORD_EFlat, GuitarAccords.ACCORD_EFlat7, GuitarAccords.ACCORD_EFlatm,
			GuitarAccords.ACCORD_E, GuitarAccords.ACCORD_E7, GuitarAccords.ACCORD_Em,
			GuitarAccords.ACCORD_F, GuitarAccords.ACCORD_F7, GuitarAccords.ACCORD_Fm,
			GuitarAccords.ACCORD_FSharp, GuitarAccords.ACCORD_FSharp7, GuitarAccords.ACCORD_FSharpm,
			GuitarAccords.ACCORD_G, GuitarAccords.ACCORD_G7, GuitarAccords.ACCORD_Gm,
			GuitarAccords.ACCORD_GSharp, GuitarAccords.ACCORD_GSharp7, GuitarAccords.ACCORD_GSharpm,
			GuitarAccords.ACCORD_A, GuitarAccords.ACCORD_A7, GuitarAccords.ACCORD_Am,
			GuitarAccords.ACCORD_BFlat, GuitarAccords.ACCORD_BFlat7, GuitarAccords.ACCORD_BFlatm,
			GuitarAccords.ACCORD_B, GuitarAccords.ACCORD_B7, GuitarAccords.ACCORD_Bm
		};

		private System.Windows.Forms.Label infoLabel;
		private MusicKeyboardDocument m_doc = new MusicKeyboardDocument();
		private GuitarAccordFunction m_accordFunction;
		private FilePlayer m_player;

		public GuitarTableForm()
		{
			m_accordFunction = new GuitarAccordFunction(m_doc);
			InitializeComponent();
		}

		/// <summary>
		/// Button i goes in column i / 3 and row i % 3, so i = 19 lands at (320, 36) and reads
		/// "F#7". The twelfth column ends at x 628, where the 620-wide info label also ends.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			for (int i = 0; i < ACCORDS.Length; i++)
			{
				Button button = new Button();
				button.FlatStyle = FlatStyle.Flat;
				button.Location = new Point(8 + (i / 3) * 52, 8 + (i % 3) * 28);
				button.Size = new Size(48, 24);
				button.Text = ROOTS[i / 3].Replace("Sharp", "#").Replace("Flat", "b") + KINDS[i % 3];
				button.Tag = i;
				button.Click += new EventHandler(this.accordButton_Click);
				this.Controls.Add(button);
			}
			this.infoLabel = new System.Windows.Forms.Label();
			this.infoLabel.BorderStyle = BorderStyle.Fixed3D;
			this.infoLabel.Location = new Point(8, 96);
			this.infoLabel.Size = new Size(620, 24);
			this.infoLabel.Name = "infoLabel";
			this.Controls.Add(this.infoLabel);
			this.BackColor = Color.AliceBlue;
			this.ClientSize = new Size(636, 128);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "GuitarTableForm";
			this.Text = "Guitar Table";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.GuitarTableForm_Closing);
			this.ResumeLayout(false);
		}

		private void accordButton_Click(object sender, EventArgs e)
		{
			Button button = (Button)sender;
			int index = (int)button.Tag;
			string frets = "";
			// A negative fret is written as x.
			foreach (int fret in ACCORDS[index]) frets += (fret < 0 ? "x" : fret.ToString()) + " ";
			string notes = "";
			foreach (int key in Tones.AccordKeys(ACCORDS[index])) notes += Tones.KeyName(key).Replace("Sharp", "#") + " ";
			infoLabel.Text = button.Text + ":   " + frets + "  (" + notes.Trim() + ")";

			StopPlayer();
			// The function gets the unformatted name, such as "FSharp7", not the button text
			// "F#7". StopPlayer above keeps a single player sounding.
			FloatStream accord = (FloatStream)m_accordFunction.Run(new object[] { ROOTS[index / 3] + KINDS[index % 3] });
			// The player uses m_doc's wave format, the same document the accord function was built
			// with.
			m_player = new FilePlayer(m_doc.WaveFormat);
			m_player.OpenStream(new NoteStream(m_doc.WaveFormat, accord, 0f, 2f));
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

		private void GuitarTableForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			StopPlayer();
		}
	}
}
