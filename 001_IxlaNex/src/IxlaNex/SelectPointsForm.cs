using System;
using System.Windows.Forms;

namespace IxlaNex
{
	/// <summary>
	/// Asks which points of a figure an action works on.
	/// </summary>
	public class SelectPointsForm : OkCancelForm
	{
		private QuarinoDocument m_doc;
		private CheckedListBox m_list = new CheckedListBox();

		public SelectPointsForm()
		{
			Text = Language.Quarino.SELECT_POINTS;
			m_list.Height = 240;
			m_list.Sorted = true;
			m_list.CheckOnClick = true;
			AddRow(null, m_list);
		}

		protected override bool Accept()
		{
			return m_list.CheckedItems.Count > 0;
		}

		/// <summary>
		/// Setting it lists the document's points, none checked.
		/// </summary>
		public QuarinoDocument Doc
		{
			get { return m_doc; }
			set
			{
				m_doc = value;
				m_list.Items.Clear();
				foreach (IVariable var in value.Calculator.GetVariables())
					if (var is PointElement)
						m_list.Items.Add(var.Name);
			}
		}

		/// <summary>
		/// The names of the checked points.
		/// </summary>
		public string[] SelectedPoints
		{
			get
			{
				string[] points = new string[m_list.CheckedItems.Count];
				m_list.CheckedItems.CopyTo(points, 0);
				return points;
			}
			set
			{
				for (int i = 0; i < m_list.Items.Count; i++)
					m_list.SetItemChecked(i, Array.IndexOf(value, m_list.Items[i]) >= 0);
			}
		}
	}
}
