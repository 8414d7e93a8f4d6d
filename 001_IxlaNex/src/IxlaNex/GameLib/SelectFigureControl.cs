using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace IxlaNex.GameLib
{
	/// <summary>
	/// Sorted list of the figures of an animation document; choosing one raises
	/// SelectedFigureChanged.
	/// </summary>
	public class SelectFigureControl : UserControl
	{
		public event EventHandler SelectedFigureChanged;

		private ListBox figuresListBox;
		private StickmanDocument m_stickmanDocument;

		public SelectFigureControl()
		{
			figuresListBox = new ListBox();
			figuresListBox.Dock = DockStyle.Fill;
			figuresListBox.IntegralHeight = false;
			figuresListBox.Sorted = true;
			figuresListBox.SelectedIndexChanged += new EventHandler(figuresListBox_SelectedIndexChanged);
			this.Controls.Add(figuresListBox);
		}

		[Browsable(false)]
		public StickmanDocument StickmanDocument
		{
			get { return m_stickmanDocument; }
			set { m_stickmanDocument = value; }
		}

		/// <summary>
		/// Name of the selected figure, or null.
		/// </summary>
		public string SelectedFigure
		{
			get { return (string)figuresListBox.SelectedItem; }
			set { figuresListBox.SelectedIndex = value == null ? -1 : figuresListBox.Items.IndexOf(value); }
		}

		/// <summary>
		/// Lists the figures of StickmanDocument.
		/// </summary>
		public void RefreshData()
		{
			figuresListBox.BeginUpdate();
			figuresListBox.Items.Clear();
			if (m_stickmanDocument != null)
				figuresListBox.Items.AddRange(m_stickmanDocument.GetFigures());
			figuresListBox.EndUpdate();
		}

		private void figuresListBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (SelectedFigureChanged != null)
				SelectedFigureChanged(this, new EventArgs());
		}
	}
}
