/*
 * Draws onto a wrapped IGraphics while bending geometry through a control-point deformation.
 * Shapes are reduced to point arrays: curves are sampled with Catmull-Rom splines, paths and clip
 * regions are flattened to polygons through CrossShape. Each array then goes through
 * TransformPoints before the wrapped graphics draws it as a polygon or line. Transform calls only
 * change a local matrix and a per-sender stack; the wrapped graphics' transform is changed only
 * briefly while images are drawn. Drawing is skipped when the wrapped graphics reports the sender
 * invisible, and that flag is refreshed whenever tags or filters change.
 */
namespace IxlaNex
{
	using CrossLib;
	using ExpressionLib;
	using ImageLib;
	using System.Collections;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Drawing.Imaging;
	using SvenLib;
	
	public partial class DeformGraphics : QuarinoGraphics
	{
		float m_penFactor;
		object m_doc;
		Matrix m_oldTransformInverse;
		Matrix m_oldTransform;
		/// <summary>
		/// Local drawing transform, seeded from the wrapped graphics and changed only by the
		/// transform overrides below.
		/// </summary>
		Matrix m_transform;
		int m_screenWidth;
		int m_screenHeight;
		PointF[] m_basePoints;
		PointF[] m_controlPoints;
		int m_units;
		float m_time;
		public override float Time { get { return m_time; } set { m_time=value; } }
		MatrixStack m_matrixStack=new MatrixStack();
		Matrix m_screenTransform;
		/// <summary>
		/// Cached visibility that guards every drawing call; it is recomputed only in the
		/// constructor and after tag or filter changes.
		/// </summary>
		bool m_isVisible=true;

		public DeformGraphics(IGraphics g, 
			PointF[] basePoints, 
			PointF[] controlPoints,
			int units, 
			float penFactor, 
			float time,
			Matrix screenTransform)
		{
			m_isVisible=g.IsVisible(this);
			m_time=time;
			m_penFactor=penFactor;
			m_units=units;
			
			m_graphics=g;
			m_penFactor=g.PenFactor;
			m_doc=g.Doc;
			// The first read is kept as the working transform; the two clones are snapshots that
			// later edits to m_transform cannot alter.
			m_transform=m_graphics.GetTransform(this);
			m_oldTransformInverse=m_graphics.GetTransform(this).Clone();
			m_oldTransform=m_graphics.GetTransform(this).Clone();

			m_oldTransformInverse.Invert();
			
			m_screenWidth=m_graphics.GetScreenWidth(this);
			m_screenHeight=m_graphics.GetScreenHeight(this);

			m_basePoints=basePoints;
			m_controlPoints=controlPoints;

			m_screenTransform=screenTransform;
		}

		public override void DrawImage(Bitmap bitmap, PointF[] destPoints, RectangleF sourceRectangle, ImageAttributes imgAttributes)
		{
			
		}

		public override void DrawImage(object sender, Bitmap image, float x, float y)
		{
			if (!m_isVisible) return;
			// A null grid means the image is drawn undeformed through the else branch.
			PointF[,] grid=ComputeGrid(image, x, y);
			if (grid!=null)
			{
				PointF location=new PointF(0,0);
				Matrix transform=m_graphics.GetTransform(this);
				Bitmap bmp=ImageDrawing.DeformedImage(image, grid, m_units, transform, ref location, m_screenWidth, m_screenHeight);
				if (bmp!=null)
				{
					// The deformed bitmap is already placed in screen space at location, so it is
					// drawn under an identity transform before the saved transform is restored.
					m_graphics.SetTransform(this, new Matrix());
					m_graphics.DrawImage(sender, bmp, location.X, location.Y);
					
					m_graphics.SetTransform(this, transform);
					bmp.Dispose();
				}
			}
			else
			{
				// Draws the image with the local transform, then puts back the snapshot taken in
				// the constructor.
				m_graphics.SetTransform(this, m_transform);
				m_graphics.DrawImage(sender, image, x, y);
				m_graphics.SetTransform(this, m_oldTransform);
			}
		}

		

		public override Pen CorrectRelativePen(object sender, Pen p)
		{
			// Only colour and scaled width carry over, e.g. width 2 with factor 1.5 gives 3; dash
			// and other pen settings are dropped, and caps and joins are forced round.
			Pen pen=new Pen(p.Color, p.Width*m_penFactor);
			pen.LineJoin=LineJoin.Round;
			pen.EndCap=LineCap.Round;
			pen.StartCap=LineCap.Round;
			
			return pen;
		}

		public override float PenFactor
		{
			get{return m_penFactor;}
			set{m_penFactor=value;}
		}

		public override object Doc
		{
			get{return m_doc;}
			set{m_doc=value;}
		}

		public void DrawClosedCurve(object sender, System.Drawing.Pen pen, PointF[] ps)
		{
			if (!m_isVisible) return;
			PointF p1, p2, p3, p4;

			// Samples per span: 32 in high quality, otherwise 8.
			int N=32;
			if (!m_graphics.HighQuality) N=8;

			float d=1.0f/N;

			ArrayList points=new ArrayList();
			// Each point starts one span; indices wrap modulo the length so the last spans reuse
			// the first points and the curve closes.
			for (int i=0;i<=ps.Length-1;++i)
			{
				p1=ps[(i-1+ps.Length)%ps.Length];
				p2=ps[(i)%ps.Length];
				p3=ps[(i+1)%ps.Length];
				p4=ps[(i+2)%ps.Length];
				points.Add(p2);

				// Interior samples only; the span's end point is added as the next span's start.
				for (float t=d;t<=1-d;t+=d)
					points.Add(Vecmath.Catmull(p1, p2, p3, p4, t));
			}

			PointF[] arr=new PointF[points.Count];
			points.CopyTo(arr, 0);
			// DrawPolygon applies the deformation, so the samples are not transformed here.
			DrawPolygon(sender, pen, arr);
		}

		public override void FillPolygon(object sender, QuarinoBrush brush, PointF[] points)
		{
			if (!m_isVisible) return;
			// TransformPoints rewrites the array in place, so the caller's points are changed.
			TransformPoints(points);

			m_graphics.FillPolygon(sender, brush, points);
		}

		public override void FillPath(object sender, QuarinoBrush brush, GraphicsPath path)
		{
			if (!m_isVisible) return;
			CrossShape cs=CrossShape.FromTextGraphicsPath(path, true);

			PointF[][] pointsArray=cs.GetPolygons();
			foreach (PointF[] points in pointsArray)
			{
				// Polygons of two points or fewer are skipped because they enclose no area.
				if (points.Length>2)
				{
					TransformPoints(points);
					m_graphics.FillPolygon(sender, brush, points);
				}
			}
		}

		public override void DrawPath(object sender, Pen pen, GraphicsPath path)
		{
			if (!m_isVisible) return;
			CrossShape cs=CrossShape.FromTextGraphicsPath(path, false);

			PointF[][] pointsArray=cs.GetPolygons();
			foreach (PointF[] points in pointsArray)
			{
				if (points.Length>2)
				{
					TransformPoints(points);
					m_graphics.DrawPolygon(sender, pen, points);
				}
			}
		}

		public override void DrawPolygon(object sender, Pen pen, System.Drawing.PointF[] points)
		{
			if (!m_isVisible) return;
			TransformPoints(points);
			m_graphics.DrawPolygon(sender, pen, points);
		}

		public override void DrawRectangle(object sender, Pen pen, float x, float y, float width, float height)
		{
			if (!m_isVisible) return;
			// The four corners are transformed separately, so the result is a general
			// quadrilateral rather than a rectangle.
			PointF[] points={new PointF(x, y), new PointF(x+width, y), 
							 new PointF(x+width, y+height), new PointF(x, y+height)};
			TransformPoints(points);
			m_graphics.DrawPolygon(sender, pen, points);
		}

		public override void FillRectangle(object sender, QuarinoBrush brush, float x, float y, float width, float height)
		{
			if (!m_isVisible) return;
			PointF[] points={new PointF(x, y), new PointF(x+width, y), 
							 new PointF(x+width, y+height), new PointF(x, y+height)};
			TransformPoints(points);
			m_graphics.FillPolygon(sender, brush, points);
		}

		public override void MultiplyTransform(object sender, Matrix matrix)
		{
			// System.Drawing's Matrix prepends by default, so the new matrix applies before the
			// existing transform; the same holds for Translate, Scale and Rotate.
			m_transform.Multiply(matrix);

		}

		public override void TranslateTransform(object sender, float x, float y)
		{
			m_transform.Translate(x, y);
		}

		public override void ScaleTransform(object sender, float sx, float sy)
		{
			m_transform.Scale(sx, sy);
		}

		public override void SetTransform(object sender, Matrix matrix)
		{
			// Stores the caller's matrix itself, so later Translate, Scale or Rotate calls change
			// that object too.
			m_transform=matrix;
		}

		public override void PushTransform(object sender)
		{
			// A clone is pushed so later edits to m_transform do not alter the saved copy.
			m_matrixStack.PushMatrix(sender, m_transform.Clone());
		}

		public override void PopTransform(object sender)
		{
			// The stack is keyed by sender, so pops must pair with pushes from the same sender.
			m_transform=m_matrixStack.PopMatrix(sender);
		}

		public override Matrix GetTransform(object sender)
		{
			// Callers get a copy and cannot change the local transform through it.
			return m_transform.Clone();
		}

		public void SetClip(object sender, Region region)
		{
			
		}

		public override Region GetClip(object sender)
		{
			return null;
		}

		public override bool BeginRegion(object sender, Region region)
		{
			// Only clip operations in an QuarinoDocument can be deformed; their region is rebuilt
			// from the clip variable's ".Region" expression, not from the region argument.
			if ((sender is ClipDrawOperation) && (m_doc is QuarinoDocument))
			{
				ClipDrawOperation clip=(ClipDrawOperation)sender;
				QuarinoDocument doc=(QuarinoDocument)m_doc;
				IVariable v=clip.Clip;
				if (v!=null)
				{
					Expression exp=doc.Calculator.GetExpressionObject(v.Name+".Region");
					CrossShape cs=CrossShape.FromExpression(exp.Tree, doc.Calculator, v);
					if (cs!=null)
					{
						PointF[][] polygons=cs.GetPolygons();

						// Alternate fill mode turns overlapping or nested polygons into holes in
						// the region.
						int n=polygons.GetLength(0);
						GraphicsPath path=new GraphicsPath(FillMode.Alternate);
						
						for (int i=0;i<n;++i)
						{
							TransformPoints(polygons[i]);
							path.AddPolygon(polygons[i]);
						}
						Region r=new Region(path);

						return m_graphics.BeginRegion(sender, r);
					}
				}
			}
			// Returned when the sender is not a clip operation, there is no clip variable, or no
			// shape could be built.
			return false;
		}
		
		public override void EndRegion(object sender)
		{
			m_graphics.EndRegion(sender);
		}
		
		public override void DrawString(object sender, string text, Font font, QuarinoBrush brush, float x, float y)
		{
		}
		public override void DrawString(object sender, 
			string text, 
			Font font, 
			QuarinoBrush brush, 
			float x, 
			float y, 
			StringFormat format)
		{
		}
		
		public override void DrawLine(object sender, Pen pen, float x1, float y1, float x2, float y2)
		{
			if (!m_isVisible) return;
			// Only the endpoints are deformed, so the result stays straight rather than following
			// the deformation.
			PointF[] points={new PointF(x1, y1), new PointF(x2, y2)};
			TransformPoints(points);
			m_graphics.DrawLine(sender, pen, points[0].X, points[0].Y, points[1].X, points[1].Y);
		}
		
		public override void RotateTransform(object sender, float angle)
		{
			m_transform.Rotate(angle);
		}
		
		public override void FillClosedCurve(object sender, QuarinoBrush brush, System.Drawing.PointF[] ps, System.Drawing.Drawing2D.FillMode fillMode)
		{
			if (!m_isVisible) return;
			PointF p1, p2, p3, p4;

			int N=32;
			// Same closed Catmull-Rom sampling as DrawClosedCurve, filled instead of outlined.
			if (!m_graphics.HighQuality) N=8;

			float d=1.0f/N;

			ArrayList points=new ArrayList();
			for (int i=0;i<=ps.Length-1;++i)
			{
				p1=ps[(i-1+ps.Length)%ps.Length];
				p2=ps[(i)%ps.Length];
				p3=ps[(i+1)%ps.Length];
				p4=ps[(i+2)%ps.Length];
				
				
				points.Add(p2);
				for (float t=d;t<=1-d;t+=d)
					points.Add(Vecmath.Catmull(p1, p2, p3, p4, t));
			}

			PointF[] arr=new PointF[points.Count];
			points.CopyTo(arr, 0);
			FillPolygon(sender, brush, arr);
		}
		
		public override Bitmap GetBackBuffer(object sender)
		{
			return null;
		}
		
		public override void DrawLine(object sender, 
			Pen pen, 
			PointF fromPoint, 
			PointF toPoint)
		{
			if (!m_isVisible) return;
			
			PointF[] points={fromPoint, toPoint};
			
			TransformPoints(points);
			m_graphics.DrawLine(sender, pen, points[0].X, points[0].Y, points[1].X, points[1].Y);
		}
		
		/// <summary>
		/// Samples an open curve for i from offset through numberOfSegments+1. ps[i] is read
		/// without wrapping, so numberOfSegments+1 must be below ps.Length; neighbours wrap modulo
		/// the length.
		/// </summary>
		public void DrawCurve(object sender, Pen pen, PointF[] ps, int offset, int numberOfSegments)
		{
			if (!m_isVisible) return;
			PointF p1, p2, p3, p4;

			int N=16;
			// Spans get 16 samples in high quality, otherwise 8.
			if (!m_graphics.HighQuality) N=8;
			float d=1.0f/N;

			ArrayList points=new ArrayList();
			for (int i=offset;i<=numberOfSegments+1;++i)
			{
				p1=ps[(i-1+ps.Length)%ps.Length];
				p2=ps[i];
				p3=ps[(i+1)%ps.Length];
				p4=ps[(i+2)%ps.Length];
				
				
				points.Add(p2);
				for (float t=d;t<=1-d;t+=d)
					points.Add(Vecmath.Catmull(p1, p2, p3, p4, t));
			}

			// Appends the final end point, which no span adds itself; e.g. with 5 points, offset 0
			// and 2 segments, spans start at 0 to 3 and ps[4] closes the line.
			points.Add(ps[(numberOfSegments+2)%ps.Length]);

			PointF[] arr=new PointF[points.Count];
			points.CopyTo(arr, 0);
			// The curve is sampled in undeformed coordinates and then transformed as one array.
			TransformPoints(arr);

			m_graphics.DrawLines(sender, pen, arr);

		}
		
		public override void DrawLines(object sender, Pen pen, PointF[] points)
		{
			if (!m_isVisible) return;
			TransformPoints(points);
            
			m_graphics.DrawLines(sender, pen, points);
		}
		
		public override int GetScreenWidth(object sender)
		{
			return m_screenWidth;
		}
		
		public override int GetScreenHeight(object sender)
		{
			return m_screenHeight;
		}
		
		public override Bitmap GetMask(object sender)
		{
			return m_graphics.GetMask(sender);
		}

		public override int ClipDepth
		{
			get{return m_graphics.ClipDepth;}
		}

		public override bool DrawEffects { get {return m_graphics.DrawEffects; }  }


		public override Matrix GetScreenTransform(object sender)
		{
			return m_screenTransform;
		}

		public override void AddTag(object sender, string tag)
		{
			m_graphics.AddTag(sender, tag);
			// Tags and filters can change visibility, so the cached flag is read again after each
			// change.
			m_isVisible=m_graphics.IsVisible(sender);
		}

		public override void RemoveTag(object sender, string tag)
		{
			m_graphics.RemoveTag(sender, tag);
			m_isVisible=m_graphics.IsVisible(sender);
		}

		public override void AddFilter(object sender, string filter, bool inversed)
		{
			m_graphics.AddFilter(sender, filter, inversed);
			m_isVisible=m_graphics.IsVisible(sender);
		}

		public override void RemoveFilter(object sender, string filter, bool inversed)
		{
			m_graphics.RemoveFilter(sender, filter, inversed);
			m_isVisible=m_graphics.IsVisible(sender);
		}

		public override bool IsVisible(object sender)
		{
			return m_graphics.IsVisible(sender);
		}
	}
}
