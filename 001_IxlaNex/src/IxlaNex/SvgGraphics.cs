/*
 * Collects a small set of drawing calls into an SvgLib.Svg document of the size given to the
 * constructor, which the Svg property exposes. Only DrawPolygon, DrawRectangle, FillRectangle,
 * DrawEllipse and FillEllipse reach the document, and they pass coordinates through exactly as
 * given, since the transform methods change nothing. Every other member does nothing or returns a
 * fixed value such as null, zero, false or, for IsVisible, true, so tags and filters never hide a
 * shape.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace IxlaNex
{
	/// <summary>
	/// Summary description for SvgGraphics.
	/// </summary>
	public class SvgGraphics : IGraphics
	{
		private SvgLib.Svg m_svg;
		private Matrix m_currentTransform;
		private int m_width, m_height;
		private MatrixStack m_matrixStack = new MatrixStack();
		private TagFilter m_tagFilter = new TagFilter();

		/// <summary>
		/// The width and height size the Svg document; GetScreenWidth and GetScreenHeight still
		/// report 0.
		/// </summary>
		public SvgGraphics(int width, int height)
		{
			m_width = width;
			m_height = height;
			m_currentTransform = new Matrix();
			m_svg = new SvgLib.Svg(width, height);
		}

		public SvgLib.Svg Svg
		{
			get{return m_svg;}
		}

		#region IGraphics Members

		public void Clear(object sender, Color c)
		{
		}

		public void DrawImage(Bitmap bitmap, PointF[] destPoints, RectangleF sourceRectangle, ImageAttributes imgAttributes)
		{
		}

		void IGraphics.DrawImage(object sender, Bitmap image, float x, float y)
		{
		}

		/// <summary>
		/// Callers get null back here rather than a scaled pen.
		/// </summary>
		public Pen CorrectRelativePen(object sender, Pen p)
		{
			return null;
		}

		public float PenFactor
		{
			get{return 0.0F;}
			set{}
		}

		public object Doc
		{
			get{return null;}
			set{}
		}

		/// <summary>
		/// Callers always see false, and setting the value has no effect.
		/// </summary>
		public bool HighQuality
		{
			get{return false;}
			set{}
		}

		public void FillPolygon(object sender, QuarinoBrush brush, PointF[] points)
		{
		}

		/// <summary>
		/// The pen and points go to the Svg unchanged; sender is not used.
		/// </summary>
		public void DrawPolygon(object sender, Pen pen, PointF[] points)
		{
			m_svg.DrawPolygon(pen, points);
		}
		
		public void DrawRectangle(object sender, Pen pen, float x, float y, float width, float height)
		{
			m_svg.DrawRectangle(pen, x, y, width, height);
		}

		public void FillRectangle(object sender, QuarinoBrush brush, float x, float y, float width, float height)
		{
			m_svg.FillRectangle(brush, x, y, width, height);
		}

		/// <summary>
		/// Push, pop and the transform setters are empty and GetTransform returns null, so a caller
		/// composing transforms here gets no matrix back.
		/// </summary>
		public void PushTransform(object sender)
		{			
		}
		
		public void PopTransform(object sender)
		{
		}

		public void MultiplyTransform(object sender, Matrix matrix)
		{
		}

		public void TranslateTransform(object sender, float x, float y)
		{
		}

		public void ScaleTransform(object sender, float sx, float sy)
		{
		}
		
		public void SetTransform(object sender, Matrix matrix)
		{
		}

		public Matrix GetTransform(object sender)
		{
			return null;
		}

		public Region GetClip(object sender)
		{
			return null;
		}

		public int ClipDepth
		{
			get{return 0;}
		}

		/// <summary>
		/// Reports false, so no clip region is ever begun on this renderer.
		/// </summary>
		public bool BeginRegion(object sender, Region region)
		{
			return false;
		}

		public void EndRegion(object sender)
		{
		}

		public void DrawString(object sender, string text, Font font, QuarinoBrush brush, float x, float y)
		{
		}

		void IGraphics.DrawString(object sender, string text, Font font, QuarinoBrush brush, float x, float y, StringFormat format)
		{
		}

		public void DrawLine(object sender, Pen pen, float x1, float y1, float x2, float y2)
		{
		}

		public void RotateTransform(object sender, float angle)
		{
		}

		public void FillClosedCurve(object sender, QuarinoBrush brush, PointF[] points, FillMode fillMode)
		{
		}

		public Bitmap GetBackBuffer(object sender)
		{
			return null;
		}

		public void DrawEllipse(object sender, Pen pen, float x, float y, float width, float height)
		{
			m_svg.DrawEllipse(pen, x, y, width, height);
		}

		public void FillEllipse(object sender, QuarinoBrush brush, float x, float y, float width, float height)
		{
			m_svg.FillEllipse(brush, x, y, width, height);
		}

		void IGraphics.DrawLine(object sender, Pen pen, PointF fromPoint, PointF toPoint)
		{			
		}
		
		public void FillPath(object sender, QuarinoBrush brush, GraphicsPath path)
		{
		}

		public void DrawPath(object sender, Pen pen, GraphicsPath path)
		{
		}

		public void DrawLines(object sender, Pen pen, PointF[] points)
		{
		}
		
		public int GetScreenWidth(object sender)
		{
			return 0;
		}

		public int GetScreenHeight(object sender)
		{
			return 0;
		}

		public float Time
		{
			get{return 0.0f;}
			set{}
		}

		public Bitmap GetMask(object sender)
		{
			return null;;
		}

		public bool DrawEffects
		{
			get{return false;}
		}

		public Matrix GetScreenTransform(object sender)
		{
			return null;
		}

		public void AddTag(object sender, string tag)
		{
		}
		
		public void RemoveTag(object sender, string tag)
		{
		}
		
		public void AddFilter(object sender, string filter, bool inversed)
		{
		}

		public void RemoveFilter(object sender, string filter, bool inversed)
		{
		}

		/// <summary>
		/// Always true, because tag and filter calls are ignored.
		/// </summary>
		public bool IsVisible(object sender)
		{
			return true;
		}
		
		/// <summary>
		/// The operation draws into this object, so only the shape calls forwarded above end up in
		/// the Svg.
		/// </summary>
		public void DrawMe(IDrawOperation op)
		{
			op.Draw(this);
		}		
		#endregion
	}
}
