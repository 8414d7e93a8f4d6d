using System;
using System.Windows.Forms;
using IxlaNex;

namespace IxlaNex.Win32
{
	/// <summary>
	/// Asks for one line of text.
	/// </summary>
	public class InputBoxForm : OkCancelForm
	{
		private Label m_prompt = new Label();
		private TextBox m_text = new TextBox();

		public InputBoxForm()
		{
			m_prompt.Height = 20;
			AddRow(null, m_prompt);
			AddRow(null, m_text);
		}

		/// <summary>
		/// Shows the prompt with the text filled in; returns the typed text, or null when the
		/// dialog is cancelled.
		/// </summary>
		public static string InputBox(string prompt, string title, string defaultText)
		{
			using (InputBoxForm form = new InputBoxForm())
			{
				form.Text = title;
				form.m_prompt.Text = prompt;
				form.m_text.Text = defaultText;
				form.m_text.SelectAll();
				return form.ShowDialog() == DialogResult.OK ? form.m_text.Text : null;
			}
		}
	}
}
