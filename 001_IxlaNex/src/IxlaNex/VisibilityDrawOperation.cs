/*
 * Shows or hides all of its children according to the element's Visible flag. When hidden, nothing
 * is drawn and nothing can be hit, so the flag controls both paths in the same way. A visibility
 * element must be bound through Tag or Visibility before use.
 */
using System.Drawing.Drawing2D;
using AntiGrain;


namespace IxlaNex {
    public class VisibilityDrawOperation: DrawOperationCollection, IDrawOperation, ITestHit {
        private VisibilityElement m_visibility = null;

        public VisibilityElement Visibility {
            get {
                return m_visibility;
            }
            set {
                m_visibility = value;
            }
        }

        public IDrawOperation Copy(ExpressionLib.Calculator calc) {
            VisibilityDrawOperation newDrawOp = new VisibilityDrawOperation();
            // Binds the copy to the calculator's variable with the same name and copies each child
            // recursively.
            newDrawOp.Tag = calc[m_visibility.Name];
            foreach (IDrawOperation drawOp in m_children) {
                newDrawOp.AddChild(drawOp.Copy(calc));
            }
            return newDrawOp;
        }

        public override void Draw(IGraphics g) {
            if (m_visibility.Visible) {
                foreach (IDrawOperation drawOp in m_children) {
                    g.DrawMe(drawOp);
                }
            }
        }

        public IVariable Tag {
            get {
                return m_visibility;
            }
            set {
                m_visibility = (VisibilityElement) value;
            }
        }

        public IDrawOperation TestHit(float x, float y, ref bool exitTest,
            object doc) {
            if (m_visibility.Visible) {
                int childCount = m_children.Count;
                // Children are searched from last to first, so the one drawn on top wins.
                for (int i = childCount - 1; i >= 0; i += -1) {
                    IDrawOperation drawOp = (IDrawOperation)m_children[i];
                    if (drawOp is ITestHit) {
                        IDrawOperation op = ((ITestHit)drawOp).TestHit(x, y,
                            ref exitTest, doc);
                        // A hit is checked before exitTest here. A set exitTest without a hit ends
                        // the search with null rather than with the child's result.
                        if (op != null) {
                            return op;
                        }
                        if (exitTest) {
                            return null;
                        }
                    }
                }
            }
            return null;
        }
    }
}
