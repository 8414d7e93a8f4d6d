// Stand-in for the AntiGrain (AGG) renderer, an outside anti-aliasing rasterizer that can't be
// had here. It draws through System.Drawing with anti-aliasing into its own ARGB buffer, with
// only the members the program calls.
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using IxlaNex;

namespace AntiGrain
{
	/// <summary>
	/// A drawing surface of BufferWidth x BufferHeight pixels with a world transform and a stack
	/// of clip regions; Render copies the finished picture into a bitmap.
	/// </summary>
	public class Agg
	{
		private Bitmap m_buffer;
		private Graphics m_g;
		private Stack m_clips = new Stack();

		/// <summary>
		/// The third argument of the renderer's constructor has no effect in this stand-in.
		/// </summary>
		public Agg(int width, int height, bool flipY)
		{
			m_buffer = new Bitmap(width, height, PixelFormat.Format32bppArgb);
			m_g = Graphics.FromImage(m_buffer);
			m_g.SmoothingMode = SmoothingMode.AntiAlias;
			m_g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
		}

		public int BufferWidth
		{
			get { return m_buffer.Width; }
		}

		public int BufferHeight
		{
			get { return m_buffer.Height; }
		}

		public Matrix Transform
		{
			get { return m_g.Transform; }
			set { m_g.Transform = value; }
		}

		public void MultiplyTransform(Matrix matrix)
		{
			m_g.MultiplyTransform(matrix);
		}

		public void TranslateTransform(float x, float y)
		{
			m_g.TranslateTransform(x, y);
		}

		public void ScaleTransform(float sx, float sy)
		{
			m_g.ScaleTransform(sx, sy);
		}

		public void RotateTransform(float angle)
		{
			m_g.RotateTransform(angle);
		}

		public void Clear(Color c)
		{
			m_g.Clear(c);
		}

		public void DrawLine(Pen pen, float x1, float y1, float x2, float y2)
		{
			m_g.DrawLine(pen, x1, y1, x2, y2);
		}

		public void DrawLines(Pen pen, PointF[] points)
		{
			if (points.Length > 1)
				m_g.DrawLines(pen, points);
		}

		public void DrawPolygon(Pen pen, PointF[] points)
		{
			if (points.Length > 1)
				m_g.DrawPolygon(pen, points);
		}

		public void FillPolygon(QuarinoBrush brush, PointF[] points)
		{
			if (points.Length > 2)
				m_g.FillPolygon(brush.ToGdiBrush(), points);
		}

		public void DrawRectangle(Pen pen, float x, float y, float width, float height)
		{
			m_g.DrawRectangle(pen, x, y, width, height);
		}

		public void FillRectangle(QuarinoBrush brush, float x, float y, float width, float height)
		{
			m_g.FillRectangle(brush.ToGdiBrush(), x, y, width, height);
		}

		public void DrawEllipse(Pen pen, float x, float y, float width, float height)
		{
			m_g.DrawEllipse(pen, x, y, width, height);
		}

		public void FillEllipse(QuarinoBrush brush, float x, float y, float width, float height)
		{
			m_g.FillEllipse(brush.ToGdiBrush(), x, y, width, height);
		}

		public void DrawString(string text, Font font, QuarinoBrush brush, float x, float y)
		{
			m_g.DrawString(text, font, brush.ToGdiBrush(), x, y);
		}

		public void DrawString(string text, Font font, QuarinoBrush brush, float x, float y, StringFormat format)
		{
			m_g.DrawString(text, font, brush.ToGdiBrush(), x, y, format);
		}

		public void DrawImage(Bitmap image, float x, float y)
		{
			m_g.DrawImage(image, x, y, image.Width, image.Height);
		}

		/// <summary>
		/// Limits drawing to the clip's area, in the current transform, within any clip already
		/// begun; EndRegion takes it back.
		/// </summary>
		public void BeginRegion(AggClip clip)
		{
			// The saved clip is kept in pixels, so a transform changed in between does not move
			// it.
			Matrix m = m_g.Transform;
			m_g.ResetTransform();
			m_clips.Push(m_g.Clip);
			m_g.Transform = m;
			m_g.SetClip(clip.Path, CombineMode.Intersect);
		}

		public void EndRegion()
		{
			if (m_clips.Count == 0)
				return;
			Matrix m = m_g.Transform;
			m_g.ResetTransform();
			m_g.Clip = (Region)m_clips.Pop();
			m_g.Transform = m;
		}

		/// <summary>
		/// Copies the buffer over target, alpha included.
		/// </summary>
		public void Render(Bitmap target)
		{
			m_g.Flush();
			using (Graphics g = Graphics.FromImage(target))
			{
				g.CompositingMode = CompositingMode.SourceCopy;
				g.DrawImage(m_buffer, 0, 0, m_buffer.Width, m_buffer.Height);
			}
		}
	}
}
