/*
 * Lets the user choose where the users' files are kept: a check box enables the folder box and the
 * Browse button, and OK either stores the typed folder or goes back to the default. The
 * constructor fills in the folder now in use and the override state before setting which controls
 * are enabled.
 */
using System;
using System.Windows.Forms;
using IxlaNex;

namespace IxlaNex.Win32
{
	/// <summary>
	/// The computer lab preferences: the folder that holds the users' files, either the default
	/// (Documents\stickman) or one chosen for all users of the computer.
	/// </summary>
	public class PreferencesForm : OkCancelForm
	{
		private CheckBox m_override = new CheckBox();
		private TextBox m_folder = new TextBox();
		private Button m_browseButton = new Button();

		public PreferencesForm()
		{
			Text = Language.Stickman.COMPUTER_LAB_PREFERENCES;
			m_override.Text = "Use this folder for the user files:";
			m_override.Width = 300;
			m_override.CheckedChanged += new EventHandler(m_override_CheckedChanged);
			AddRow(null, m_override);
			m_folder.Width = 340;
			AddRow(null, m_folder);
			m_browseButton.Text = "Browse...";
			m_browseButton.Click += new EventHandler(m_browseButton_Click);
			AddRow("", m_browseButton);
			// The box shows the folder in use even without an override, so turning the override on
			// starts from it.
			m_folder.Text = UserDirectory.UserDirectoryFolder();
			// If reading the setting throws, the form opens as if the default folder were used.
			try
			{
				m_override.Checked = UserDirectory.IsUserDirectoryOverridden();
			}
			catch
			{
				m_override.Checked = false;
			}
			// Called directly because assigning false to an unchecked box raises no
			// CheckedChanged, which would leave the folder controls enabled.
			m_override_CheckedChanged(null, null);
		}

		protected override bool Accept()
		{
			try
			{
				if (m_override.Checked)
					UserDirectory.SetUserDirectory(m_folder.Text.Trim());
				else
					UserDirectory.SetUserDirectoryDefault();
				return true;
			}
			catch (Exception error)
			{
				// On any failure to store the choice, the message is shown and false is returned
				// instead of true.
				MessageBox.Show(error.Message, Language.Common.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}

		private void m_override_CheckedChanged(object sender, EventArgs e)
		{
			m_folder.Enabled = m_override.Checked;
			m_browseButton.Enabled = m_override.Checked;
		}

		private void m_browseButton_Click(object sender, EventArgs e)
		{
			FolderBrowserDialog dialog = new FolderBrowserDialog();
			dialog.SelectedPath = m_folder.Text;
			if (dialog.ShowDialog() == DialogResult.OK)
				m_folder.Text = dialog.SelectedPath;
		}
	}
}
