/*
 * Wraps another IGraphics and keeps its own transform, four points and a source rectangle, caching
 * the distances between pairs of those points and the rectangle's bounds. Curves are turned into
 * point lists here by Catmull-Rom sampling, and paths into polygons, so they reach FillPolygon,
 * DrawPolygon or DrawLines of this class as straight segments. Transform calls change only
 * m_realTransform, with a MatrixStack that is given the sender for push and pop. Clear, regions,
 * tags and filters are forwarded to the wrapped renderer. Visibility is read from that renderer at
 * construction and after each tag or filter change, then served from a cached flag.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Collections;
using SvenLib;

namespace IxlaNex
{
	/// <summary>
	/// Summary description for SkewGraphics.
	/// </summary>
	public partial class SkewGraphics : IGraphics
	{
		/// <summary>
		/// The renderer that forwarded calls and every visibility check go to.
		/// </summary>
		private IGraphics m_r;
		/// <summary>
		/// Current drawing transform; the transform methods, the Transform property and
		/// Push/PopTransform all act on this matrix.
		/// </summary>
		private Matrix m_realTransform;
		/// <summary>
		/// Inverse of the constructor's transform, computed once; later transform calls do not
		/// update it.
		/// </summary>
		private Matrix m_transform;
		/// <summary>
		/// Copy of the constructor's transform, likewise left as it was after construction.
		/// </summary>
		private Matrix m_forwardTransform;
		private RectangleF m_sourceRectangle;
		private SkewElement.DRAW_MODE m_drawMode;
		/// <summary>
		/// Distances between pairs of the four points, set once in the constructor.
		/// </summary>
		private float l1, l2, l3, l4;
		private float w, h;
		/// <summary>
		/// The source rectangle's X,Y corner and its X+Width,Y+Height corner.
		/// </summary>
		private float p0x, p0y, p1x, p1y;
		private float ps0x, ps0y, ps1x, ps1y, ps2x, ps2y, ps3x, ps3y;
		private PointF[] m_ps;
		private bool m_swf = false;
		private MatrixStack m_matrixStack = new MatrixStack();
		private float m_penFactor = 1.0F;
		private int m_screenWidth = 0;
		private int m_screenHeight = 0;
		private object m_doc = null;
		private float m_time = 0.0f;
		private Matrix m_screenTransform;
		/// <summary>
		/// Cached visibility, refreshed from m_r whenever a tag or filter changes.
		/// </summary>
		private bool m_isVisible = true;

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

		/// <summary>
		/// Passes through to the wrapped renderer; its value picks 16 or 8 samples per curve
		/// segment in the curve methods below.
		/// </summary>
		public bool HighQuality
		{
			get{return m_r.HighQuality;}
			set{m_r.HighQuality = value;}
		}

		public int GetScreenWidth(object sender)
		{
			return m_screenWidth;
		}

		public int GetScreenHeight(object sender)
		{
			return m_screenHeight;
		}

		public IGraphics Graphics{get{return m_r;}}

		/// <summary>
		/// The getter hands out the live matrix, while the setter stores a clone of the value
		/// given.
		/// </summary>
		public Matrix Transform
		{
			get{return m_realTransform;}
			set{m_realTransform = value.Clone();}
		}

		public SkewGraphics(IGraphics r, 
			bool swf, 
			PointF[] ps, 
			RectangleF sourceRectangle,
			Matrix transform, 
			SkewElement.DRAW_MODE drawMode, 
			float penFactor, 
			float time,
			Matrix screenTransform,
			object doc)
		{
			m_doc = doc;
			// Visibility is asked with this object as sender, before the other fields are set.
			m_isVisible = r.IsVisible(this);
			m_screenTransform = screenTransform;
			m_time = time;
			m_penFactor = penFactor;
			m_r = r;
			m_swf = swf;
			m_ps = ps;
			m_sourceRectangle = sourceRectangle;
			// Three separate clones keep the current, inverse and forward matrices apart from each
			// other and from the caller's matrix, so a later change to one leaves the rest alone.
			m_realTransform = transform.Clone();
			m_transform = transform.Clone();
			m_transform.Invert();
			m_forwardTransform = transform.Clone();
			m_drawMode = drawMode;
			// m_ps must hold at least four points, or the indexing here throws.
			l1 = (float)Vecmath.Length(Vecmath.Subtract(m_ps[2], m_ps[0]));
			l2 = (float)Vecmath.Length(Vecmath.Subtract(m_ps[3], m_ps[1]));
			l3 = (float)Vecmath.Length(Vecmath.Subtract(m_ps[1], m_ps[0]));
			l4 = (float)Vecmath.Length(Vecmath.Subtract(m_ps[3], m_ps[2]));
			w = m_sourceRectangle.Width;
			h = m_sourceRectangle.Height;
			p0x = m_sourceRectangle.X;
			p0y = m_sourceRectangle.Y;
			// Example: a source rectangle at (10,20) of size 100x50 gives p1x = 110 and p1y = 70.
			p1x = p0x + w;
			p1y = p0y + h;
			ps0x = m_ps[0].X;
			ps0y = m_ps[0].Y;
			ps1x = m_ps[1].X;
			ps1y = m_ps[1].Y;
			ps2x = m_ps[2].X;
			ps2y = m_ps[2].Y;
			ps3x = m_ps[3].X;
			ps3y = m_ps[3].Y;
		}

		#region IGraphics Members

		/// <summary>
		/// Each point ps[i] starts a segment toward ps[i+1], shaped by ps[i-1] and ps[i+2] with
		/// indices wrapping, so the last segment runs back toward ps[0]. Each segment adds its
		/// start point plus count-1 samples: 16 points with HighQuality, else 8, so four input
		/// points give a 64- or 32-point polygon.
		/// </summary>
		public void FillClosedCurve(object sender, QuarinoBrush brush, PointF[] ps)
		{
			PointF a,b,c,d;
			int count = 16;
			if(!m_r.HighQuality)
			{
				count = 8;
			}
			float step = 1.0f/count;
			ArrayList al = new ArrayList();
			// An empty array skips the loop, so no modulo by zero happens and an empty polygon is
			// passed on.
			for(int i = 0; i <= ps.Length - 1; i++)
			{
				a = ps[(i-1 + ps.Length) % ps.Length];
				b = ps[i];
				c = ps[(i+1) % ps.Length];
				d = ps[(i+2) % ps.Length];
				al.Add(b);
				// step is 1/16 or 1/8, which float adds exactly, so t stops at 1-step and each
				// segment's end point comes from the next segment's start.
				for(float t = step; t <= 1.0f-step; t+= step)
				{
					PointF p = Vecmath.Catmull(a,b,c,d,t);
					al.Add(p);
				}
			}
			PointF[] p2 = new PointF[al.Count];
			al.CopyTo(p2, 0);
			FillPolygon(sender, brush, p2);
		}

		/// <summary>
		/// Builds the same closed sample list as FillClosedCurve, ending with samples of the
		/// segment toward ps[0], and outlines it with DrawPolygon.
		/// </summary>
		public void DrawClosedCurve(object sender, Pen pen, PointF[] ps)
		{
			PointF a,b,c,d;
			int count = 16;
			if(!m_r.HighQuality)
			{
				count = 8;
			}
			float step = 1.0f/count;
			ArrayList al = new ArrayList();
			for(int i = 0; i<= ps.Length - 1; i++)
			{
				a = ps[(i-1 + ps.Length) % ps.Length];
				b = ps[i];
				c = ps[(i+1) % ps.Length];
				d = ps[(i+2) % ps.Length];
				al.Add(b);
				for(float t = step; t <= 1.0f-step; t+= step)
				{
					PointF p = Vecmath.Catmull(a,b,c,d,t);
					al.Add(p);
				}
			}
			PointF[] p2 = new PointF[al.Count];
			al.CopyTo(p2, 0);
			DrawPolygon(sender, pen, p2);
		}

		public void Clear(object sender, System.Drawing.Color c)
		{
			m_r.Clear(sender, c);
		}

		public void DrawImage(Bitmap bitmap, PointF[] destPoints, RectangleF sourceRectangle, ImageAttributes imgAttributes)
		{
		}

		/// <summary>
		/// Returns a new Pen whose width is multiplied by m_penFactor, for example width 2 with
		/// factor 0.5 gives 1; the colour is copied, and joins and caps are set to bevel and round
		/// whatever the input pen had.
		/// </summary>
		public Pen CorrectRelativePen(object sender, Pen p)
		{
			Pen p2 = new Pen(p.Color, p.Width * m_penFactor);
			p2.LineJoin = System.Drawing.Drawing2D.LineJoin.Bevel;
			p2.EndCap = System.Drawing.Drawing2D.LineCap.Round;
			p2.StartCap = System.Drawing.Drawing2D.LineCap.Round;
			return p2;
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
			get{return m_doc;}
			set{m_doc = value;}
		}

		/// <summary>
		/// This and the other explicit interface overloads pack coordinates into a RectangleF or
		/// split points into coordinates and forward to the matching overload of this class.
		/// </summary>
		void IGraphics.DrawRectangle(object sender, Pen pen, float x, float y, float width, float height)
		{
			DrawRectangle(sender, pen, new RectangleF(x, y, width, height));
		}

		/// <summary>
		/// Multiply, Translate, Scale and Rotate use System.Drawing's default prepend order, so
		/// each new step applies to coordinates before the transforms already set.
		/// </summary>
		public void MultiplyTransform(object sender, Matrix matrix)
		{
			m_realTransform.Multiply(matrix);
		}

		public void TranslateTransform(object sender, float x, float y)
		{
			m_realTransform.Translate(x, y);
		}

		public void ScaleTransform(object sender, float sx, float sy)
		{
			m_realTransform.Scale(sx, sy);
		}

		/// <summary>
		/// Stores the caller's matrix object itself, unlike the Transform setter, so later
		/// transform calls here change that same object.
		/// </summary>
		public void SetTransform(object sender, Matrix matrix)
		{
			m_realTransform = matrix;
		}

		public Matrix GetTransform(object sender)
		{
			// A clone, so callers can alter the result without touching m_realTransform.
			return m_realTransform.Clone();
		}

		public void SetClip(object sender, Region region)
		{
		}
		
		public Region GetClip(object sender)
		{
			return null;
		}
		
		/// <summary>
		/// Only a clip operation with a Clip variable on an QuarinoDocument yields a region. Its
		/// polygons are mapped like the shapes and combined with the alternate fill rule. Every
		/// other case returns false and leaves the wrapped renderer untouched.
		/// </summary>
		public bool BeginRegion(object sender, Region region)
		{
			if(sender is ClipDrawOperation && m_doc is QuarinoDocument)
			{
				ClipDrawOperation op = (ClipDrawOperation)sender;
				QuarinoDocument doc = (QuarinoDocument)m_doc;
				IVariable v = op.Clip;
				if(v != null)
				{
					// For a variable named A the expression looked up is A.Region.
					ExpressionLib.Expression e = doc.Calculator.GetExpressionObject(v.Name + ".Region");
					CrossLib.CrossShape cshape = CrossLib.CrossShape.FromExpression(e.Tree, doc.Calculator, v);
					if(cshape != null)
					{
						PointF[][] ps = cshape.GetPolygons();
						// GetLength(0) on the jagged array is the number of polygons.
						int n = ps.GetLength(0);
						// Alternate fill leaves out areas covered an even number of times, so
						// nested polygons become holes.
						GraphicsPath gp = new GraphicsPath(FillMode.Alternate);
						for(int i = 0; i < n; i++)
						{
							TransformPoints(ps[i]);
							gp.AddPolygon(ps[i]);
						}
						Region r = new Region(gp);
						// The result is the wrapped renderer's own answer, so the caller learns
						// whether a region was actually begun.
						return m_r.BeginRegion(sender, r);
					}
				}
			}
			return false;
		}

		public void EndRegion(object sender)
		{
			m_r.EndRegion(sender);
		}
		
		public void DrawString(object sender, string text, Font font, QuarinoBrush brush, 
			float x, float y)
		{
		}

		public void DrawString(object sender, string text, Font font, QuarinoBrush brush, 
			float x, float y, StringFormat format)
		{
		}
		
		public void RotateTransform(object sender, float angle)
		{
			// The angle comes in degrees and is passed on in degrees. For example, 90 stays
			// 90.
			m_realTransform.Rotate(angle);
		}

		/// <summary>
		/// A clone is pushed so later in-place changes to m_realTransform leave the saved matrix as
		/// it was.
		/// </summary>
		public void PushTransform(object sender)
		{
			m_matrixStack.PushMatrix(sender, m_realTransform.Clone());
		}
        
		public void PopTransform(object sender)
		{
			m_realTransform = m_matrixStack.PopMatrix(sender);
		}


		/// <summary>
		/// fillMode is dropped here.
		/// </summary>
		void IGraphics.FillClosedCurve(object sender, QuarinoBrush brush, PointF[] points, FillMode fillMode)
		{
			FillClosedCurve(sender, brush, points);
		}

		public Bitmap GetBackBuffer(object sender)
		{
			// This object, not the caller's sender, is passed to the wrapped renderer.
			return m_r.GetBackBuffer(this);
		}

		void IGraphics.DrawEllipse(object sender, Pen pen, float x, float y, float width, float height)
		{
			DrawEllipse(sender, pen, new RectangleF(x, y, width, height));
		}

		void IGraphics.FillEllipse(object sender, QuarinoBrush brush, float x, float y, float width, float height)
		{
			FillEllipse(sender, brush, new RectangleF(x, y, width, height));
		}

		void IGraphics.DrawLine(object sender, Pen pen, PointF fromPoint, PointF toPoint)
		{
			DrawLine(sender, pen, fromPoint.X, fromPoint.Y, toPoint.X, toPoint.Y);
		}

		/// <summary>
		/// Open curve: i runs from offset to numberOfSegments+1 and ps[i] is read without wrapping,
		/// so numberOfSegments+1 must be below ps.Length, while neighbours a, c and d still wrap.
		/// Trace: five points, offset 0 and numberOfSegments 2 sample the segments from ps[0] up to
		/// ps[4], then append ps[4 % 5] as the last point.
		/// </summary>
		public void DrawCurve(object sender, Pen pen, PointF[] ps, int offset, int numberOfSegments)
		{
			PointF a,b,c,d;
			int count = 16;
			if(!m_r.HighQuality)
			{
				count = 8;
			}
			float step = 1.0f/count;
			ArrayList al = new ArrayList();
			for(int i = offset; i<= numberOfSegments + 1; i++)
			{
				a = ps[(i-1 + ps.Length) % ps.Length];
				b = ps[i];
				c = ps[(i+1) % ps.Length];
				d = ps[(i+2) % ps.Length];
				al.Add(b);
				for(float t = step; t <= 1.0f-step; t+= step)
				{
					PointF p = Vecmath.Catmull(a,b,c,d,t);
					al.Add(p);
				}
			}
			al.Add(ps[(numberOfSegments + 2) % ps.Length]);
			PointF[] p2 = new PointF[al.Count];
			al.CopyTo(p2, 0);
			DrawLines(sender, pen, p2);
		}

		public void FillPath(object sender, QuarinoBrush brush, GraphicsPath path)
		{
			// The path becomes polygons through CrossShape; those with fewer than three points are
			// skipped, and the rest go to FillPolygon of this class with this object as sender.
			CrossLib.CrossShape c = CrossLib.CrossShape.FromTextGraphicsPath(path, true);
			PointF[][] ps = c.GetPolygons();
			foreach(PointF[] p in ps)
			{
				if(p.Length > 2)
				{
					FillPolygon(this, brush, p);
				}
			}
		}

		public void DrawPath(object sender, Pen pen, GraphicsPath path)
		{
			// Same as FillPath, with false as the second argument and outlines drawn through
			// DrawPolygon.
			CrossLib.CrossShape c = CrossLib.CrossShape.FromTextGraphicsPath(path, false);
			PointF[][] ps = c.GetPolygons();
			foreach(PointF[] p in ps)
			{
				if(p.Length > 2)
				{
					DrawPolygon(this, pen, p);
				}
			}
		}

		public Bitmap GetMask(object sender)
		{
			return m_r.GetMask(sender);
		}
		
		public int ClipDepth
		{
			get{return m_r.ClipDepth;}
		}
		
		public bool DrawEffects
		{
			get{return m_r.DrawEffects;}
		}

		public Matrix GetScreenTransform(object sender)
		{
			return m_screenTransform;
		}
		
		/// <summary>
		/// After each tag or filter change the wrapped renderer is asked again; IsVisible returns
		/// that cached answer and ignores its own sender.
		/// </summary>
		public void AddTag(object sender, string tag)
		{
			m_r.AddTag(sender, tag);
			m_isVisible = m_r.IsVisible(sender);
		}

		public void RemoveTag(object sender, string tag)
		{
			m_r.RemoveTag(sender, tag);
			m_isVisible = m_r.IsVisible(sender);
		}
		
		public void AddFilter(object sender, string filter, bool inversed)
		{
			m_r.AddFilter(sender, filter, inversed);
			m_isVisible = m_r.IsVisible(sender);
		}

		public void RemoveFilter(object sender, string filter, bool inversed)
		{
			m_r.RemoveFilter(sender, filter, inversed);
			m_isVisible = m_r.IsVisible(sender);
		}
		
		public bool IsVisible(object sender)
		{
			return m_isVisible;
		}
		
		/// <summary>
		/// The operation draws through this wrapper's methods rather than through m_r directly.
		/// </summary>
		public void DrawMe(IDrawOperation op)
		{
			op.Draw(this);
		}

		#endregion
	}
}
