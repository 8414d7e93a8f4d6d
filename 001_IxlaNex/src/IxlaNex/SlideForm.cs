using System;
using System.Drawing;
using System.Windows.Forms;

namespace IxlaNex
{
	/// <summary>
	/// Slides the canvas selected in the drawing tool: OK keys its matrix at the start frame
	/// where it stands and at the end frame moved by the given distance, so the canvas, and
	/// every figure with a parent relation to it, slides between the two frames. One undo step.
	/// </summary>
	public class SlideForm : OkCancelForm
	{
		private IStickman m_app;
		private NumericUpDown m_startFrame = Numeric(0, 1000000, 0, 0);
		private NumericUpDown m_endFrame = Numeric(0, 1000000, 100, 0);
		private NumericUpDown m_x = Numeric(-1000000, 1000000, -720, 1);
		private NumericUpDown m_y = Numeric(-1000000, 1000000, 0, 1);

		public SlideForm()
		{
			Text = "Slide";
			AddRow("Start Frame", m_startFrame);
			AddRow("End Frame", m_endFrame);
			AddRow("Slide X", m_x);
			AddRow("Slide Y", m_y);
		}

		/// <summary>
		/// Setting it starts the slide at the selected frame.
		/// </summary>
		public IStickman App
		{
			get { return m_app; }
			set
			{
				m_app = value;
				m_startFrame.Value = Math.Max(0, value.SelectedFrame);
				m_endFrame.Value = m_startFrame.Value + 100;
			}
		}

		protected override bool Accept()
		{
			int start = (int)m_startFrame.Value;
			int end = (int)m_endFrame.Value;
			string path = m_app.StickmanToolbar.drawingToolControl.SelectedDrawingPath;
			if (end <= start || path == null)
				return false;
			// The drawing path is "figure\layer"; the canvas figure's matrix is keyed.
			string canvas = path.Split('\\')[0];
			MatrixFrameManager manager = (MatrixFrameManager)m_app.StickmanDocument.FrameManager(STICKMAN_TOOL_TYPE.MATRIX, canvas, true);

			UndoSubUndoListAction undo = new UndoSubUndoListAction("Slide '" + canvas + "'");
			StickmanHelper helper = new StickmanHelper(m_app, undo);
			MatrixElement from = (MatrixElement)manager.MatrixAt(start).Copy();
			MatrixElement to = (MatrixElement)from.Copy();
			to.Offset = new PointF(from.Offset.X + (float)m_x.Value, from.Offset.Y + (float)m_y.Value);
			helper.AddKeyFrame(start, from, manager);
			helper.AddKeyFrame(end, to, manager);
			helper.Refresh();
			m_app.UndoManager.AddUndo(undo);
			return true;
		}
	}
}
