/*
 * Wraps another IGraphics and adds its own transform state. m_transform holds the inverse of the
 * constructor's matrix, m_realTransform the current transform, and m_forwardTransform the base
 * transform. Transform calls change only m_realTransform. Each drawing call combines the inverse
 * with m_realTransform, multiplies the result onto the inner graphics, draws, and then resets the
 * inner transform to m_forwardTransform. While m_realTransform still equals the constructor's
 * matrix, the combination is the identity, and shapes reach the inner graphics under its own
 * transform.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace IxlaNex
{
	public class TransformGraphics : IGraphics
	{
		IGraphics m_g;

		Matrix m_transform;
		Matrix m_realTransform;
		Matrix m_forwardTransform;

		float m_penFactor;

		/// <summary>
		/// All three matrices are clones, so the caller's matrix is not changed by the inversion or
		/// by later transform calls. The pen factor is only stored and exposed through PenFactor.
		/// </summary>
		public TransformGraphics(IGraphics g, Matrix transform, float penFactor)
		{
			m_g = g;
			m_transform = transform.Clone();
			m_transform.Invert();

			m_realTransform = transform.Clone();
			m_forwardTransform = transform.Clone();
			m_penFactor = penFactor;
		}

		/// <summary>
		/// Changes the matrix restored after each draw and applies it to the inner graphics at
		/// once. The inverse and the current transform stay as they are.
		/// </summary>
		public void SetBaseTransform(Matrix transform)
		{
			m_forwardTransform = transform.Clone();
			m_g.SetTransform(this, transform);
		}

		public Matrix GetBaseTransform()
		{
			// Returns the field itself, not a clone, unlike GetTransform.
			return m_forwardTransform;
		}

		/// <summary>
		/// Clear and the other members that take no coordinates pass straight to the inner graphics
		/// without any transform handling.
		/// </summary>
		public void Clear(object sender, Color c)
		{
			m_g.Clear(sender, c);
		}

		public void DrawImage(Bitmap bitmap, PointF[] destPoints, RectangleF sourceRectangle, ImageAttributes imgAttributes)
		{
			// Builds a fresh combined matrix on each call, so m_transform and m_realTransform are
			// never changed by drawing.
			Matrix m =  m_transform.Clone();
			m.Multiply(m_realTransform);

			m_g.MultiplyTransform(this, m);
			m_g.DrawImage(bitmap, destPoints, sourceRectangle, imgAttributes);
			// Resets to m_forwardTransform, not to the inner transform found before the draw. Any
			// other change to the inner transform is overwritten after every draw.
			m_g.SetTransform(this, m_forwardTransform);
		}

		void IGraphics.DrawImage(object sender, Bitmap image, float x, float y)
		{
			Matrix m =  m_transform.Clone();
			m.Multiply(m_realTransform);

			m_g.MultiplyTransform(this, m);
			m_g.DrawImage(sender, image, x, y);
			m_g.SetTransform(this, m_forwardTransform);
		}

		public Pen CorrectRelativePen(object sender, Pen p)
		{
			return (Pen) m_g.CorrectRelativePen(sender, p);
		}

		public float PenFactor
		{
			get { return m_penFactor; }
			set { m_penFactor = value; }
		}

		public object Doc
		{
			get { return m_g.Doc; }
			set { m_g.Doc = value; }
		}

		public bool HighQuality
		{
			get { return m_g.HighQuality; }
			set { m_g.HighQuality = value; }
		}

		public void FillPolygon(object sender, QuarinoBrush brush, PointF[] points)
		{
			Matrix m =  m_transform.Clone();
			m.Multiply(m_realTransform);

			m_g.MultiplyTransform(this, m);
			m_g.FillPolygon(sender, brush, points);
			m_g.SetTransform(this, m_forwardTransform);
		}

		public void FillPath(object sender, QuarinoBrush brush, GraphicsPath path)
		{
			Matrix m =  m_transform.Clone();
			m.Multiply(m_realTransform);

			m_g.MultiplyTransform(this, m);
			m_g.FillPath(sender, brush, path);
			m_g.SetTransform(this, m_forwardTransform);
		}

		public void DrawPath(object sender, Pen pen, GraphicsPath path)
		{
			Matrix m =  m_transform.Clone();
			m.Multiply(m_realTransform);

			m_g.MultiplyTransform(this, m);
			m_g.DrawPath(sender, pen, path);
			m_g.SetTransform(this, m_forwardTransform);
		}

		public void DrawPolygon(object sender, Pen pen, PointF[] points)
		{
			Matrix m =  m_transform.Clone();
			m.Multiply(m_realTransform);

			m_g.MultiplyTransform(this, m);
			m_g.DrawPolygon(sender, pen, points);
			m_g.SetTransform(this, m_forwardTransform);
		}
		
		public void DrawRectangle(object sender, Pen pen, float x, float y, float width, float height)
		{
			Matrix m =  m_transform.Clone();
			m.Multiply(m_realTransform);

			m_g.MultiplyTransform(this, m);
			m_g.DrawRectangle(sender, pen, x, y, width, height);
			m_g.SetTransform(this, m_forwardTransform);
		}

		public void FillRectangle(object sender, QuarinoBrush brush, float x, float y, float width, float height)
		{
			Matrix m =  m_transform.Clone();
			m.Multiply(m_realTransform);

			m_g.MultiplyTransform(this, m);
			m_g.FillRectangle(sender, brush, x, y, width, height);
			m_g.SetTransform(this, m_forwardTransform);
		}

		/// <summary>
		/// MultiplyTransform, TranslateTransform, ScaleTransform and RotateTransform change only
		/// m_realTransform. They take effect on the next drawing call.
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

		public void PushTransform(object sender)
		{
			// Pushes a clone keyed by sender, so later changes to the current transform do not
			// alter the saved copy.
			m_matrixStack.PushMatrix(sender, (Matrix)m_realTransform.Clone());
		}

		public void PopTransform(object sender)
		{
			// Replaces the current transform with the matrix popped for this sender.
			m_realTransform = (Matrix) m_matrixStack.PopMatrix(sender);
		}

		public void SetTransform(object sender, Matrix matrix)
		{
			// Stores the caller's matrix instance without cloning. Later MultiplyTransform,
			// TranslateTransform, ScaleTransform or RotateTransform calls change that same
			// instance.
			m_realTransform = matrix;
		}

		public Matrix GetTransform(object sender)
		{
			// Returns a clone, so a caller cannot change the current transform through the result.
			return m_realTransform.Clone();
		}

		MatrixStack m_matrixStack = new MatrixStack();


		public Region GetClip(object sender)
		{
			return m_g.GetClip(sender);
		}

		public int ClipDepth
		{
			get { return m_g.ClipDepth; }
		}

		/// <summary>
		/// The region is handed over under the combined transform, the same way as shapes. The
		/// inner transform is then reset before the result is returned.
		/// </summary>
		public bool BeginRegion(object sender, Region region)
		{
			Matrix m =  m_transform.Clone();
			m.Multiply(m_realTransform);

			m_g.MultiplyTransform(this, m);
			
			bool res =  m_g.BeginRegion(sender, region);
			m_g.SetTransform(this, m_forwardTransform);
			return res;
		}

		public void EndRegion(object sender)
		{
			m_g.EndRegion(sender);
		}

		public void DrawString(object sender, string text,
			Font font, QuarinoBrush brush,
			float x, float y)
		{
			Matrix m =  m_transform.Clone();
			m.Multiply(m_realTransform);

			m_g.MultiplyTransform(this, m);
			m_g.DrawString(sender, text, font, brush, x, y);
			m_g.SetTransform(this, m_forwardTransform);
		}

		public void DrawString(object sender, string text,
			Font font, QuarinoBrush brush,
			float x, float y, StringFormat format)
		{
			Matrix m =  m_transform.Clone();
			m.Multiply(m_realTransform);

			m_g.MultiplyTransform(this, m);
			m_g.DrawString(sender, text, font, brush, x, y, format);
			m_g.SetTransform(this, m_forwardTransform);
		}

		public void DrawLine(object sender, Pen pen, float x1, float y1, float x2, float y2)
		{
			Matrix m =  m_transform.Clone();
			m.Multiply(m_realTransform);

			m_g.MultiplyTransform(this, m);
			m_g.DrawLine(sender, pen, x1, y1, x2, y2);
			m_g.SetTransform(this, m_forwardTransform);
		}

		public void RotateTransform(object sender, float angle)
		{
			// The angle arrives in degrees, which is what Matrix.Rotate expects.
			m_realTransform.Rotate(angle);
		}

		public void FillClosedCurve(object sender, QuarinoBrush brush, PointF[] points, FillMode fillMode)
		{
			Matrix m =  m_transform.Clone();
			m.Multiply(m_realTransform);

			m_g.MultiplyTransform(this, m);
			m_g.FillClosedCurve(sender, brush, points, fillMode);
			m_g.SetTransform(this, m_forwardTransform);
		}

		public Bitmap GetBackBuffer(object sender)
		{
			return m_g.GetBackBuffer(sender);
		}

		public void DrawEllipse(object sender, Pen pen,
			float x, float y, float width, float height)
		{
			Matrix m =  m_transform.Clone();
			m.Multiply(m_realTransform);

			m_g.MultiplyTransform(this, m);
			m_g.DrawEllipse(sender, pen, x, y, width, height);
			m_g.SetTransform(this, m_forwardTransform);
		}

		public void FillEllipse(object sender, QuarinoBrush brush,
			float x, float y, float width, float height)
		{
			Matrix m =  m_transform.Clone();
			m.Multiply(m_realTransform);

			m_g.MultiplyTransform(this, m);
			m_g.FillEllipse(sender, brush, x, y, width, height);
			m_g.SetTransform(this, m_forwardTransform);
		}

		void IGraphics.DrawLine(object sender, Pen pen, PointF fromPoint, PointF toPoint)
		{
			Matrix m =  m_transform.Clone();
			m.Multiply(m_realTransform);

			m_g.MultiplyTransform(this, m);
			m_g.DrawLine(sender, pen, fromPoint, toPoint);
			m_g.SetTransform(this, m_forwardTransform);
		}

		public void DrawLines(object sender, Pen pen, PointF[] points)
		{
			Matrix m =  m_transform.Clone();
			m.Multiply(m_realTransform);

			m_g.MultiplyTransform(this, m);
			m_g.DrawLines(sender, pen, points);
			m_g.SetTransform(this, m_forwardTransform);
		}

		public int GetScreenWidth(object sender)
		{
			return m_g.GetScreenWidth(sender);
		}

		public int GetScreenHeight(object sender)
		{
			return m_g.GetScreenHeight(sender);
		}

		public float Time
		{
			get { return m_g.Time; }
			set { m_g.Time = value; }
		}

		public Bitmap GetMask(object sender)
		{
			return m_g.GetMask(sender);
		}

		/// <summary>
		/// Always false here, whatever the inner graphics reports.
		/// </summary>
		public bool DrawEffects
		{
			get
			{
				return false;
			}
		}

		public Matrix GetScreenTransform(object sender)
		{
			return m_g.GetScreenTransform(sender);
		}

		public void AddTag(object sender, string tag)
		{
			m_g.AddTag(sender, tag);
		}

		public void RemoveTag(object sender, string tag)
		{
			m_g.RemoveTag(sender, tag);
		}

		public void AddFilter(object sender, string filter, bool inversed)
		{
			m_g.AddFilter(sender, filter, inversed);
		}

		public void RemoveFilter(object sender, string filter, bool inversed)
		{
			m_g.RemoveFilter(sender, filter, inversed);
		}

		public bool IsVisible(object sender)
		{
			return m_g.IsVisible(sender);
		}


		/// <summary>
		/// The operation draws against this wrapper, so every drawing call it makes passes through
		/// the transform handling above.
		/// </summary>
		public void DrawMe(IDrawOperation op)
		{
			op.Draw(this);
		}
	}
}
