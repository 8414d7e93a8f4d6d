using System;
using System.Windows.Forms;

namespace IxlaNex
{
	/// <summary>
	/// Asks where the copied draw operation goes relative to the selected one: after it, before
	/// it, or inside it. Only the allowed operations are offered.
	/// </summary>
	public class PasteDrawOrderForm : OkCancelForm
	{
		public enum PASTE_OPERATION
		{
			INSERT_AFTER,
			INSERT_BEFORE,
			INSERT_INSIDE
		}

		private static readonly string[] TEXTS = { "Insert After", "Insert Before", "Insert Inside" };
		private RadioButton[] m_buttons = new RadioButton[TEXTS.Length];

		public PasteDrawOrderForm()
		{
			Text = Language.Common.PASTE;
			for (int i = 0; i < TEXTS.Length; i++)
			{
				m_buttons[i] = new RadioButton();
				m_buttons[i].Text = TEXTS[i];
				m_buttons[i].Tag = (PASTE_OPERATION)i;
				AddRow(null, m_buttons[i]);
			}
			m_buttons[0].Checked = true;
		}

		/// <summary>
		/// Setting it disables the other operations and selects the first allowed one.
		/// </summary>
		public PASTE_OPERATION[] AllowedOperations
		{
			set
			{
				bool first = true;
				foreach (RadioButton button in m_buttons)
				{
					button.Enabled = Array.IndexOf(value, (PASTE_OPERATION)button.Tag) >= 0;
					button.Checked = button.Enabled && first;
					if (button.Enabled)
						first = false;
				}
			}
		}

		public PASTE_OPERATION SelectedOperation
		{
			get
			{
				foreach (RadioButton button in m_buttons)
					if (button.Checked)
						return (PASTE_OPERATION)button.Tag;
				return PASTE_OPERATION.INSERT_AFTER;
			}
		}
	}
}
