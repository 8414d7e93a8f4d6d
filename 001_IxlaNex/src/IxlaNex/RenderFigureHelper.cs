/*
 * Draws a figure document into a bitmap on a white background, with no mask, no effects and low
 * quality. The 720x576 frame is fitted to the bitmap, and the ratio of its width to 720 becomes
 * the scale. The origin is moved to the bitmap centre before the figure is drawn.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace IxlaNex
{
	public class RenderFigureHelper
	{
		QuarinoDocument m_figure;
		Bitmap m_buffer;

		public RenderFigureHelper()
		{
		}
		
		public void Step1_SetFigure(QuarinoDocument figure)
		{ 
			m_figure = figure;
		}

		public void Step2_SetBitmaps(Bitmap buffer)
		{
			m_buffer = buffer;
		}

		public void StepX_Render()
		{
			RectangleF rect = Utils.ComputeRenderRect(720, 576, m_buffer.Width, m_buffer.Height);
			float factorX = rect.Width / 720;

			Graphics g = Graphics.FromImage(m_buffer);
			IGraphics ig = new GDIGraphics(g, m_buffer, null, factorX, m_figure,
				false, 0, false, new Matrix());
			ig.Clear(this, Color.White);
			ig.TranslateTransform(this, m_buffer.Width / 2f, m_buffer.Height / 2f);
			ig.ScaleTransform(this, factorX, factorX);
			m_figure.Draw(ig, true);
		}
	}
}
