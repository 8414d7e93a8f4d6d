using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

/// <summary>
/// Shows the HTML that puts a rendered Flash file on a web page, at the resolution it was rendered
/// at, to copy into a page or to save as a page beside the file.
/// </summary>
public class FlashHtmlForm : Form
{
	private string m_file = "";
	private int m_resolutionWidth = 720;
	private int m_resolutionHeight = 576;
	private TextBox m_htmlTextBox;
	private Button m_copyButton;
	private Button m_saveButton;
	private Button m_closeButton;

	public FlashHtmlForm()
	{
		Text = "Flash in HTML";
		ClientSize = new Size(520, 260);
		StartPosition = FormStartPosition.CenterParent;
		m_htmlTextBox = new TextBox();
		m_htmlTextBox.Multiline = true;
		m_htmlTextBox.ReadOnly = true;
		m_htmlTextBox.ScrollBars = ScrollBars.Both;
		m_htmlTextBox.SetBounds(12, 12, 496, 200);
		m_copyButton = new Button();
		m_copyButton.Text = "Copy";
		m_copyButton.SetBounds(271, 224, 75, 24);
		m_copyButton.Click += new EventHandler(m_copyButton_Click);
		m_saveButton = new Button();
		m_saveButton.Text = "Save...";
		m_saveButton.SetBounds(352, 224, 75, 24);
		m_saveButton.Click += new EventHandler(m_saveButton_Click);
		m_closeButton = new Button();
		m_closeButton.Text = "Close";
		m_closeButton.SetBounds(433, 224, 75, 24);
		m_closeButton.DialogResult = DialogResult.Cancel;
		CancelButton = m_closeButton;
		Controls.AddRange(new Control[] { m_htmlTextBox, m_copyButton, m_saveButton, m_closeButton });
	}

	/// <summary>
	/// The Flash file's name, as the page refers to it.
	/// </summary>
	public string File
	{
		get { return m_file; }
		set { m_file = value == null ? "" : value; RefreshHtml(); }
	}

	public int ResolutionWidth
	{
		get { return m_resolutionWidth; }
		set { m_resolutionWidth = value; RefreshHtml(); }
	}

	public int ResolutionHeight
	{
		get { return m_resolutionHeight; }
		set { m_resolutionHeight = value; RefreshHtml(); }
	}

	/// <summary>
	/// The object/embed element that plays the file.
	/// </summary>
	public string Html
	{
		get
		{
			return string.Format(CultureInfo.InvariantCulture,
				"<object classid=\"clsid:d27cdb6e-ae6d-11cf-96b8-444553540000\" width=\"{1}\" height=\"{2}\">\r\n" +
				"  <param name=\"movie\" value=\"{0}\" />\r\n" +
				"  <param name=\"quality\" value=\"high\" />\r\n" +
				"  <embed src=\"{0}\" quality=\"high\" width=\"{1}\" height=\"{2}\" type=\"application/x-shockwave-flash\"></embed>\r\n" +
				"</object>", m_file, m_resolutionWidth, m_resolutionHeight);
		}
	}

	private void RefreshHtml()
	{
		m_htmlTextBox.Text = Html;
	}

	private void m_copyButton_Click(object sender, EventArgs e)
	{
		Clipboard.SetDataObject(Html, true);
	}

	private void m_saveButton_Click(object sender, EventArgs e)
	{
		SaveFileDialog dialog = new SaveFileDialog();
		dialog.Filter = "Html (*.html)|*.html";
		dialog.FileName = Path.GetFileNameWithoutExtension(m_file) + ".html";
		if (dialog.ShowDialog(this) == DialogResult.OK)
			System.IO.File.WriteAllText(dialog.FileName, "<html>\r\n<body>\r\n" + Html + "\r\n</body>\r\n</html>\r\n");
	}
}
