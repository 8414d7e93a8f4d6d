using System;
using System.Drawing;
using System.Windows.Forms;

namespace IxlaNex
{
	/// <summary>
	/// Edits a text of several lines.
	/// </summary>
	public class TextEditorForm : OkCancelForm
	{
		private TextBox m_textBox = new TextBox();

		public TextEditorForm()
		{
			Text = "Text";
			m_textBox.Multiline = true;
			m_textBox.AcceptsReturn = true;
			m_textBox.AcceptsTab = true;
			m_textBox.ScrollBars = ScrollBars.Both;
			m_textBox.Size = new Size(400, 240);
			AddRow(null, m_textBox);
			// Enter makes a new line in the text instead of pressing OK.
			AcceptButton = null;
		}

		public string SelectedText
		{
			get { return m_textBox.Text; }
			set { m_textBox.Text = value; }
		}
	}
}
