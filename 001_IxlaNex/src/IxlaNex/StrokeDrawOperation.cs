/*
 * Places copies of its children along a curve given by the stroke element's points; with no
 * children, the element draws itself instead. The parameter range from StartParam to EndParam is
 * split into Resolution segments. The midpoint of each segment becomes the origin for one set of
 * children, which can also be turned to follow the segment's direction. TestHit rebuilds the same
 * per-segment transform, inverts it and tests the mapped point against the children, so Draw and
 * TestHit must be changed together.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using AntiGrain;
using SvenLib;


namespace IxlaNex {
	public class StrokeDrawOperation: DrawOperationCollection, IDrawOperation, ITestHit {
		private StrokeElement m_stroke = null;

		/// <summary>
		/// Binds the copy to the calculator's variable with the stroke's name and copies each child
		/// recursively.
		/// </summary>
		public IDrawOperation Copy(ExpressionLib.Calculator calc) {
            StrokeDrawOperation newDrawOp = new StrokeDrawOperation();
            newDrawOp.Tag = calc[m_stroke.Name];
            foreach (IDrawOperation drawOp in m_children) {
                newDrawOp.AddChild(drawOp.Copy(calc));
            }
            return newDrawOp;
        }

        public IVariable Tag {
            get {
                return m_stroke;
            }
            set {
                m_stroke = (StrokeElement) value;
            }
        }

        public StrokeElement Stroke {
            get {
                return m_stroke;
            }
            set {
                m_stroke = value;
            }
        }

        public override void Draw(IGraphics g)
        {
            // With no children, the element renders the stroke itself and the transform is left
            // untouched.
            if (m_children.Count == 0) {
                m_stroke.Draw(g, this);
                return;
            }
            Matrix baseMatrix = g.GetTransform(this);
            // A null current transform is treated as identity, so addMatrix is always a usable
            // starting point.
            Matrix addMatrix = baseMatrix == null ? new Matrix() : baseMatrix.Clone();

            int n = m_stroke.Points.Count;
            PointCollection points = m_stroke.Points;
            int resolution = m_stroke.Resolution;
            float from = m_stroke.StartParam;
            float to = m_stroke.EndParam;
            bool rotChildren = m_stroke.RotateChildren;
            Pen pen = m_stroke.Pen;

            // With fewer than two points, no segments are produced and nothing is drawn, but the
            // transform is still restored at the end.
            if (n > 1) {
                // Compute current point
                PointF p0 = StrokeElement.ComputePoint(points, m_stroke.StartParam);

                // For example, Resolution 4 with StartParam 0 and EndParam 1 samples 0.25, 0.5,
                // 0.75 and 1 after the start, giving four segments and four sets of children. A
                // Resolution of zero or less skips the loop.
                for (int i = 1; i <= resolution; i++) {
                    PointF p1 = StrokeElement.ComputePoint(points, (float)i / (float)resolution
                        * (to - from) + from);
                    // Despite its name, this is the midpoint of the segment from p0 to p1.
                    PointF topLeft = new PointF(p0.X + (p1.X - p0.X) / 2.0f,
                        p0.Y + (p1.Y - p0.Y) / 2.0f);

                    // A clone is installed so the translate and rotate below change the clone and
                    // not addMatrix, which is put back after the children draw.
                    g.SetTransform(this, addMatrix.Clone());
                    g.TranslateTransform(this, topLeft.X, topLeft.Y);
                    if (rotChildren) {
                        float angle = Vecmath.Angle(new PointF(p1.X - p0.X, p1.Y - p0.Y));
                        // The segment angle is converted from radians to degrees for
                        // RotateTransform.
                        g.RotateTransform(this, (float)(angle * 180.0 / Math.PI));
                    }

                    foreach (IDrawOperation drawOp in m_children) {
                        g.DrawMe(drawOp);
                    }
                    g.SetTransform(this, addMatrix);

                    // The end of this segment becomes the start of the next one.
                    p0 = p1;
                }
            }

            // Restores the transform the caller had before the stroke drew.
            g.SetTransform(this, baseMatrix);
        }

        public IDrawOperation TestHit(float x, float y, ref bool exitTest,
            object doc)
        {
            // With no children, nothing can be hit.
            if (m_children.Count == 0)
                return null;

            int n = m_stroke.Points.Count;
            PointCollection points = m_stroke.Points;
            int resolution = m_stroke.Resolution;
            float from = m_stroke.StartParam;
            float to = m_stroke.EndParam;
            bool rotChildren = m_stroke.RotateChildren;
            Pen pen = m_stroke.Pen;

            Matrix matrix = new Matrix();

            if (n > 1) {
                // Compute current point
                PointF p0 = StrokeElement.ComputePoint(points, m_stroke.StartParam);

                for (int i = 1; i <= resolution; i++) {
                    PointF p1 = StrokeElement.ComputePoint(points, (float)i / (float)resolution
                        * (to - from) + from);
                    PointF topLeft = new PointF(p0.X + (p1.X - p0.X) / 2.0f,
                        p0.Y + (p1.Y - p0.Y) / 2.0f);

                    // A fresh matrix for each segment holds the same translate and rotate that
                    // Draw applies.
                    matrix = new Matrix();
                    matrix.Translate(topLeft.X, topLeft.Y);

                    if (rotChildren) {
                        float angle = Vecmath.Angle(new PointF(p1.X - p0.X, p1.Y - p0.Y));
                        matrix.Rotate((float)(angle * 180.0 / Math.PI));
                    }

                    PointF[] pts = new PointF[] {
                        new PointF(x, y) 
                    };
                    // Inverting maps the test point from the parent's space into the children's
                    // local space for this segment.
                    matrix.Invert();
                    matrix.TransformPoints(pts);
                    int childCount = m_children.Count;
                    // Children are tested last to first, the reverse of drawing order, so the one
                    // drawn on top is found first. The first hit or a set exitTest ends the
                    // search.
                    for (int j = childCount - 1; j >= 0; j--) {
                        IDrawOperation drawOp = (IDrawOperation) m_children[j];
                        if (drawOp is ITestHit) {
                            IDrawOperation me = ((ITestHit)drawOp).TestHit(pts[0].X,
                                pts[0].Y, ref exitTest, doc);
                            if (exitTest) {
                                return me;
                            }
                            if (me != null) {
                                return me;
                            }
                        }
                    }
                    p0 = p1;
                }
            }

            return null;
        }
	}
}
