/*
 * Finds which drawing operation lies under one point by acting as a graphics target that draws
 * nothing. A caller passes an IDrawOperation to DrawMe, and the operation issues its usual fill
 * and image calls. Each call that covers the point stores its sender in Current, so the last
 * covering operation drawn wins. Every transform change inverts the accumulated matrix and maps
 * the fixed device test point into the current local coordinates, so shapes are tested as given
 * without being transformed. Tag filters and a stack of clip regions gate every hit, and outlines,
 * strings and lines are never tested.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using SvenLib;


namespace IxlaNex
{
    public class TestHitGraphics : IGraphics
    {
        /// <summary>
        /// The point to test, in the coordinates of the target surface; it is set once in the
        /// constructor and never changes.
        /// </summary>
        PointF m_testPoint;
        /// <summary>
        /// The test point mapped into the current local coordinates by the inverse of m_transform.
        /// Every hit test compares against this value, and each transform method rebuilds it.
        /// </summary>
        PointF m_matTestPoint;
        /// <summary>
        /// The last sender whose fill or image covered the point; it stays null if nothing hits.
        /// </summary>
        object m_current = null;
        Matrix m_transform = new Matrix();
        MatrixStack m_matrixStack = new MatrixStack();
        TagFilter m_tagFilter = new TagFilter();
        /// <summary>
        /// Cached result of m_tagFilter.IsVisible(), refreshed after each tag or filter push and
        /// pop so that hit methods need not ask the filter.
        /// </summary>
        bool m_isVisible = true;
        /// <summary>
        /// Holds the enclosing clip regions so that EndRegion can restore them in nesting order.
        /// </summary>
        Stack m_regionStack = new Stack();
        Region m_currentRegion = null;
        /// <summary>
        /// Cached answer to whether the local test point lies in m_currentRegion; it is refreshed
        /// on each region push and pop.
        /// </summary>
        bool m_isPointInsideRegion = true;

        public TestHitGraphics(PointF testPoint, object doc)
        {
            m_testPoint = testPoint;
            // The transform starts as the identity, so the local and device test points start out
            // equal.
            m_matTestPoint = testPoint;

            m_currentRegion = new Region();
            // An infinite region contains every point, so with no clip active every point passes
            // the region check.
            m_currentRegion.MakeInfinite();

            m_doc = doc;
        }

        /// <summary>
        /// Read this after DrawMe returns: it holds the topmost hit sender, or null if nothing was
        /// hit.
        /// </summary>
        public object Current
        {
            get { return m_current; }
        }

        public void Clear(object sender, Color c)
        {

        }
        
        public void DrawImage(Bitmap bitmap, PointF[] destPoints, RectangleF sourceRectangle, System.Drawing.Imaging.ImageAttributes imgAttributes)
        {
        }

        #region IGraphics Members

        /// <summary>
        /// The image is placed with its top-left at (x, y) in local units at one unit per pixel, so
        /// the local test point minus that corner gives the pixel index. The cast truncates, so
        /// test (10.7, 4.2) over an image at (3, 1) reads pixel (7, 3). Any non-zero alpha counts
        /// as a hit, so fully transparent pixels leave an earlier hit in Current.
        /// </summary>
        void IGraphics.DrawImage(object sender, Bitmap image, float x, float y)
        {
            if (!m_isVisible)
            {
                return;
            }
            if (!m_isPointInsideRegion)
            {
                return;
            }

            if (image != null)
            {
                if (sender is IDrawOperation)
                {
                    int imgX = (int)(m_matTestPoint.X - x);
                    int imgY = (int)(m_matTestPoint.Y - y);
                    if (imgX >= 0 &&
                        imgY >= 0 &&
                        imgX < image.Width &&
                        imgY < image.Height)
                    {
                      if (image.GetPixel(imgX, imgY).A > 0)
                        {
                            m_current = sender;
                        }
                    }
                }
            }
        }

        public Pen CorrectRelativePen(object sender, Pen p)
        {
            return p;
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

        object m_doc = null;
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

        /// <summary>
        /// Only senders that are IDrawOperation can become Current. The polygon is tested with
        /// Vecmath.IsInside against the local test point, and FillPath routes each of its polygons
        /// through here as well.
        /// </summary>
        public void FillPolygon(object sender, QuarinoBrush brush, PointF[] points)
        {
            if (!m_isVisible)
            {
                return;
            }            
            if (!m_isPointInsideRegion)
            {
                return;
            }
            
            if (sender is IDrawOperation)
            {
                if (Vecmath.IsInside(m_matTestPoint, points))
                {
                    m_current = sender;
                }
            }
        }

        /// <summary>
        /// Outline calls record nothing, so only filled shapes and images can be picked.
        /// </summary>
        public void DrawPolygon(object sender, Pen pen, PointF[] points)
        {
        }

        public void DrawRectangle(object sender, Pen pen, float x, float y, float width, float height)
        {
        }

        public void FillRectangle(object sender, QuarinoBrush brush, float x, float y, float width, float height)
        {
            if (!m_isVisible)
            {
                return;
            }
            if (!m_isPointInsideRegion)
            {
                return;
            }

            if (sender is IDrawOperation)
            {
                if (Utils.HitTest(m_matTestPoint.X, m_matTestPoint.Y, new RectangleF(x, y, width, height)))
                {
                    m_current = sender;
                }
            }
           
        }

        /// <summary>
        /// Saves a copy rather than the live matrix, because later Translate, Scale, Rotate and
        /// Multiply calls change m_transform in place.
        /// </summary>
        public void PushTransform(object sender)
        {
            m_matrixStack.PushMatrix(sender, m_transform.Clone());
        }

        /// <summary>
        /// Restores the saved matrix and then rebuilds the local test point. Without that step,
        /// hits after the pop would still be tested in the inner scope's coordinates.
        /// </summary>
        public void PopTransform(object sender)
        {
            m_transform = m_matrixStack.PopMatrix(sender);

            Matrix m = m_transform.Clone();
            m.Invert();
            PointF[] pts = new PointF[] { m_testPoint };
            m.TransformPoints(pts);
            m_matTestPoint = pts[0];
        }

        /// <summary>
        /// Matrix.Multiply prepends by default, so the new matrix applies to local points before
        /// the existing transform. After each change the transform is cloned and inverted to carry
        /// the device point back into local space; with only Translate(10, 20) applied, test point
        /// (15, 25) becomes local (5, 5).
        /// </summary>
        public void MultiplyTransform(object sender, Matrix matrix)
        {
            m_transform.Multiply(matrix);

            Matrix m = m_transform.Clone();
            m.Invert();
            PointF[] pts = new PointF[] { m_testPoint };
            m.TransformPoints(pts);
            m_matTestPoint = pts[0];
        }

        public void TranslateTransform(object sender, float x, float y)
        {
            m_transform.Translate(x, y);

            Matrix m = m_transform.Clone();
            m.Invert();
            PointF[] pts = new PointF[] { m_testPoint };
            m.TransformPoints(pts);
            m_matTestPoint = pts[0];
        }

        public void ScaleTransform(object sender, float sx, float sy)
        {
            m_transform.Scale(sx, sy);

            Matrix m = m_transform.Clone();
            m.Invert();
            PointF[] pts = new PointF[] { m_testPoint };
            m.TransformPoints(pts);
            m_matTestPoint = pts[0];
        }

        /// <summary>
        /// The caller's matrix is kept by reference, not copied, so later in-place changes made
        /// here also change the caller's object; only the inversion works on a clone.
        /// </summary>
        public void SetTransform(object sender, Matrix matrix)
        {
            m_transform = matrix;

            Matrix m = matrix.Clone();
            m.Invert();
            PointF[] pts = new PointF[] { m_testPoint };
            m.TransformPoints(pts);
            m_matTestPoint = pts[0];
        }

        /// <summary>
        /// Returns a copy so that callers cannot change the matrix from which the local test point
        /// was derived.
        /// </summary>
        public Matrix GetTransform(object sender)
        {
            return m_transform.Clone();
        }

        public Region GetClip(object sender)
        {
            return null;
        }

        public int ClipDepth
        {
            get { return 0; }
        }

        /// <summary>
        /// The region argument is not used; the clip comes from the ClipElement in the sender's
        /// Tag. The new region is the intersection with the enclosing one, so nested clips can only
        /// shrink. Returns true only when a region was pushed; a ClipDrawOperation with a null
        /// Region, or any other sender, pushes nothing.
        /// </summary>
        public bool BeginRegion(object sender, Region region)
        {
            if (sender is ClipDrawOperation)
            {
                // The sender's Tag must be a ClipElement, or this cast throws
                // InvalidCastException.
                ClipElement clip = (ClipElement)(((ClipDrawOperation)sender).Tag);
                if (clip.Region != null)
                {
                    Region region1 = m_currentRegion.Clone();
                    region1.Intersect(clip.Region);
                    m_regionStack.Push(m_currentRegion);
                    m_currentRegion = region1;
                    // The clip is tested with the local point, the same point that the shapes are
                    // tested with.
                    m_isPointInsideRegion = m_currentRegion.IsVisible(m_matTestPoint.X, m_matTestPoint.Y);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Pops unconditionally, so each call must pair with a BeginRegion that returned true;
        /// popping an empty Stack throws InvalidOperationException.
        /// </summary>
        public void EndRegion(object sender)
        {
            m_currentRegion = (Region)m_regionStack.Pop();
            m_isPointInsideRegion = m_currentRegion.IsVisible(m_matTestPoint.X, m_matTestPoint.Y);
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

        /// <summary>
        /// As with the other transform calls, the rotation is prepended and the local test point is
        /// recomputed afterwards.
        /// </summary>
        public void RotateTransform(object sender, float angle)
        {
            // The angle is in degrees and is passed to Matrix.Rotate, which also expects degrees.
            m_transform.Rotate(angle);

            Matrix m = m_transform.Clone();
            m.Invert();
            PointF[] pts = new PointF[] { m_testPoint };
            m.TransformPoints(pts);
            m_matTestPoint = pts[0];
        }

        public void FillClosedCurve(object sender, QuarinoBrush brush, PointF[] points, FillMode fillMode)
        {

            if (!m_isVisible)
            {
                return;
            }
            if (!m_isPointInsideRegion)
            {
                return;
            }

            if (sender is IDrawOperation)
            {
                // Builds the closed cardinal-spline curve through the points with the given fill
                // mode and tests the local point against its region, so the fill mode decides hits
                // in self-overlapping areas.
                GraphicsPath gp = new GraphicsPath(fillMode);
                gp.AddClosedCurve(points);
                Region r = new Region(gp);

                if (r.IsVisible(m_matTestPoint.X, m_matTestPoint.Y))
                {
                    m_current = sender;
                }
            }
        }

        public Bitmap GetBackBuffer(object sender)
        {
            return null;
        }

        public void DrawEllipse(object sender, Pen pen, float x, float y, float width, float height)
        {
        }

        public void FillEllipse(object sender, QuarinoBrush brush, float x, float y, float width, float height)
        {
            if (!m_isVisible)
            {
                return;
            }
            if (!m_isPointInsideRegion)
            {
                return;
            }

            if (sender is IDrawOperation)
            {
                // The ellipse inscribed in the rectangle is tested through a Region, so points in
                // the rectangle's corners miss.
                GraphicsPath path = new GraphicsPath();
                path.AddEllipse(new RectangleF(x, y, width, height));
                Region r = new Region(path);

                if (r.IsVisible(m_matTestPoint.X, m_matTestPoint.Y))
                {
                    m_current = sender;
                }
            }
        }

        void IGraphics.DrawLine(object sender, Pen pen, PointF fromPoint, PointF toPoint)
        {
        }

        public void FillPath(object sender, QuarinoBrush brush, GraphicsPath path)
        {
            if (!m_isVisible)
            {
                return;
            }
            if (!m_isPointInsideRegion)
            {
                return;
            }

            // The path is turned into polygons by CrossLib, and each one is tested through
            // FillPolygon, which repeats the visibility and clip checks. If any single polygon
            // contains the point, the sender becomes Current.
            CrossLib.CrossShape shape = CrossLib.CrossShape.FromTextGraphicsPath(path, true);
            PointF[][] polys = shape.GetPolygons();
            foreach (PointF[] poly in polys)
            {
                FillPolygon(sender, brush, poly);
            }
        }

        public void DrawPath(object sender, Pen pen, GraphicsPath path)
        {
        }

        public void DrawLines(object sender, Pen pen, PointF[] points)
        {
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
            return null;
        }

        #endregion

        #region IGraphics Members


        /// <summary>
        /// Each tag or filter change recomputes the cached visibility. While it is false, every hit
        /// method returns early, so hidden operations are never picked.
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

        #region IGraphics Members


        /// <summary>
        /// Entry point: the operation draws itself onto this object, and its fill and image calls
        /// update Current.
        /// </summary>
        public void DrawMe(IDrawOperation op)
        {
            op.Draw(this);
        }

        #endregion
    }
}
