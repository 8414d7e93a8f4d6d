/*
 * Draws its children several times around the current origin, each copy turned one further equal
 * step, so that one child becomes a rotational pattern. Hit testing walks the same steps to map a
 * point into each copy. The number of copies and the turning direction come from the bound revolve
 * element, which must be set through Tag or Revolve before Draw, TestHit or Copy run. Drawing goes
 * through a TransformGraphics wrapper whose base transform is replaced for each copy.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace IxlaNex {
    public class RevolveDrawOperation: DrawOperationCollection, IDrawOperation, ITestHit {
        private RevolveElement m_revolve = null;

        /// <summary>
        /// Builds a fresh operation bound to the calculator's variable with the same name, then
        /// copies each child recursively with that calculator.
        /// </summary>
        public IDrawOperation Copy(ExpressionLib.Calculator calc) {
            RevolveDrawOperation newDrawOp = new RevolveDrawOperation();
            newDrawOp.Tag = calc[m_revolve.Name];
            foreach (IDrawOperation drawOp in m_children) {
                newDrawOp.AddChild(drawOp.Copy(calc));
            }
            return newDrawOp;
        }

        public IVariable Tag {
            get {
                return m_revolve;
            }
            set {
                // The cast throws if the value is not a RevolveElement.
                m_revolve = (RevolveElement) value;
            }
        }

        public RevolveElement Revolve {
            get {
                return m_revolve;
            }
            set {
                m_revolve = value;
            }
        }

        public override void Draw(IGraphics g)
        {
            if (m_children.Count == 0)
                return;

            Matrix baseMatrix = g.GetTransform(this);
            Matrix addMatrix = g.GetTransform(this).Clone();
            Matrix rotMatrix = new Matrix();

            // Direction 1 turns by a positive angle, and any other value turns the opposite way.
            // With Items 4, each step is 90 degrees, so the copies sit at 0, 90, 180 and 270.
            if (m_revolve.Direction == 1) {
                rotMatrix.Rotate(360.0f / m_revolve.Items);
            }
            else {
                rotMatrix.Rotate(-360.0f / m_revolve.Items);
            }
            
            TransformGraphics tg = new TransformGraphics(g, baseMatrix, g.PenFactor);

            for (int i = 0; i < m_revolve.Items; i++) {
                tg.SetBaseTransform(addMatrix);
                foreach (IDrawOperation drawOp in m_children) {
                    tg.DrawMe(drawOp);
                }
                // Resets the transform stored for this operation, so the next copy starts again
                // from the unrotated base.
                tg.SetTransform(this, baseMatrix);

                // Multiply prepends by default, so the rotation acts in the children's local space
                // before the base transform. After i passes, addMatrix holds i steps.
                addMatrix.Multiply(rotMatrix);
            }
            g.SetTransform(this, baseMatrix);
        }

        public IDrawOperation TestHit(float x, float y, ref bool exitTest,
            object doc)
        {
            if (m_children.Count == 0)
                return null;

            Matrix baseMatrix = new Matrix();
            Matrix rotMatrix = new Matrix();

            if (m_revolve.Direction == 1) {
                rotMatrix.Rotate(360.0f / m_revolve.Items);
            }
            else {
                rotMatrix.Rotate(-360.0f / m_revolve.Items);
            }
            for (int i = 0; i < m_revolve.Items; i++) {
                PointF[] pts = new PointF[] {
                    new PointF(x, y) 
                };
                // Each pass maps the point by the rotation built up so far, starting with none.
                // Children are tested last to first, and the first hit or a set exitTest ends the
                // search.
                baseMatrix.TransformPoints(pts);
                int childCount = m_children.Count;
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
                baseMatrix.Multiply(rotMatrix);
            }
            return null;
        }
    }
}
