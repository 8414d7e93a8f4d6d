using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using SvenLib;

namespace IxlaNex
{
	/// <summary>
	/// Paints the stroke as a round-ended line in one colour, the curve from the second to the
	/// third of the last positions, its width the pen size times the tablet pressure when the
	/// tablet is used.
	/// </summary>
	public class DefaultBrush : BrushBase
	{
		private const int STEPS = 8;
		private Color m_color;

		public DefaultBrush(Color color)
		{
			m_color = color;
		}

		public override void Draw(Stroke3Manager stroke)
		{
			if (stroke.Canvas == null || stroke.PosCount == 0)
				return;
			PointF[] ps = stroke.GetLazyCatmullPoints();
			float[] pressure = stroke.GetLazyCatmullPressure();
			PointF[] line = new PointF[STEPS + 1];
			float[] widths = new float[STEPS + 1];
			for (int i = 0; i <= STEPS; i++)
			{
				float t = i / (float)STEPS;
				line[i] = Vecmath.Catmull(ps[0], ps[1], ps[2], ps[3], t);
				float p = stroke.UseTab ? pressure[1] + (pressure[2] - pressure[1]) * t : 1;
				widths[i] = Math.Max(1, stroke.PenSize * p);
			}
			float margin = 0;
			foreach (float w in widths)
				margin = Math.Max(margin, w);
			float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
			foreach (PointF p in line)
			{
				minX = Math.Min(minX, p.X); minY = Math.Min(minY, p.Y);
				maxX = Math.Max(maxX, p.X); maxY = Math.Max(maxY, p.Y);
			}
			int left = (int)Math.Floor(minX - margin), top = (int)Math.Floor(minY - margin);
			int width = (int)Math.Ceiling(maxX + margin) - left + 1, height = (int)Math.Ceiling(maxY + margin) - top + 1;

			Bitmap picture = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			using (Graphics g = Graphics.FromImage(picture))
			{
				g.Clear(Color.Transparent);
				g.SmoothingMode = SmoothingMode.AntiAlias;
				g.TranslateTransform(-left, -top);
				for (int i = 0; i < STEPS; i++)
				{
					using (Pen pen = new Pen(m_color, (widths[i] + widths[i + 1]) / 2))
					{
						pen.StartCap = LineCap.Round;
						pen.EndCap = LineCap.Round;
						g.DrawLine(pen, line[i], line[i + 1]);
					}
				}
			}
			// The transform takes canvas positions to the picture's pixels.
			Matrix transform = new Matrix();
			transform.Translate(-left, -top);
			stroke.Canvas.ProjectBitmap(picture, transform);
			picture.Dispose();
		}
	}
}
