using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using IxlaNex;

namespace IxlaNex.Win32
{
	/// <summary>
	/// Shows what a figure document holds: its file version, how many variables of each kind and
	/// how many expressions.
	/// </summary>
	public class FileInfoForm : System.Windows.Forms.Form
	{
		private QuarinoDocument m_doc;
		private TextBox m_textBox = new TextBox();

		public FileInfoForm()
		{
			Text = "File Info";
			m_textBox.Multiline = true;
			m_textBox.ReadOnly = true;
			m_textBox.ScrollBars = ScrollBars.Vertical;
			m_textBox.Dock = DockStyle.Fill;
			Controls.Add(m_textBox);
			ClientSize = new Size(320, 300);
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
		}

		public QuarinoDocument Doc
		{
			get { return m_doc; }
			set
			{
				m_doc = value;
				m_textBox.Text = Describe(value);
			}
		}

		/// <summary>
		/// One line a fact; the kinds of variables are sorted by name.
		/// </summary>
		private static string Describe(QuarinoDocument doc)
		{
			SortedList kinds = new SortedList();
			IVariable[] variables = doc.Calculator.GetVariables();
			foreach (IVariable var in variables)
			{
				string kind = var.GetType().Name;
				kinds[kind] = kinds.ContainsKey(kind) ? (int)kinds[kind] + 1 : 1;
			}
			StringBuilder text = new StringBuilder();
			text.Append("Version: " + doc.Version + "\r\n");
			text.Append("Variables: " + variables.Length + "\r\n");
			foreach (DictionaryEntry entry in kinds)
				text.Append("    " + entry.Key + ": " + entry.Value + "\r\n");
			text.Append("Expressions: " + doc.Calculator.GetExpressions().Length + "\r\n");
			return text.ToString();
		}
	}
}
