/*
 * Sends drawing calls to a FlashLib.Swf movie, and each call that reaches the movie first returns
 * early while a cached visibility flag is false. That flag is recomputed from a TagFilter after
 * each tag or filter push or pop. Transforms live on the movie itself: Translate, Scale and Rotate
 * read m_swf.Transform, change it and write it back, while PushTransform and PopTransform save and
 * restore it through a MatrixStack given the sender. BeginRegion builds a clip shape from the
 * document's calculator for clip and shape operations, and CorrectRelativePen scales pens by the
 * pen factor.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace IxlaNex
{
	/// <summary>
	/// Summary description for SwfGraphics.
	/// </summary>
	public class SwfGraphics : IGraphics
	{
		private FlashLib.Swf m_swf;
		/// <summary>
		/// Held as object although the constructor takes a QuarinoDocument; BeginRegion only acts
		/// while it is one, so setting Doc to another type turns clipping off.
		/// </summary>
		private object m_doc;
		private int m_screenWidth, m_screenHeight;
		private float m_penFactor = 1.0F;
		private float m_time = 0.0f;
		private Matrix m_screenTransform;
		private MatrixStack m_matrixStack = new MatrixStack();
		/// <summary>
		/// Tracks pushed tags and filters; its IsVisible result is cached in m_isVisible.
		/// </summary>
		private TagFilter m_tagFilter = new TagFilter();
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

		public object Doc
		{
			get{return m_doc;}
			set{m_doc = value;}
		}

		/// <summary>
		/// Always reports true; the setter is ignored.
		/// </summary>
		public bool HighQuality
		{
			get{return true;}
			set{}
		}
		
		public FlashLib.Swf Swf{get{return m_swf;}}

		public SwfGraphics(FlashLib.Swf swf, QuarinoDocument doc, float penFactor, float time, Matrix screenTransform)
		{
			m_time = time;
			m_penFactor = penFactor;
			m_swf = swf;
			m_doc = doc;
			// Screen size is taken once here from the movie's size.
			m_screenWidth = swf.Size.Width;
			m_screenHeight = swf.Size.Height;
			m_screenTransform = screenTransform;
		}

		public int GetScreenWidth(object sender)
		{
			return m_screenWidth;
		}

		public int GetScreenHeight(object sender)
		{
			return m_screenHeight;
		}

		public void Clear(object sender, Color c)
		{
		}

		public void DrawImage(Bitmap bitmap, PointF[] destPoints, RectangleF sourceRectangle, ImageAttributes imgAttributes)
		{
		}

		/// <summary>
		/// Builds a new Pen with the width multiplied by m_penFactor, for example 3 with factor 2
		/// gives 6, and with bevel joins and round caps whatever the input pen had.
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
		
		public void DrawClosedCurve(object sender, Pen pen, PointF[] points)
		{
			// Like every drawing call below, this returns early while tags or filters hide the
			// current content, leaving the movie untouched.
			if(!m_isVisible)
			{
				return;
			}
			m_swf.DrawClosedCurve(pen, points);
		}

		public void FillPolygon(object sender, QuarinoBrush brush, PointF[] points)
		{
			if(!m_isVisible)
			{
				return;
			}
			m_swf.FillPolygon(brush, points);
		}

		public void DrawPolygon(object sender, Pen pen, PointF[] points)
		{
			if(!m_isVisible)
			{
				return;
			}
			m_swf.DrawPolygon(pen, points);
		}
		
		public void DrawRectangle(object sender, Pen pen, float x, float y, float width, float height)
		{
			if(!m_isVisible)
			{
				return;
			}
			// DrawRectangle packs the coordinates into a RectangleF for the movie, whereas
			// FillRectangle passes them separately.
			m_swf.DrawRectangle(pen, new RectangleF(x, y, width, height));
		}

		public void FillRectangle(object sender, QuarinoBrush brush, float x, float y, float width, float height)
		{
			if(!m_isVisible)
			{
				return;
			}
			m_swf.FillRectangle(brush, x, y, width, height);
		}

		public void MultiplyTransform(object sender, Matrix matrix)
		{			
			// Delegated to the movie, unlike Translate, Scale and Rotate, which read, change and
			// reassign m_swf.Transform.
			m_swf.MultiplyTransform(matrix);
		}

		public void TranslateTransform(object sender, float x, float y)
		{
			// Writing m back makes the change take effect whether the getter returns the live
			// matrix or a copy.
			Matrix m = m_swf.Transform;
			m.Translate(x, y);
			m_swf.Transform = m;
		}

		public void ScaleTransform(object sender, float sx, float sy)
		{
			Matrix m = m_swf.Transform;
			m.Scale(sx, sy);
			m_swf.Transform = m;
		}

		public void PushTransform(object sender)
		{			
			// The clone keeps the saved matrix apart from later changes made through
			// m_swf.Transform.
			m_matrixStack.PushMatrix(sender, m_swf.Transform.Clone());
		}
		
		public void PopTransform(object sender)
		{
			// Restores whatever matrix the stack returns for this sender.
			m_swf.Transform = m_matrixStack.PopMatrix(sender);
		}
		
		public void SetTransform(object sender, Matrix matrix)
		{
			m_swf.Transform = matrix;
		}

		public Matrix GetTransform(object sender)
		{
			// Returned directly without a clone, unlike the value saved by PushTransform.
			return m_swf.Transform;
		}
        
		/// <summary>
		/// Returns true only when a movie shape was built and a region begun; any other sender, a
		/// Doc that is not a document, a null variable or a shape that converts to nothing gives
		/// false.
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
					// Clip operations look up a stored expression: a clip variable named A gives
					// A.Region.
					ExpressionLib.Expression e = doc.Calculator.GetExpressionObject(v.Name + ".Region");
					FlashLib.Shape s = null;
					
					CrossLib.CrossShape cshape = CrossLib.CrossShape.FromExpression(e.Tree, doc.Calculator, v);
					if(cshape != null)
					{
						s = cshape.ToSwfShape(m_swf);
					}
					// s stays null when cshape is null or ToSwfShape returns null, and then no
					// region is begun.
					if(s != null)
					{
						m_swf.BeginRegion(s, false);
						return true;
					}
				}
			}
			else if(sender is ShapeDrawOperation && m_doc is QuarinoDocument)
			{
				// Shape operations use their Tag variable instead and parse a call expression: a
				// variable named A gives Region(A), parsed with the document's calculator.
				ShapeDrawOperation op = (ShapeDrawOperation)sender;
				QuarinoDocument doc = (QuarinoDocument)m_doc;
				IVariable v = op.Tag;
				if(v != null)
				{
					string s2 = "Region(" + v.Name + ")";
					ExpressionLib.ExpressionTreeNode n = ExpressionLib.ExpressionTreeNode.Parse(s2, doc.Calculator);
					FlashLib.Shape s = null;
					
					CrossLib.CrossShape cshape = CrossLib.CrossShape.FromExpression(n, doc.Calculator, v);
					if(cshape != null)
					{
						s = cshape.ToSwfShape(m_swf);
					}
					if(s != null)
					{
						m_swf.BeginRegion(s, false);
						return true;
					}
				}
			}
			return false;
		}
		
		public void EndRegion(object sender)
		{
			m_swf.EndRegion();
		}
		
		public void SetClip(object sender, Region region)
		{
		}
		
		public Region GetClip(object sender)
		{
			return null;
		}
		
		public void DrawString(object sender, string text, Font font, QuarinoBrush brush, float x, float y)
		{
		}

		public void DrawString(object sender, string text, Font font, QuarinoBrush brush, float x, float y, StringFormat format)
		{
		}

		public void DrawLine(object sender, Pen pen, float x1, float y1, float x2, float y2)
		{
			if(!m_isVisible)
			{
				return;
			}
			m_swf.DrawLine(pen, x1, y1, x2, y2);
		}

		public void RotateTransform(object sender, float angle)
		{
			Matrix m = m_swf.Transform;
			m.Rotate(angle);
			m_swf.Transform = m;
		}

		/// <summary>
		/// fillMode is not passed to the movie.
		/// </summary>
		public void FillClosedCurve(object sender, QuarinoBrush brush, PointF[] points, FillMode fillMode)
		{
			if(!m_isVisible)
			{
				return;
			}
			m_swf.FillClosedCurve(brush, points);			
		}

		public Bitmap GetBackBuffer(object sender)
		{
			return null;
		}

		void IGraphics.DrawImage(object sender, Bitmap image, float x, float y)
		{
			if(!m_isVisible)
			{
				return;
			}
			m_swf.DrawImage(image, x, y);
		}

		public void DrawEllipse(object sender, Pen pen, float x, float y, float width, float height)
		{
			if(!m_isVisible)
			{
				return;
			}
			m_swf.DrawEllipse(pen, new RectangleF(x, y, width, height));
		}

		public void FillEllipse(object sender, QuarinoBrush brush, float x, float y, float width, float height)
		{
			if(!m_isVisible)
			{
				return;
			}
			m_swf.FillEllipse(brush, new RectangleF(x, y, width, height));
		}

		void IGraphics.DrawLine(object sender, Pen pen, PointF fromPoint, PointF toPoint)
		{			
			if(!m_isVisible)
			{
				return;
			}
			m_swf.DrawLine(pen, fromPoint, toPoint);
		}

		public void DrawCurve(object sender, Pen pen, PointF[] points, int offset, int numberOfSegments)
		{
			if(!m_isVisible)
			{
				return;
			}
			m_swf.DrawCurve(pen, points, offset, numberOfSegments);
		}

		public void FillPath(object sender, QuarinoBrush brush, GraphicsPath path)
		{
			if(!m_isVisible)
			{
				return;
			}
			// Every polygon from the path goes to the movie, whatever its point count.
			CrossLib.CrossShape c = CrossLib.CrossShape.FromTextGraphicsPath(path, true);
			PointF[][] ps = c.GetPolygons();
			foreach(PointF[] p in ps)
			{
				m_swf.FillPolygon(brush, p);
			}
		}

		public void DrawPath(object sender, Pen pen, GraphicsPath path)
		{
			if(!m_isVisible)
			{
				return;
			}
			CrossLib.CrossShape c = CrossLib.CrossShape.FromTextGraphicsPath(path, false);
			PointF[][] ps = c.GetPolygons();
			foreach(PointF[] p in ps)
			{
				m_swf.DrawPolygon(pen, p);
			}
		}

		public void DrawLines(object sender, Pen pen, PointF[] points)
		{
			if(!m_isVisible)
			{
				return;
			}
			m_swf.DrawLines(pen, points);
		}

		public Bitmap GetMask(object sender)
		{
			return null;
		}			

		public int ClipDepth
		{
			get{return 0;}
		}
		
		public bool DrawEffects
		{
			get{return false;}
		}

		public Matrix GetScreenTransform(object sender)
		{
			return m_screenTransform;
		}

		public void AddTag(object sender, string tag)
		{
			// Visibility is recomputed after each push or pop, so the draw methods only need to
			// check m_isVisible.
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
			// The inversed flag goes into the TagFilter with the filter, and removal passes the
			// same flag.
			m_tagFilter.PushFilter(filter, inversed);
			m_isVisible = m_tagFilter.IsVisible();
		}
		
		public void RemoveFilter(object sender, string filter, bool inversed)
		{
			m_tagFilter.PopFilter(filter, inversed);
			m_isVisible = m_tagFilter.IsVisible();
		}
		
		/// <summary>
		/// sender is ignored; the cached flag is returned.
		/// </summary>
		public bool IsVisible(object sender)
		{
			return m_isVisible;
		}
		
		/// <summary>
		/// The operation issues its calls against this object, so they get the visibility checks
		/// and transform handling above.
		/// </summary>
		public void DrawMe(IDrawOperation op)
		{
			op.Draw(this);
		}
	}
}
