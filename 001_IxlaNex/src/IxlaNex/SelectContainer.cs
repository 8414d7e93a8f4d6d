using System;
using System.Windows.Forms;

namespace IxlaNex
{
	/// <summary>
	/// Asks which matrix of a figure an attribute part is put in.
	/// </summary>
	public class SelectContainer : OkCancelForm
	{
		private QuarinoDocument m_figure;
		private ListBox m_list = new ListBox();

		public SelectContainer()
		{
			Text = "Select Container";
			m_list.Height = 200;
			m_list.Sorted = true;
			m_list.DoubleClick += new EventHandler(m_list_DoubleClick);
			AddRow(null, m_list);
		}

		protected override bool Accept()
		{
			return m_list.SelectedItem != null;
		}

		private void m_list_DoubleClick(object sender, EventArgs e)
		{
			m_okButton.PerformClick();
		}

		/// <summary>
		/// Setting it lists the figure's matrices.
		/// </summary>
		public QuarinoDocument Figure
		{
			get { return m_figure; }
			set
			{
				m_figure = value;
				m_list.Items.Clear();
				foreach (IVariable var in value.Calculator.GetVariables())
					if (var is MatrixElement)
						m_list.Items.Add(var.Name);
				if (m_list.Items.Count > 0)
					m_list.SelectedIndex = 0;
			}
		}

		public string ContainerName
		{
			get { return (string)m_list.SelectedItem; }
			set { m_list.SelectedItem = value; }
		}
	}
}
