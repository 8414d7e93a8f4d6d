/*
 * Wraps another IGraphics and maps coordinates through its own matrix before forwarding them, so
 * tool overlays can be given in one space and drawn in the wrapped target's space. Polygons,
 * lines, rectangles and strings have their points mapped. Ellipses, centered strings and text
 * rectangles map only their anchor and keep their size, so they do not grow with the zoom. This
 * class's own overloads pass the wrapper as sender, while the interface members pass on the sender
 * they receive. Tags, filters, visibility, the back buffer and the screen transform are delegated
 * to the wrapped target; many other members are empty.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace IxlaNex
{
    public class ToolGraphics : IGraphics
    {
        /// <summary>
        /// Maps tool coordinates to the wrapped target's coordinates. It is held by reference, so
        /// changes made to it by whoever supplied it also change the mapping.
        /// </summary>
        Matrix m_matrix;
        IGraphics m_graphics;

        public IGraphics Graphics
        {
            get { return m_graphics; }
            set { m_graphics = value; }
        }


        /// <summary>
        /// Maps one point through a one-element array, because Matrix.TransformPoints works on
        /// arrays.
        /// </summary>
        PointF Transform(PointF p)
        {
            PointF[] ps;
            ps = new PointF[] { p };
            m_matrix.TransformPoints(ps);
            return ps[0];
        }

        /// <summary>
        /// Copies into a new array before mapping, because TransformPoints rewrites its argument in
        /// place and the caller's array must stay untouched. Empty input yields a new empty array.
        /// </summary>
        PointF[] Transform(PointF[] ps)
        {
            PointF[] res;
            if (ps.Length == 0)
            {
                return new PointF[] { };
            }
            res = new PointF[ps.Length];
            for (int i = 0; i <= ps.Length - 1; i++)
            {
                res[i] = ps[i];
            }
            m_matrix.TransformPoints(res);
            return res;
        }

        
        public void DrawLine(Pen pen, float x1, float y1, float x2, float y2)
        {
            PointF fromPoint = Transform(new PointF(x1, y1));
            PointF toPoint = Transform(new PointF(x2, y2));
            m_graphics.DrawLine(this, pen, fromPoint.X, fromPoint.Y, toPoint.X, toPoint.Y);
        }

        public void DrawLine(Pen pen, PointF fromPoint, PointF toPoint)
        {
            fromPoint = Transform(fromPoint);
            toPoint = Transform(toPoint);
            m_graphics.DrawLine(this, pen, fromPoint.X, fromPoint.Y, toPoint.X, toPoint.Y);
        }

        /// <summary>
        /// Only the center is mapped; width and height pass through unchanged. With a matrix
        /// scaling by 2 and the rectangle (0, 0, 10, 10), the center (5, 5) becomes (10, 10), and
        /// the target gets (5, 5, 10, 10): a circle of the same size, moved.
        /// </summary>
        public void FillEllipse(QuarinoBrush brush, float x, float y, float w, float h)
        {
            PointF p = Transform(new PointF(x + w / 2, y + h / 2));
            m_graphics.FillEllipse(this, brush, p.X - w / 2, p.Y - h / 2, w, h);
        }

        public void DrawEllipse(Pen pen, float x, float y, float w, float h)
        {
            PointF p = Transform(new PointF(x + w / 2, y + h / 2));
            m_graphics.DrawEllipse(this, pen, p.X - w / 2, p.Y - h / 2, w, h);
        }

        /// <summary>
        /// Unlike DrawEllipse, the whole outline goes through the matrix, so the ellipse grows
        /// with the zoom and turns and skews with it.
        /// </summary>
        public void DrawEllipseTransformed(Pen pen, float x, float y, float w, float h)
        {
            // Flatten turns the curves into line segments so that the mapped outline can be sent
            // as a polygon. The path is disposed afterwards because it holds native resources.
            GraphicsPath path = new GraphicsPath();
            path.AddEllipse(x, y, w, h);
            path.Transform(m_matrix);
            path.Flatten();
            m_graphics.DrawPolygon(this, pen, path.PathPoints);
            path.Dispose();
        }

        /// <summary>
        /// The four corners are mapped and drawn as a polygon, so rotation and skew in the matrix
        /// show up, which a plain rectangle call could not express.
        /// </summary>
        public void DrawRectangle(Pen pen, float x, float y, float w, float h)
        {
            PointF p1 = Transform(new PointF(x, y));
            PointF p2 = Transform(new PointF(x + w, y));
            PointF p3 = Transform(new PointF(x + w, y + h));
            PointF p4 = Transform(new PointF(x, y + h));
            m_graphics.DrawPolygon(this, pen, new PointF[] { p1, p2, p3, p4 });
        }

        public void Clear(object sender, Color c)
        {
            m_graphics.Clear(sender, c);
        }

        public void DrawPolygon(Pen pen, PointF[] ps)
        {
            ps = Transform(ps);
            m_graphics.DrawPolygon(this, pen, ps);
        }

        public void FillPolygon(QuarinoBrush brush, PointF[] ps)
        {
            ps = Transform(ps);
            m_graphics.FillPolygon(this, brush, ps);
        }

      

        public void DrawString(object sender, string text, Font font, QuarinoBrush brush, float x, float y)
        {
            PointF p = Transform(new PointF(x, y));
            m_graphics.DrawString(this, text, font, brush, p.X, p.Y);
        }

        
        public void DrawString(object sender, string text, Font font, QuarinoBrush brush, float x, float y, StringFormat format)
        {
            PointF p = Transform(new PointF(x, y));
            m_graphics.DrawString(this, text, font, brush, p.X, p.Y, format);
        }

        /// <summary>
        /// Maps the rectangle's center and places the text's top-left half the rectangle's size
        /// away from it, so the box stays target-sized like the ellipses. The text itself is not
        /// centered within that box.
        /// </summary>
        public void DrawCenteredString(string text, Font font, QuarinoBrush brush, RectangleF rect)
        {
            PointF p = Transform(new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height / 2));
            m_graphics.DrawString(this, text, font, brush, p.X - rect.Width / 2, p.Y - rect.Height / 2);
        }

        /// <summary>
        /// Saved copies of m_matrix, used by PushTransform and PopTransform.
        /// </summary>
        MatrixStack m_matrixStack = new MatrixStack();

        /// <summary>
        /// toolMatrix is stored, not copied, and every Transform call reads it, so it must not be
        /// null before drawing.
        /// </summary>
        public ToolGraphics(IGraphics graphics, Matrix toolMatrix)
        {
            m_graphics = graphics;
            m_matrix = toolMatrix;
        }

        public void DrawImage(Bitmap bitmap, PointF[] destPoints, RectangleF sourceRectangle, System.Drawing.Imaging.ImageAttributes imgAttributes)
        {
        }

        #region IGraphics Members

        /// <summary>
        /// Instead of mapping points, this multiplies a clone of m_matrix into the target's
        /// transform, draws the image at its unmapped position, then multiplies by the inverse to
        /// cancel the first multiplication. Using a clone keeps Invert from altering m_matrix.
        /// </summary>
        void IGraphics.DrawImage(object sender, Bitmap image, float x, float y)
        {
            Matrix m = m_matrix.Clone();
            m_graphics.MultiplyTransform(sender, m);
            m_graphics.DrawImage(sender, image, x, y);
            m.Invert();
            m_graphics.MultiplyTransform(sender, m);
        }

        public Pen CorrectRelativePen(object sender, Pen p)
        {
            return null;
        }

        public float PenFactor
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        public object Doc
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public bool HighQuality
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        public void FillPolygon(object sender, QuarinoBrush brush, PointF[] points)
        {
        }

        void IGraphics.DrawPolygon(object sender, Pen pen, PointF[] points)
        {
        }

        /// <summary>
        /// Maps the corners like DrawRectangle does, but passes the incoming sender on instead of
        /// the wrapper.
        /// </summary>
        public void DrawRectangle(object sender, Pen pen, float x, float y, float width, float height)
        {

            PointF p1 = Transform(new PointF(x, y));
            PointF p2 = Transform(new PointF(x + width, y));
            PointF p3 = Transform(new PointF(x + width, y + height));
            PointF p4 = Transform(new PointF(x, y + height));
            m_graphics.DrawPolygon(sender, pen, new PointF[] { p1, p2, p3, p4 });
        
        }

        public void FillRectangle(object sender, QuarinoBrush brush, float x, float y, float width, float height)
        {

            PointF p1 = Transform(new PointF(x, y));
            PointF p2 = Transform(new PointF(x + width, y));
            PointF p3 = Transform(new PointF(x + width, y + height));
            PointF p4 = Transform(new PointF(x, y + height));
            m_graphics.FillPolygon(sender, brush, new PointF[] { p1, p2, p3, p4 });
        }

        /// <summary>
        /// Only the top-left corner is mapped; width and height stay in target units, and the
        /// rectangle stays axis-aligned.
        /// </summary>
        public void FillTextRectangle(object sender, QuarinoBrush brush, RectangleF rectangle)
        {
            PointF p = Transform(new PointF(rectangle.X, rectangle.Y));
            m_graphics.FillRectangle(sender, brush, p.X, p.Y, rectangle.Width, rectangle.Height);
        }

        /// <summary>
        /// Keeps the rectangle's size and centers it on the mapped center, in the same way as
        /// FillEllipse and DrawCenteredString.
        /// </summary>
        public void FillCenteredTextRectangle(object sender, QuarinoBrush brush, RectangleF rectangle)
        {
            PointF p = Transform(new PointF(rectangle.X + rectangle.Width / 2, rectangle.Y + rectangle.Height / 2));
            m_graphics.FillRectangle(sender, brush, p.X - rectangle.Width / 2, p.Y - rectangle.Height / 2,
                 rectangle.Width, rectangle.Height);
        }


        /// <summary>
        /// The wrapper's own mapping changes only through SetTransform and PopTransform; these
        /// calls leave it as it is.
        /// </summary>
        public void MultiplyTransform(object sender, Matrix matrix)
        {
        }

        public void TranslateTransform(object sender, float x, float y)
        {
        }

        public void ScaleTransform(object sender, float sx, float sy)
        {
        }

        /// <summary>
        /// Replaces the mapping with the caller's object itself, not a copy.
        /// </summary>
        public void SetTransform(object sender, Matrix matrix)
        {
            m_matrix = matrix;
        }

        /// <summary>
        /// Returns the live matrix, not a copy, so a caller that changes it also changes this
        /// wrapper's mapping.
        /// </summary>
        public Matrix GetTransform(object sender)
        {
            return m_matrix;
        }

        public Region GetClip(object sender)
        {
            return null;
        }

        public int ClipDepth
        {
            get { return 0; }
        }

        public bool BeginRegion(object sender, Region region)
        {
            return false;
        }

        public void EndRegion(object sender)
        {
        }

        void IGraphics.DrawLine(object sender, Pen pen, float x1, float y1, float x2, float y2)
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
            return m_graphics.GetBackBuffer(sender);
        }

        void IGraphics.DrawEllipse(object sender, Pen pen, float x, float y, float width, float height)
        {
        }

        void IGraphics.FillEllipse(object sender, QuarinoBrush brush, float x, float y, float width, float height)
        {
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

        /// <summary>
        /// The points are mapped through a copy and forwarded with the wrapper as sender.
        /// </summary>
        public void DrawLines(object sender, Pen pen, PointF[] ps)
        {
            ps = Transform(ps);
            m_graphics.DrawLines(this, pen, ps);
        }


        



        #endregion

        #region IGraphics Members


        public int GetScreenWidth(object sender)
        {
            return 0;
        }

        public int GetScreenHeight(object sender)
        {
            return 0;
        }

        #endregion

        #region ISystemExporter Members


        public float Time
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        #endregion

        #region IGraphics Members


        public Bitmap GetMask(object sender)
        {
            return null;
        }

        public bool DrawEffects
        {
            get
            {
                return false;
            }
        }

        public Matrix GetScreenTransform(object sender)
        {
            // Asks the wrapped target, passing this wrapper as sender rather than the incoming
            // one.
            Matrix m = m_graphics.GetScreenTransform(this);
            return m;
        }

        #endregion

        #region IGraphics Members


        public void AddTag(object sender, string tag)
        {
            // Tags and filters go to the wrapped target, so visibility is decided by that target's
            // filter state.
            m_graphics.AddTag(sender, tag);
        }

        public void RemoveTag(object sender, string tag)
        {
            m_graphics.RemoveTag(sender, tag);
        }

        public void AddFilter(object sender, string filter, bool inversed)
        {
            m_graphics.AddFilter(sender, filter, inversed);
        }

        public void RemoveFilter(object sender, string filter, bool inversed)
        {
            m_graphics.RemoveFilter(sender, filter, inversed);
        }


        public bool IsVisible(object sender)
        {
            return m_graphics.IsVisible(sender);
        }

        #endregion

        #region IGraphics Members

        public void PushTransform(object sender)
        {
            // Pushes a copy, so a later SetTransform or in-place change to m_matrix does not alter
            // the saved state; PopTransform replaces m_matrix with whatever the stack returns.
            m_matrixStack.PushMatrix(sender, m_matrix.Clone());
        }

        public void PopTransform(object sender)
        {
            m_matrix = m_matrixStack.PopMatrix(sender);
        }

        #endregion

        #region IGraphics Members


        public void DrawMe(IDrawOperation op)
        {
            // The operation draws onto the wrapper, so every call it makes passes through the
            // mapping above before reaching the target.
            op.Draw(this);
        }

        #endregion
    }
}
