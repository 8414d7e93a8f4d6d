using System;
using System.Windows.Forms;
using IxlaNex;

namespace Quarino
{
	/// <summary>
	/// Asks which figure gives the body, which the head and which the skin colour of a mixed
	/// figure; NewFigure is the mix, made when OK is pressed.
	/// </summary>
	public class FigureMixerForm : OkCancelForm
	{
		private StickmanDocument m_doc;
		private FigureMixer m_mixer;
		private QuarinoDocument m_newFigure;
		private ComboBox m_body = new ComboBox();
		private ComboBox m_head = new ComboBox();
		private ComboBox m_skinColor = new ComboBox();

		public FigureMixerForm()
		{
			Text = "Figure Mixer";
			AddRow("Body", m_body);
			AddRow("Head", m_head);
			AddRow("Skin Color", m_skinColor);
			foreach (ComboBox box in new ComboBox[] { m_body, m_head, m_skinColor })
			{
				box.DropDownStyle = ComboBoxStyle.DropDownList;
				box.Width = 180;
			}
		}

		/// <summary>
		/// Setting it lists the figures that can give each part.
		/// </summary>
		public StickmanDocument StickmanDocument
		{
			get { return m_doc; }
			set
			{
				m_doc = value;
				m_mixer = new FigureMixer(value);
				Fill(m_body, m_mixer.HeadList, 0);
				Fill(m_head, m_mixer.HeadList, 1);
				Fill(m_skinColor, m_mixer.SkinColorList, 0);
			}
		}

		private static void Fill(ComboBox box, string[] names, int selected)
		{
			box.Items.Clear();
			box.Items.AddRange(names);
			if (names.Length > 0)
				box.SelectedIndex = Math.Min(selected, names.Length - 1);
		}

		public QuarinoDocument NewFigure
		{
			get { return m_newFigure; }
		}

		protected override bool Accept()
		{
			if (m_mixer == null || m_body.SelectedItem == null || m_head.SelectedItem == null)
				return false;
			string body = (string)m_body.SelectedItem;
			string skinColor = m_skinColor.SelectedItem == null ? body : (string)m_skinColor.SelectedItem;
			m_newFigure = m_mixer.MixFigure(body, (string)m_head.SelectedItem, skinColor);
			return true;
		}
	}
}
