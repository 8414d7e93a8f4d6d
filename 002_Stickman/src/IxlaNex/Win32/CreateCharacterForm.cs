/*
 * Wraps CreateCharacterControl in a dialog. The control builds a figure from a body part folder,
 * and OK saves the resulting QuarinoDocument to a file the user picks. The dialog closes with OK
 * only once that save succeeds.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using IxlaNex;

namespace IxlaNex.Win32
{
	/// <summary>
	/// The character creator on its own: puts a figure together from the body part folders and
	/// saves it as a figure file when OK is clicked.
	/// </summary>
	public class CreateCharacterForm : Form
	{
		private CreateCharacterControl m_createCharacterControl;
		private Button okButton;
		private Button cancelButton;

		public CreateCharacterForm(string bodyPartFolder)
		{
			Text = "Create Character";
			ClientSize = new Size(600, 420);
			StartPosition = FormStartPosition.CenterScreen;

			okButton = new Button();
			okButton.Text = "OK";
			okButton.FlatStyle = FlatStyle.Popup;
			// Starts disabled. This form never enables it itself, but hands it to
			// CreateCharacterControl below.
			okButton.Enabled = false;
			okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			// Placed from the 600 by 420 client size: OK lands at (432, 388) and Cancel at (516,
			// 388). The bottom-right anchors keep both there when the form is resized.
			okButton.Location = new Point(ClientSize.Width - 168, ClientSize.Height - 32);
			okButton.Click += new EventHandler(okButton_Click);

			cancelButton = new Button();
			cancelButton.Text = "Cancel";
			cancelButton.FlatStyle = FlatStyle.Popup;
			cancelButton.DialogResult = DialogResult.Cancel;
			cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			cancelButton.Location = new Point(ClientSize.Width - 84, ClientSize.Height - 32);

			m_createCharacterControl = new CreateCharacterControl(bodyPartFolder, okButton);
			m_createCharacterControl.Left = 8;
			m_createCharacterControl.Top = 8;
			m_createCharacterControl.Width = ClientSize.Width - 16;
			m_createCharacterControl.Height = ClientSize.Height - 48;
			m_createCharacterControl.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;

			Controls.Add(m_createCharacterControl);
			Controls.Add(okButton);
			Controls.Add(cancelButton);
			CancelButton = cancelButton;

			// Setting the folder lists its body parts; a random figure is shown first.
			m_createCharacterControl.Directory = bodyPartFolder;
			m_createCharacterControl.Randomize();
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			QuarinoDocument doc = m_createCharacterControl.QuarinoDocument;
			// With no document yet, the click does nothing and no save dialog opens.
			if (doc == null)
				return;
			SaveFileDialog dialog = new SaveFileDialog();
			dialog.Filter = FileFilter.QUARINO_FILTER;
			if (dialog.ShowDialog(this) != DialogResult.OK)
				return;
			try
			{
				doc.SaveToFile(dialog.FileName);
				// Set only after SaveToFile returns, so a failed save shows the error and leaves
				// the dialog open for another try.
				DialogResult = DialogResult.OK;
			}
			catch (Exception exc)
			{
				MessageBox.Show(this, exc.Message, Language.Common.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
	}
}
