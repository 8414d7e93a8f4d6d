/*
 * Implements IGraphics on top of an Agg renderer, so drawing operations written against IGraphics
 * render through it. Drawing calls reach m_g only while the cached m_isVisible flag is true. That
 * flag is recomputed from the tag filter each time a tag or filter is added or removed. Transform
 * calls always reach m_g, visible or not, and PushTransform/PopTransform save and restore the Agg
 * transform through m_matrixStack. BeginRegion turns a clip or shape tag into an AggClip using the
 * document's calculator, and EndRegion closes it on m_g.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Drawing.Imaging;
using IxlaNex;
using ExpressionLib;
using CrossLib;
using AntiGrain;

namespace IxlaNex
{
	public class AggGraphics: IGraphics
	{

		#region private fields
		/// <summary>
		/// Renderer that receives every forwarded call; the caller passes it in, keeps its own
		/// reference and can also reach it through the Agg property.
		/// </summary>
		protected Agg m_g;
		protected object m_doc;
		/// <summary>
		/// Multiplier applied to pen widths by CorrectRelativePen.
		/// </summary>
		protected float m_penFactor = 1.0f;
		protected float m_time = 0f;
		protected bool m_drawEffects = false;
		protected bool m_highQuality;
		/// <summary>
		/// Returned unchanged by GetScreenTransform; nothing in this class modifies it.
		/// </summary>
		private Matrix m_screenTransform;
		/// <summary>
		/// Saved transforms, filled by PushTransform and drained by PopTransform, each call passing
		/// its sender to the stack.
		/// </summary>
		private MatrixStack m_matrixStack = new MatrixStack();
		private TagFilter m_tagFilter = new TagFilter();
		/// <summary>
		/// Cached result of m_tagFilter.IsVisible(), refreshed after every tag or filter push and
		/// pop; every drawing method returns early while it is false.
		/// </summary>
		private bool m_isVisible = true;
		private Stack m_regionStack = new Stack();
		private object m_dummyLock = new object();
		#endregion

		#region construction
		public AggGraphics(Agg g, float penFactor, object doc, bool highQuality, float time, bool drawEffects, Matrix screenTransform)
		{
			m_screenTransform = screenTransform;
			m_drawEffects = drawEffects;
			m_time = time;
			m_penFactor = penFactor;
			m_g = g;
			m_highQuality = highQuality;
			m_doc = doc;
		}
		#endregion
		#region IGraphics 成员
		public bool HighQuality
		{
			get
			{
				return m_highQuality;
			}
			set
			{
				m_highQuality = value;
			}
		}
		public float Time
		{
			get
			{
				return m_time;
			}
			set
			{
				m_time = value;
			}
		}
		public Agg Agg
		{
			get
			{
				return m_g;
			}
		}
		public float PenFactor
		{
			get
			{
				return m_penFactor;
			}
			set
			{
				m_penFactor = value;
			}
		}
		public object Doc
		{
			get
			{
				return m_doc;
			}
			set
			{
				m_doc = value;
			}
		}
		public void PushTransform(object sender)
		{
			// A clone is saved, so later Translate, Scale or Rotate calls on the live Agg
			// transform cannot alter the saved copy that PopTransform reinstates.
			m_matrixStack.PushMatrix(sender, this.m_g.Transform.Clone());
		}

		public void PopTransform(object sender)
		{
			this.m_g.Transform = m_matrixStack.PopMatrix(sender);
		}

		public void SetTransform(object sender, Matrix matrix)
		{
			m_g.Transform = matrix;
		}

		public Matrix GetTransform(object sender)
		{
			return m_g.Transform;
		}

		public int GetScreenWidth(object sender)
		{
			return m_g.BufferWidth;
		}

		public int GetScreenHeight(object sender)
		{
			return m_g.BufferHeight;
		}

		public void Clear(object sender, System.Drawing.Color c)
		{
			m_g.Clear(c);
		}

		public void DrawImage(System.Drawing.Bitmap bitmap, System.Drawing.PointF[] destPoints, System.Drawing.RectangleF sourceRectangle, System.Drawing.Imaging.ImageAttributes imgAttributes)
		{

		}

		/// <summary>
		/// Builds a new pen and leaves p unchanged. Only p's color and width carry over, with the
		/// width scaled by m_penFactor (width 2 with factor 0.5 gives 1). Joins and both caps are
		/// set to round.
		/// </summary>
		public Pen CorrectRelativePen(object sender, Pen p)
		{
			Pen pen = new Pen(p.Color, p.Width * m_penFactor);
			pen.LineJoin = LineJoin.Round;
			pen.EndCap = LineCap.Round;
			pen.StartCap = LineCap.Round;
			return pen;
		}

		public void DrawClosedCurve(object sender, System.Drawing.Pen pen, System.Drawing.PointF[] points)
		{

		}

		public void FillPolygon(object sender, QuarinoBrush brush, System.Drawing.PointF[] points)
		{
			// This visibility check is repeated in every drawing method, but the transform methods
			// have none, so matrix changes made while content is hidden still take effect.
			if (!m_isVisible)
			{
				return;
			}
			m_g.FillPolygon(brush, points);
		}

		public void DrawPolygon(object sender, System.Drawing.Pen pen, System.Drawing.PointF[] points)
		{
			if (!m_isVisible)
			{
				return;
			}
			m_g.DrawPolygon(pen, points);
		}

		public void DrawRectangle(object sender, System.Drawing.Pen pen, float x, float y, float width, float height)
		{
			if (!m_isVisible)
			{
				return;
			}
			m_g.DrawRectangle(pen, x, y, width, height);
		}

		public void FillRectangle(object sender, QuarinoBrush brush, System.Drawing.RectangleF rectangle)
		{
			if (!m_isVisible)
			{
				return;
			}
			m_g.FillRectangle(brush, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
		}

		public void FillRectangle(object sender, QuarinoBrush brush, float x, float y, float width, float height)
		{
			if (!m_isVisible)
			{
				return;
			}
			m_g.FillRectangle(brush, x, y, width, height);
		}

		public void MultiplyTransform(object sender, System.Drawing.Drawing2D.Matrix matrix)
		{
			m_g.MultiplyTransform(matrix);
		}

		public void TranslateTransform(object sender, float x, float y)
		{
			m_g.TranslateTransform(x, y);
		}

		public void ScaleTransform(object sender, float sx, float sy)
		{
			m_g.ScaleTransform(sx, sy);
		}

		/// <summary>
		/// Chooses a clip source by the sender's type, tested in this order: a ClipDrawOperation,
		/// then a ShapeDrawOperation (both only when m_doc is a QuarinoDocument), then an AggClip
		/// used as is. The region argument is not read. Returns true only when m_g.BeginRegion was
		/// called; false means nothing was begun.
		/// </summary>
		public bool BeginRegion(object sender, System.Drawing.Region region)
		{
			if (sender is ClipDrawOperation && this.m_doc is QuarinoDocument)
			{
				ClipDrawOperation o = (ClipDrawOperation)sender;
				QuarinoDocument doc = (QuarinoDocument)this.m_doc;
				IVariable tag = o.Clip;
				if (tag != null)
				{
					// For a clip tag named Star this looks up the calculator expression
					// "Star.Region" and converts its parsed tree.
					Expression expression = doc.Calculator.GetExpressionObject(tag.Name + ".Region");
					AggClip r = AggClip.FromExpression(expression.Tree, doc.Calculator, tag);
					// A null AggClip falls through to return false without touching m_g.
					if (r != null)
					{
						m_g.BeginRegion(r);
						return true;
					}
				}
			}
			else if (sender is ShapeDrawOperation && this.m_doc is QuarinoDocument)
			{
				ShapeDrawOperation o = (ShapeDrawOperation)sender;
				QuarinoDocument doc = (QuarinoDocument)this.m_doc;
				IVariable tag = o.Tag;
				if (tag != null)
				{
					// Unlike the clip case, a new expression is parsed here, for example
					// "Region(Star)" for a tag named Star.
					string expressionString = "Region(" + tag.Name + ")";
					ExpressionTreeNode node = ExpressionTreeNode.Parse(expressionString, doc.Calculator);
					AggClip r = AggClip.FromExpression(node, doc.Calculator, tag);
					if (r != null)
					{
						m_g.BeginRegion(r);
						return true;
					}
				}
			}
			else if (sender is AggClip)
			{
				m_g.BeginRegion((AggClip)sender);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Calls m_g.EndRegion whatever BeginRegion returned, so it belongs only after a
		/// BeginRegion that returned true.
		/// </summary>
		public void EndRegion(object sender)
		{
			m_g.EndRegion();
		}

		public Region GetClip(object sender)
		{
			return null;
		}

		public void DrawString(object sender, string text, System.Drawing.Font font, QuarinoBrush brush, float x, float y)
		{
			if (!m_isVisible)
			{
				return;
			}
			m_g.DrawString(text, font, brush, x, y);
		}

		public void DrawString(object sender, string text, System.Drawing.Font font, QuarinoBrush brush, float x, float y, System.Drawing.StringFormat format)
		{
			if (!m_isVisible)
			{
				return;
			}
			m_g.DrawString(text, font, brush, x, y, format);
		}

		public void DrawLine(object sender, System.Drawing.Pen pen, float x1, float y1, float x2, float y2)
		{
			if (!m_isVisible)
			{
				return;
			}
			m_g.DrawLine(pen, x1, y1, x2, y2);
		}

		public void RotateTransform(object sender, float angle)
		{
			m_g.RotateTransform(angle);
		}

		public void FillClosedCurve(object sender, QuarinoBrush brush, System.Drawing.PointF[] points, System.Drawing.Drawing2D.FillMode fillMode)
		{

		}

		public void DrawCurve(object sender, System.Drawing.Pen pen, System.Drawing.PointF[] points)
		{

		}

		public Bitmap GetBackBuffer(object sender)
		{
			return null;
		}

		public void DrawImage(object sender, Bitmap image, float x, float y)
		{
			if (!m_isVisible)
			{
				return;
			}
			m_g.DrawImage(image, x, y);
		}

		public Bitmap GetMask(object sender)
		{
			return null;
		}

		public void DrawEllipse(object sender, Pen pen, float x, float y, float width, float height)
		{
			if (!m_isVisible)
			{
				return;
			}
			m_g.DrawEllipse(pen, x, y, width, height);
		}

		public void FillEllipse(object sender, QuarinoBrush brush, float x, float y, float width, float height)
		{
			if (!m_isVisible)
			{
				return;
			}
			m_g.FillEllipse(brush, x, y, width, height);
		}

		public void DrawLine(object sender, Pen pen, PointF fromPoint, PointF toPoint)
		{
			if (!m_isVisible)
			{
				return;
			}
			m_g.DrawLine(pen, fromPoint.X, fromPoint.Y, toPoint.X, toPoint.Y);
		}

		public void FillPath(object sender, QuarinoBrush brush, GraphicsPath path)
		{
			if (!m_isVisible)
			{
				return;
			}
			// The path is turned into polygons by CrossShape, and each polygon gets its own
			// FillPolygon call. The second argument is true here and false in DrawPath.
			CrossLib.CrossShape shape = CrossLib.CrossShape.FromTextGraphicsPath(path, true);
			PointF[][] polygons = shape.GetPolygons();
			foreach(PointF[] p in polygons)
			{
				m_g.FillPolygon(brush, p);
			}
		}

		public void DrawPath(object sender, Pen pen, GraphicsPath path)
		{
			if (!m_isVisible)
			{
				return;
			}
			CrossLib.CrossShape shape = CrossLib.CrossShape.FromTextGraphicsPath(path, false);
			PointF[][] polygons = shape.GetPolygons();
			foreach (PointF[] p in polygons)
			{
				m_g.DrawPolygon(pen, p);
			}
		}

		public void DrawLines(object sender, Pen pen, PointF[] points)
		{
			if (!m_isVisible)
			{
				return;
			}
			m_g.DrawLines(pen, points);
		}

		public int ClipDepth
		{
			get
			{
				return m_regionStack.Count;
			}
		}

		public bool DrawEffects
		{
			get
			{
				return m_drawEffects;
			}
		}

		public Matrix GetScreenTransform(object sender)
		{
			return m_screenTransform;
		}

		/// <summary>
		/// Each tag or filter change pushes or pops state in m_tagFilter and then re-caches
		/// visibility; RemoveTag and RemoveFilter pop what AddTag and AddFilter pushed.
		/// </summary>
		public void AddTag(object sender, string tag)
		{
			m_tagFilter.PushTag(tag);
			m_isVisible = m_tagFilter.IsVisible();
		}

		public void RemoveTag(object sender, string tag)
		{
			m_tagFilter.PopTag(tag);
			m_isVisible = m_tagFilter.IsVisible();
		}

		public void AddFilter(object sender, string filter, bool inversed)
		{
			m_tagFilter.PushFilter(filter, inversed);
			m_isVisible = m_tagFilter.IsVisible();
		}

		public void RemoveFilter(object sender, string filter, bool inversed)
		{
			m_tagFilter.PopFilter(filter, inversed);
			m_isVisible = m_tagFilter.IsVisible();
		}

		public bool IsVisible(object sender)
		{
			return m_isVisible;
		}

		#endregion

		/// <summary>
		/// The operation receives this object and draws by calling back into the IGraphics members
		/// above.
		/// </summary>
		public void DrawMe(IDrawOperation op)
		{
			op.Draw(this);
		}
	}
}
