using System;
using System.Windows.Forms;

namespace IxlaNex
{
	/// <summary>
	/// Edits the frame rate and size of a render info; OK writes them into it.
	/// </summary>
	public class OptionsForm : OkCancelForm
	{
		private StickmanRenderInfo m_info;
		private NumericUpDown m_framesPerSecond = Numeric(1, 1000, 25, 0);
		private NumericUpDown m_width = Numeric(1, 10000, 400, 0);
		private NumericUpDown m_height = Numeric(1, 10000, 300, 0);

		public OptionsForm()
		{
			Text = "Options";
			AddRow("Frames per Second", m_framesPerSecond);
			AddRow("Width", m_width);
			AddRow("Height", m_height);
		}

		/// <summary>
		/// Setting it shows its values.
		/// </summary>
		public StickmanRenderInfo Info
		{
			get { return m_info; }
			set
			{
				m_info = value;
				m_framesPerSecond.Value = Math.Max(1, Math.Min(1000, value.FramesPerSecond));
				m_width.Value = Math.Max(1, Math.Min(10000, value.RenderWidth));
				m_height.Value = Math.Max(1, Math.Min(10000, value.RenderHeight));
			}
		}

		protected override bool Accept()
		{
			if (m_info == null)
				m_info = new StickmanRenderInfo();
			m_info.FramesPerSecond = (int)m_framesPerSecond.Value;
			m_info.RenderWidth = (int)m_width.Value;
			m_info.RenderHeight = (int)m_height.Value;
			return true;
		}
	}
}
