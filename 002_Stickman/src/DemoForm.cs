using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The trial dialog: it tells how many of the 30 trial days are left (none once the trial has
/// expired) and takes a licence key, which License.ActivateKey checks.
/// </summary>
public class DemoForm : Form
{
	private Label m_daysLabel;
	private TextBox m_keyTextBox;
	private Button m_activateButton;
	private Button m_closeButton;
	private Label m_resultLabel;
	private int m_daysLeft = 30;

	public DemoForm()
	{
		Text = "Trial";
		FormBorderStyle = FormBorderStyle.FixedDialog;
		MaximizeBox = false;
		MinimizeBox = false;
		StartPosition = FormStartPosition.CenterScreen;
		ClientSize = new Size(360, 150);

		m_daysLabel = new Label();
		m_daysLabel.SetBounds(12, 12, 336, 20);
		m_keyTextBox = new TextBox();
		m_keyTextBox.SetBounds(12, 44, 240, 20);
		m_keyTextBox.MaxLength = License.KEY_LENGTH;
		m_activateButton = new Button();
		m_activateButton.SetBounds(260, 42, 88, 24);
		m_activateButton.Text = "Activate";
		m_activateButton.Click += new EventHandler(m_activateButton_Click);
		m_resultLabel = new Label();
		m_resultLabel.SetBounds(12, 76, 336, 20);
		m_closeButton = new Button();
		m_closeButton.SetBounds(260, 112, 88, 24);
		m_closeButton.Text = "Close";
		m_closeButton.DialogResult = DialogResult.Cancel;
		CancelButton = m_closeButton;
		Controls.AddRange(new Control[] { m_daysLabel, m_keyTextBox, m_activateButton, m_resultLabel, m_closeButton });
		DaysLeft = 30;
	}

	public int DaysLeft
	{
		get { return m_daysLeft; }
		set
		{
			m_daysLeft = value;
			m_daysLabel.Text = value > 0 ? "Trial version: " + value + " days left." : "The trial has expired.";
		}
	}

	private void m_activateButton_Click(object sender, EventArgs e)
	{
		int result;
		try
		{
			result = License.ActivateKey(m_keyTextBox.Text.Trim());
		}
		catch (Exception ex)
		{
			m_resultLabel.Text = ex.Message;
			return;
		}
		// ActivateKey gives 1 for success, 2 when the activation server can't be reached.
		if (result == 1)
		{
			m_resultLabel.Text = "Activation succeeded.";
			DialogResult = DialogResult.OK;
		}
		else if (result == 2) m_resultLabel.Text = "The activation server can't be reached.";
		else m_resultLabel.Text = "The key was not accepted.";
	}
}
