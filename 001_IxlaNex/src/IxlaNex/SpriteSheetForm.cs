using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace IxlaNex
{
	/// <summary>
	/// Renders the frames from StartFrame to EndFrame into one picture, a grid of cells of the
	/// render size read row by row, and saves it as a PNG file in the output folder. The frames
	/// are seen through the selected camera, or the design camera when none is selected.
	/// </summary>
	public class SpriteSheetForm : OkCancelForm
	{
		// The cameras frame a 720x576 screen; each frame is drawn at that size and scaled into
		// its cell.
		private const int SCREEN_WIDTH = 720;
		private const int SCREEN_HEIGHT = 576;

		private StickmanDocument m_doc;
		private StickmanRenderInfo m_renderInfo = new StickmanRenderInfo();
		private string m_selectedCamera;
		private MatrixElement m_designCamera;
		private NumericUpDown m_startFrame = Numeric(0, 1000000, 0, 0);
		private NumericUpDown m_endFrame = Numeric(0, 1000000, 0, 0);
		private NumericUpDown m_step = Numeric(1, 1000, 1, 0);
		private NumericUpDown m_columns = Numeric(1, 1000, 8, 0);
		private TextBox m_folder = new TextBox();
		private TextBox m_fileName = new TextBox();

		public SpriteSheetForm()
		{
			Text = "Sprite Sheet";
			AddRow("Start Frame", m_startFrame);
			AddRow("End Frame", m_endFrame);
			AddRow("Every Nth Frame", m_step);
			AddRow("Columns", m_columns);
			m_folder.Width = 220;
			AddRow("Output Folder", m_folder);
			m_fileName.Width = 220;
			m_fileName.Text = "spritesheet.png";
			AddRow("File Name", m_fileName);
		}

		public StickmanDocument Doc { get { return m_doc; } set { m_doc = value; } }
		public StickmanRenderInfo StickmanRenderInfo { get { return m_renderInfo; } set { m_renderInfo = value; } }
		public string SelectedCamera { get { return m_selectedCamera; } set { m_selectedCamera = value; } }
		public MatrixElement DesignCamera { get { return m_designCamera; } set { m_designCamera = value; } }
		public int StartFrame { get { return (int)m_startFrame.Value; } set { m_startFrame.Value = Math.Max(0, value); } }
		public int EndFrame { get { return (int)m_endFrame.Value; } set { m_endFrame.Value = Math.Max(0, value); } }
		public string OutputFolder { get { return m_folder.Text; } set { m_folder.Text = value; } }

		/// <summary>
		/// The full name of the file the sheet is saved to.
		/// </summary>
		private string OutputFile
		{
			get { return Path.Combine(m_folder.Text, m_fileName.Text.Trim()); }
		}

		protected override bool Accept()
		{
			if (EndFrame < StartFrame || m_fileName.Text.Trim() == "")
				return false;
			try
			{
				using (Bitmap sheet = Render())
					sheet.Save(OutputFile, ImageFormat.Png);
				return true;
			}
			catch (Exception error)
			{
				MessageBox.Show(error.Message, Language.Common.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}

		/// <summary>
		/// The sheet: frame StartFrame + i * step lies in column i % columns of row i / columns.
		/// </summary>
		private Bitmap Render()
		{
			int step = (int)m_step.Value;
			int count = (EndFrame - StartFrame) / step + 1;
			int columns = Math.Min(count, (int)m_columns.Value);
			int rows = (count + columns - 1) / columns;
			int width = m_renderInfo.RenderWidth;
			int height = m_renderInfo.RenderHeight;
			Bitmap sheet = new Bitmap(columns * width, rows * height, PixelFormat.Format32bppArgb);
			using (Bitmap screen = new Bitmap(SCREEN_WIDTH, SCREEN_HEIGHT, PixelFormat.Format32bppArgb))
			using (Graphics sheetGraphics = Graphics.FromImage(sheet))
			{
				sheetGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
				for (int i = 0; i < count; i++)
				{
					float frame = StartFrame + i * step;
					using (Graphics g = Graphics.FromImage(screen))
					{
						g.Clear(Color.Transparent);
						GDIGraphics graphics = new GDIGraphics(g, screen, null, 1, null, true, frame / 25, true, new Matrix());
						if (m_selectedCamera != null)
							m_doc.Draw(graphics, PointF.Empty, m_selectedCamera, frame);
						else
							m_doc.Render(graphics, m_designCamera == null ? new Matrix() : m_designCamera.Matrix, frame);
					}
					sheetGraphics.DrawImage(screen, new Rectangle((i % columns) * width, (i / columns) * height, width, height));
				}
			}
			return sheet;
		}
	}
}
