using System.Drawing;
using System.Drawing.Drawing2D;
using ImageLib;

namespace IxlaNex
{
	/// <summary>
	/// The shapes of SkewGraphics: each is turned into points, the points are mapped from the
	/// source rectangle onto the four corners, and the wrapped renderer draws them.
	/// </summary>
	public partial class SkewGraphics
	{
		// Cells a side of the grid that an image is bent over.
		private const int IMAGE_UNITS = 8;

		/// <summary>
		/// Maps points in place: through the current transform back into the space the skew was
		/// made in, then bilinearly from the source rectangle onto the corners ps[0] (top left),
		/// ps[1] (top right), ps[2] (bottom left) and ps[3] (bottom right).
		/// </summary>
		public void TransformPoints(PointF[] points)
		{
			m_realTransform.TransformPoints(points);
			m_transform.TransformPoints(points);
			for (int i = 0; i < points.Length; i++)
			{
				float u = w == 0 ? 0 : (points[i].X - p0x) / w;
				float v = h == 0 ? 0 : (points[i].Y - p0y) / h;
				float topX = ps0x + (ps1x - ps0x) * u, topY = ps0y + (ps1y - ps0y) * u;
				float bottomX = ps2x + (ps3x - ps2x) * u, bottomY = ps2y + (ps3y - ps2y) * u;
				points[i] = new PointF(topX + (bottomX - topX) * v, topY + (bottomY - topY) * v);
			}
		}

		private PointF[] Mapped(PointF[] points)
		{
			PointF[] ret = (PointF[])points.Clone();
			TransformPoints(ret);
			return ret;
		}

		private static PointF[] Corners(RectangleF r)
		{
			return new PointF[] { new PointF(r.Left, r.Top), new PointF(r.Right, r.Top), new PointF(r.Right, r.Bottom), new PointF(r.Left, r.Bottom) };
		}

		private static PointF[] Ellipse(RectangleF r)
		{
			GraphicsPath path = new GraphicsPath();
			path.AddEllipse(r);
			path.Flatten();
			PointF[] ret = path.PathPoints;
			path.Dispose();
			return ret;
		}

		public void FillPolygon(object sender, QuarinoBrush brush, PointF[] points)
		{
			if (!m_isVisible) return;
			m_r.FillPolygon(sender, brush, Mapped(points));
		}

		public void DrawPolygon(object sender, Pen pen, PointF[] points)
		{
			if (!m_isVisible) return;
			m_r.DrawPolygon(sender, pen, Mapped(points));
		}

		public void DrawLines(object sender, Pen pen, PointF[] points)
		{
			if (!m_isVisible) return;
			m_r.DrawLines(sender, pen, Mapped(points));
		}

		public void DrawLine(object sender, Pen pen, float x1, float y1, float x2, float y2)
		{
			if (!m_isVisible) return;
			PointF[] ps = Mapped(new PointF[] { new PointF(x1, y1), new PointF(x2, y2) });
			m_r.DrawLine(sender, pen, ps[0].X, ps[0].Y, ps[1].X, ps[1].Y);
		}

		public void DrawRectangle(object sender, Pen pen, RectangleF rectangle)
		{
			DrawPolygon(sender, pen, Corners(rectangle));
		}

		public void FillRectangle(object sender, QuarinoBrush brush, float x, float y, float width, float height)
		{
			FillPolygon(sender, brush, Corners(new RectangleF(x, y, width, height)));
		}

		public void DrawEllipse(object sender, Pen pen, RectangleF rectangle)
		{
			DrawPolygon(sender, pen, Ellipse(rectangle));
		}

		public void FillEllipse(object sender, QuarinoBrush brush, RectangleF rectangle)
		{
			FillPolygon(sender, brush, Ellipse(rectangle));
		}

		/// <summary>
		/// The image is bent over a grid of mapped points and drawn unskewed in the wrapped
		/// renderer's pixels.
		/// </summary>
		public void DrawImage(object sender, Bitmap image, float x, float y)
		{
			if (!m_isVisible) return;
			int n = IMAGE_UNITS + 1;
			PointF[] flat = new PointF[n * n];
			for (int j = 0; j < n; j++)
				for (int i = 0; i < n; i++)
					flat[j * n + i] = new PointF(x + image.Width * i / (float)IMAGE_UNITS, y + image.Height * j / (float)IMAGE_UNITS);
			TransformPoints(flat);
			PointF[,] grid = new PointF[n, n];
			for (int j = 0; j < n; j++)
				for (int i = 0; i < n; i++)
					grid[i, j] = flat[j * n + i];
			Matrix transform = m_r.GetTransform(this);
			PointF location = new PointF(0, 0);
			Bitmap bmp = ImageDrawing.DeformedImage(image, grid, IMAGE_UNITS, transform, ref location, m_r.GetScreenWidth(this), m_r.GetScreenHeight(this));
			if (bmp != null)
			{
				m_r.SetTransform(this, new Matrix());
				m_r.DrawImage(sender, bmp, location.X, location.Y);
				m_r.SetTransform(this, transform);
				bmp.Dispose();
			}
		}
	}
}
