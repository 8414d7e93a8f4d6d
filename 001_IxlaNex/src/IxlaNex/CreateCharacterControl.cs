/*
 * Builds a figure from body part files and shows it in a preview. Setting Directory fills one list
 * per part with the figure files found in that part's subfolder. A change of any list, the angle
 * or the Random button rebuilds the figure: each chosen file is read into a QuarinoDocument and
 * handed to a CharacterBuilder, and the result enables the OK button and is drawn scaled into the
 * picture box. The constructor stores the folder but leaves the lists empty until Directory is
 * set. The m_refreshing flag stops the per-item change events during a refill or randomize, so
 * only one build runs at the end.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;

namespace IxlaNex
{
	/// <summary>
	/// Puts a figure together from body parts with CharacterBuilder. Directory holds one folder
	/// per part ("Body", "Head", "Arms", ...) of figure files; a part is chosen in its list or all
	/// at random, the view angle in another list, and the built figure is shown. The OK button
	/// handed in is enabled only while a figure is built.
	/// </summary>
	public class CreateCharacterControl : UserControl
	{
		/// <summary>
		/// The index of each name here is also the index of its combo box in m_partComboBoxes. Each
		/// name is also the subfolder name, and BuildCharacter hands the parts to the builder in
		/// this order.
		/// </summary>
		private static readonly string[] m_parts = new string[] { "Body", "Head", "Arms", "Hands", "Legs", "Eyes", "Nose", "Mouth", "Hat" };

		private string m_directory;
		private Button m_okButton;
		private QuarinoDocument m_document;
		private ComboBox[] m_partComboBoxes = new ComboBox[m_parts.Length];
		private ComboBox angleComboBox;
		private Button randomButton;
		private PictureBox previewBox;
		private Random m_random = new Random();
		/// <summary>
		/// While true, partComboBox_SelectedIndexChanged does nothing, so Directory and Randomize
		/// can change many lists and then build once.
		/// </summary>
		private bool m_refreshing = false;

		public CreateCharacterControl(string bodyPartFolder, Button okButton)
		{
			m_directory = bodyPartFolder;
			m_okButton = okButton;

			Panel partsPanel = new Panel();
			partsPanel.Dock = DockStyle.Left;
			partsPanel.Width = 160;
			partsPanel.AutoScroll = true;

			randomButton = new Button();
			randomButton.Dock = DockStyle.Top;
			randomButton.Height = 22;
			randomButton.FlatStyle = FlatStyle.Flat;
			randomButton.Text = "Random";
			randomButton.Click += new EventHandler(randomButton_Click);

			angleComboBox = new ComboBox();
			angleComboBox.Dock = DockStyle.Top;
			angleComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			angleComboBox.Items.AddRange(Enum.GetNames(typeof(CharacterBuilder.FIGURE_ANGLE)));
			// Selecting the first angle makes SelectedItem non-null, which the Enum.Parse in
			// BuildCharacter relies on.
			angleComboBox.SelectedIndex = 0;
			angleComboBox.SelectedIndexChanged += new EventHandler(partComboBox_SelectedIndexChanged);

			// Docked controls are laid out in reverse order of adding.
			partsPanel.Controls.Add(randomButton);
			partsPanel.Controls.Add(angleComboBox);
			partsPanel.Controls.Add(NewLabel("Angle"));
			// Parts are added from last to first, each label after its combo box, so each label
			// sits above its list. The lists run from Body at the top down to Hat, followed by the
			// Angle label, the angle list and the Random button.
			for (int i = m_parts.Length - 1; i >= 0; i--)
			{
				ComboBox comboBox = new ComboBox();
				comboBox.Dock = DockStyle.Top;
				comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
				comboBox.SelectedIndexChanged += new EventHandler(partComboBox_SelectedIndexChanged);
				m_partComboBoxes[i] = comboBox;
				partsPanel.Controls.Add(comboBox);
				partsPanel.Controls.Add(NewLabel(m_parts[i]));
			}

			previewBox = new PictureBox();
			previewBox.Dock = DockStyle.Fill;
			previewBox.BackColor = Color.White;
			previewBox.Resize += new EventHandler(previewBox_Resize);

			// The fill box is added first, so the later-added parts panel takes the left edge and
			// the preview fills the rest.
			this.Controls.Add(previewBox);
			this.Controls.Add(partsPanel);
		}

		private static Label NewLabel(string text)
		{
			Label label = new Label();
			label.Dock = DockStyle.Top;
			label.Height = 14;
			label.Text = text;
			return label;
		}

		/// <summary>
		/// The folder of the body part folders; setting it lists their figure files.
		/// </summary>
		public string Directory
		{
			get { return m_directory; }
			set
			{
				m_directory = value;
				m_refreshing = true;
				// Items.Clear also drops the selection. A part whose subfolder is missing keeps an
				// empty list, which keeps every later build incomplete.
				for (int i = 0; i < m_parts.Length; i++)
				{
					ComboBox comboBox = m_partComboBoxes[i];
					comboBox.Items.Clear();
					string folder = Path.Combine(m_directory, m_parts[i]);
					if (System.IO.Directory.Exists(folder))
					{
						string[] files = System.IO.Directory.GetFiles(folder, "*.quarino");
						Array.Sort(files);
						foreach (string file in files)
							comboBox.Items.Add(Path.GetFileNameWithoutExtension(file));
					}
				}
				m_refreshing = false;
				// Because the lists were just cleared, nothing is selected, so this build leaves
				// the document null and disables OK until every part is chosen or Randomize is
				// used.
				BuildCharacter();
			}
		}

		/// <summary>
		/// The built figure, or null when a part is missing.
		/// </summary>
		public QuarinoDocument QuarinoDocument
		{
			get { return m_document; }
		}

		/// <summary>
		/// Chooses every part at random and builds the figure.
		/// </summary>
		public void Randomize()
		{
			m_refreshing = true;
			foreach (ComboBox comboBox in m_partComboBoxes)
			{
				// Empty lists are skipped, so a part without files stays unselected and the build
				// stays incomplete.
				if (comboBox.Items.Count > 0)
					comboBox.SelectedIndex = m_random.Next(comboBox.Items.Count);
			}
			m_refreshing = false;
			BuildCharacter();
		}

		private void BuildCharacter()
		{
			// Cleared first, so an incomplete selection or an exception leaves no figure.
			m_document = null;
			CharacterBuilder builder = new CharacterBuilder();
			builder.Angle = (CharacterBuilder.FIGURE_ANGLE)Enum.Parse(typeof(CharacterBuilder.FIGURE_ANGLE), (string)angleComboBox.SelectedItem);
			bool complete = true;
			try
			{
				for (int i = 0; i < m_parts.Length; i++)
				{
					ComboBox comboBox = m_partComboBoxes[i];
					// The first part without a selection ends the loop. Parts already read are not
					// built.
					if (comboBox.SelectedItem == null)
					{
						complete = false;
						break;
					}
					QuarinoDocument part = new QuarinoDocument(null, null, null);
					// The path is the directory, then the part's subfolder, then the item name
					// plus ".quarino"; for example, part Head with item "round" reads
					// Head\round.quarino under the directory.
					part.ReadFromFile(Path.Combine(Path.Combine(m_directory, m_parts[i]), (string)comboBox.SelectedItem + ".quarino"));
					builder.SetBodyPart(m_parts[i], part);
				}
				if (complete)
					m_document = builder.Build();
			}
			catch (Exception e)
			{
				// Any read or build error is shown and leaves the document null, which disables OK
				// below.
				MessageBox.Show(this, e.Message, Language.Common.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
				m_document = null;
			}
			// The OK button may be null, in which case only the preview is updated.
			if (m_okButton != null)
				m_okButton.Enabled = m_document != null;
			RefreshPreview();
		}

		private void RefreshPreview()
		{
			// A box with no area gets no new image. Math.Max below still keeps the bitmap at least
			// 10 pixels on each side.
			if (previewBox.Width <= 0 || previewBox.Height <= 0)
				return;
			Bitmap bmp = new Bitmap(Math.Max(previewBox.Width, 10), Math.Max(previewBox.Height, 10));
			Graphics graphics = Graphics.FromImage(bmp);
			graphics.Clear(Color.White);
			if (m_document != null)
			{
				// Expressions are computed on the result of Copy rather than on m_document itself.
				QuarinoDocument doc = m_document.Copy();
				doc.Calculator.ComputeExpressions(doc.Calculator.GetExpressions());
				// The figure's origin goes to the box centre and is scaled to 70%; for example, in
				// a 200 by 300 box, figure point (0,0) lands at pixel (100,150).
				graphics.TranslateTransform(previewBox.Width / 2f, previewBox.Height / 2f);
				graphics.ScaleTransform(0.7f, 0.7f);
				IGraphics igraphics = new GDIGraphics(graphics, bmp, null, 0.5f, doc, false, 0, false, new Matrix());
				doc.Draw(igraphics, false);
			}
			graphics.Dispose();
			previewBox.Image = bmp;
		}

		private void partComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Ignores the changes made while Directory or Randomize refill or randomize the lists.
			if (!m_refreshing)
				BuildCharacter();
		}

		private void randomButton_Click(object sender, EventArgs e)
		{
			Randomize();
		}

		private void previewBox_Resize(object sender, EventArgs e)
		{
			// The preview bitmap is sized to the box, so it is redrawn at every resize.
			RefreshPreview();
		}
	}
}
