using System;
using System.Windows.Forms;

namespace IxlaNex
{
	/// <summary>
	/// Asks how many empty frames to insert at the selected frame, and into which key frames:
	/// the selected track, all tracks of the selected figure, or all figures.
	/// </summary>
	public class InsertKeySpaceForm : OkCancelForm
	{
		public enum KEY_FRAMES_TYPE
		{
			SELECTED,
			SELECTED_FIGURE,
			ALL_FIGURES
		}

		private NumericUpDown m_quantity = Numeric(1, 100000, 1, 0);
		private RadioButton m_selected = new RadioButton();
		private RadioButton m_selectedFigure = new RadioButton();
		private RadioButton m_allFigures = new RadioButton();

		/// <summary>
		/// Without a selected track (noKeyFrames) the first choice is disabled; the tool type
		/// names the track.
		/// </summary>
		public InsertKeySpaceForm(STICKMAN_TOOL_TYPE toolType, bool noKeyFrames)
		{
			Text = "Insert Key Space";
			AddRow("Frames", m_quantity);
			m_selected.Text = "Selected key frames (" + toolType.ToString().ToLower().Replace('_', ' ') + ")";
			m_selectedFigure.Text = "All key frames of the selected figure";
			m_allFigures.Text = "All figures, cameras and sounds";
			foreach (RadioButton button in new RadioButton[] { m_selected, m_selectedFigure, m_allFigures })
			{
				button.Width = 300;
				AddRow(null, button);
			}
			m_selected.Enabled = !noKeyFrames;
			if (noKeyFrames)
				m_allFigures.Checked = true;
			else
				m_selected.Checked = true;
		}

		public int Quantity
		{
			get { return (int)m_quantity.Value; }
			set { m_quantity.Value = value; }
		}

		public KEY_FRAMES_TYPE KeyFramesType
		{
			get
			{
				if (m_selected.Checked)
					return KEY_FRAMES_TYPE.SELECTED;
				if (m_selectedFigure.Checked)
					return KEY_FRAMES_TYPE.SELECTED_FIGURE;
				return KEY_FRAMES_TYPE.ALL_FIGURES;
			}
			set
			{
				m_selected.Checked = value == KEY_FRAMES_TYPE.SELECTED;
				m_selectedFigure.Checked = value == KEY_FRAMES_TYPE.SELECTED_FIGURE;
				m_allFigures.Checked = value == KEY_FRAMES_TYPE.ALL_FIGURES;
			}
		}
	}
}
