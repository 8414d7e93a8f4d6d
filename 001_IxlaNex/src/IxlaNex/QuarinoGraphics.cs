/*
 * Wraps another IGraphics: QuarinoGraphics forwards each member it declares, unchanged, to
 * m_graphics, so a subclass can override just the calls it wants to alter. BorderGraphics uses
 * this to turn fills into outlines drawn with a fixed pen. DrawMe passes the wrapper, not the
 * inner object, to the operation, so the operation's calls go through these overrides before
 * reaching the inner graphics.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Drawing.Imaging;
using IxlaNex;

namespace IxlaNex
{
	/// <summary>
	/// QuarinoGraphics 的摘要描述。
	/// </summary>
	public class QuarinoGraphics : IGraphics
	{
		/// <summary>
		/// Target of every forwarded call. QuarinoGraphics has no constructor that sets it, so a
		/// subclass assigns it before any member is used; BorderGraphics does so in its
		/// constructor.
		/// </summary>
		protected IGraphics m_graphics;

		#region IGraphics 成員

		public virtual void Clear(object sender, Color c)
		{
			m_graphics.Clear(sender, c);
		}

		public virtual void DrawImage(System.Drawing.Bitmap bitmap, System.Drawing.PointF[] destPoints, System.Drawing.RectangleF sourceRectangle, System.Drawing.Imaging.ImageAttributes imgAttributes)
		{
			m_graphics.DrawImage(bitmap, destPoints, sourceRectangle, imgAttributes);
		}

		public virtual void DrawImage(object sender, Bitmap image, float x, float y)
		{
			m_graphics.DrawImage(sender, image, x, y);
		}

		public virtual Pen CorrectRelativePen(object sender, Pen p)
		{
			return m_graphics.CorrectRelativePen(sender, p);
		}

		/// <summary>
		/// The setters forward too, so setting PenFactor, Doc, HighQuality or Time on the wrapper
		/// changes the inner object's state, and anything else holding that object sees the change.
		/// </summary>
		public virtual float PenFactor
		{
			get
			{
				return m_graphics.PenFactor;
			}
			set
			{
				m_graphics.PenFactor = value;
			}
		}

		public virtual object Doc
		{
			get
			{
				return m_graphics.Doc;
			}
			set
			{
				m_graphics.Doc = value;
			}
		}

		public virtual bool HighQuality
		{
			get
			{
				return m_graphics.HighQuality;
			}
			set
			{
				m_graphics.HighQuality = value;
			}
		}

		public virtual void FillPolygon(object sender, QuarinoBrush brush, PointF[] points)
		{
			m_graphics.FillPolygon(sender, brush, points);
		}

		public virtual void DrawPolygon(object sender, Pen pen, PointF[] points)
		{
			m_graphics.DrawPolygon(sender, pen, points);
		}

		public virtual void DrawRectangle(object sender, Pen pen, float x, float y, float width, float height)
		{
			m_graphics.DrawRectangle(sender, pen, x, y, width, height);
		}

		public virtual void FillRectangle(object sender, QuarinoBrush brush, float x, float y, float width, float height)
		{
			m_graphics.FillRectangle(sender, brush, x, y, width, height);
		}

		public virtual void PushTransform(object sender)
		{
			m_graphics.PushTransform(sender);
		}

		public virtual void PopTransform(object sender)
		{
			m_graphics.PopTransform(sender);
		}

		public virtual void MultiplyTransform(object sender, Matrix matrix)
		{
			m_graphics.MultiplyTransform(sender, matrix);
		}

		public virtual void TranslateTransform(object sender, float x, float y)
		{
			m_graphics.TranslateTransform(sender, x, y);
		}

		public virtual void ScaleTransform(object sender, float sx, float sy)
		{
			m_graphics.ScaleTransform(sender, sx, sy);
		}

		public virtual void SetTransform(object sender, Matrix matrix)
		{
			m_graphics.SetTransform(sender, matrix);
		}

		public virtual Matrix GetTransform(object sender)
		{
			return m_graphics.GetTransform(sender);
		}

		public virtual Region GetClip(object sender)
		{
			return m_graphics.GetClip(sender);
		}
		public virtual int ClipDepth
		{
			get
			{
				return m_graphics.ClipDepth;
			}
		}
		/// <summary>
		/// Passes the sender through unchanged, which matters when the inner object is an
		/// AggGraphics whose BeginRegion picks a clip by the sender's type.
		/// </summary>
		public virtual bool BeginRegion(object sender, Region region)
		{
			return m_graphics.BeginRegion(sender, region);
		}

		public virtual void EndRegion(object sender)
		{
			m_graphics.EndRegion(sender);
		}

		public virtual void DrawString(object sender, string text, Font font, QuarinoBrush brush, float x, float y)
		{
			m_graphics.DrawString(sender, text, font, brush, x, y);
		}

		public virtual void DrawString(object sender, string text, Font font, QuarinoBrush brush, float x, float y, StringFormat format)
		{
			m_graphics.DrawString(sender, text, font, brush, x, y, format);
		}

		public virtual void DrawLine(object sender, Pen pen, float x1, float y1, float x2, float y2)
		{
			m_graphics.DrawLine(sender, pen, x1, y1, x2, y2);
		}

		public virtual void RotateTransform(object sender, float angle)
		{
			m_graphics.RotateTransform(sender, angle);
		}

		public virtual void FillClosedCurve(object sender, QuarinoBrush brush, PointF[] points, FillMode fillMode)
		{
			m_graphics.FillClosedCurve(sender, brush, points, fillMode);
		}

		public virtual Bitmap GetBackBuffer(object sender)
		{
			return m_graphics.GetBackBuffer(sender);
		}

		public virtual void DrawEllipse(object sender, Pen pen, float x, float y, float width, float height)
		{
			m_graphics.DrawEllipse(sender, pen, x, y, width, height);
		}

		public virtual void FillEllipse(object sender, QuarinoBrush brush, float x, float y, float width, float height)
		{
			m_graphics.FillEllipse(sender, brush, x, y, width, height);
		}

		public virtual void DrawLine(object sender, Pen pen, PointF fromPoint, PointF toPoint)
		{
			m_graphics.DrawLine(sender, pen, fromPoint, toPoint);
		}

		public virtual void FillPath(object sender, QuarinoBrush brush, GraphicsPath path)
		{
			m_graphics.FillPath(sender, brush, path);
		}

		public virtual void DrawPath(object sender, Pen pen, GraphicsPath path)
		{
			m_graphics.DrawPath(sender, pen, path);
		}

		public virtual void DrawLines(object sender, Pen pen, PointF[] points)
		{
			m_graphics.DrawLines(sender, pen, points);
		}

		public virtual int GetScreenWidth(object sender)
		{
			return m_graphics.GetScreenWidth(sender);
		}

		public virtual int GetScreenHeight(object sender)
		{
			return m_graphics.GetScreenHeight(sender);
		}

		public virtual float Time
		{
			get
			{
				return m_graphics.Time;
			}
			set
			{
				m_graphics.Time = value;
			}
		}

		public virtual Bitmap GetMask(object sender)
		{
			return m_graphics.GetMask(sender);
		}

		public virtual bool DrawEffects
		{
			get
			{
				return m_graphics.DrawEffects;
			}
		}

		public virtual Matrix GetScreenTransform(object sender)
		{
			return m_graphics.GetScreenTransform(sender);
		}

		public virtual void AddTag(object sender, string tag)
		{
			m_graphics.AddTag(sender, tag);
		}

		public virtual void RemoveTag(object sender, string tag)
		{
			m_graphics.RemoveTag(sender, tag);
		}

		public virtual void AddFilter(object sender, string filter, bool inversed)
		{
			m_graphics.AddFilter(sender, filter, inversed);
		}

		public virtual void RemoveFilter(object sender, string filter, bool inversed)
		{
			m_graphics.RemoveFilter(sender, filter, inversed);
		}

		public virtual bool IsVisible(object sender)
		{
			return m_graphics.IsVisible(sender);
		}

		/// <summary>
		/// Passing this rather than m_graphics makes the operation draw through the virtual members
		/// here, so overrides such as those in BorderGraphics take effect.
		/// </summary>
		public virtual void DrawMe(IDrawOperation op)
		{
			op.Draw(this);
		}
		#endregion		

	}
	/// <summary>
	/// 用于在图形上绘制边框的Graphics
	/// </summary>
	public class BorderGraphics: QuarinoGraphics
	{
		/// <summary>
		/// Outline pen used in place of the brush by each overridden fill method; stored as given.
		/// </summary>
		protected Pen m_pen;

		/// <summary>
		/// Wraps graphics and draws through it; neither it nor the pen is disposed by this class.
		/// </summary>
		public BorderGraphics(IGraphics graphics, Pen pen)
		{
			m_pen = pen;
			m_graphics = graphics;
		}

		/// <summary>
		/// Each fill override ignores the brush and draws the outline of the same shape with m_pen
		/// through the base forwarding method, so the inner object receives a Draw call instead of
		/// a Fill call.
		/// </summary>
		public override void FillEllipse(object sender, QuarinoBrush brush, float x, float y, float width, float height)
		{
			base.DrawEllipse(sender, m_pen, x, y, width, height);
		}

		public override void FillRectangle(object sender, QuarinoBrush brush, float x, float y, float width, float height)
		{
			base.DrawRectangle(sender, m_pen, x, y, width, height);
		}

		public override void FillPolygon(object sender, QuarinoBrush brush, PointF[] points)
		{
			base.DrawPolygon(sender, m_pen, points);
		}

		/// <summary>
		/// When the inner object is an AggGraphics, DrawPath outlines each polygon that the path is
		/// turned into.
		/// </summary>
		public override void FillPath(object sender, QuarinoBrush brush, GraphicsPath path)
		{
			base.DrawPath(sender, m_pen, path);
		}
	}

}
