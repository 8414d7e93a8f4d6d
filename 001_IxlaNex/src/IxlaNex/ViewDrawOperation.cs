/*
 * Groups children under a view element. Drawing paints the children in order, and hit testing
 * searches them from last to first; neither path reads anything from the element itself.
 */
using System.Drawing.Drawing2D;
using AntiGrain;

namespace IxlaNex {
    public class ViewDrawOperation: DrawOperationCollection, IDrawOperation, ITestHit {
        private ViewElement m_view;

        public ViewElement View {
            get {
                return m_view;
            }
            set {
                m_view = value;
            }
        }

        public IDrawOperation Copy(ExpressionLib.Calculator calc) {
            ViewDrawOperation newDrawOp = new ViewDrawOperation();
            // The copy is bound to the calculator's variable with the view's name. Children are
            // copied recursively and added straight to its child list.
            newDrawOp.Tag = calc[m_view.Name];
            foreach (IDrawOperation drawOp in m_children) {
                newDrawOp.m_children.Add(drawOp.Copy(calc));
            }            
            return newDrawOp;
        }

        public override void Draw(IGraphics g) {
            foreach (IDrawOperation drawOp in m_children) {
				g.DrawMe(drawOp);
			}
        }

        public IVariable Tag {
            get {
                return m_view;
            }
            set {
                m_view = (ViewElement) value;
            }
        }

        public IDrawOperation TestHit(float x, float y, ref bool exitTest,
                object doc) {
            int childCount = m_children.Count;
            // Walking backwards tests the child drawn last, which is on top, first. The first
            // non-null result is returned, and if a child sets exitTest its result is returned at
            // once, even if it is null.
            for (int i = childCount - 1; i >= 0; i += -1) {
                IDrawOperation drawOp = (IDrawOperation) m_children[i];
                if (drawOp is ITestHit) {
                    IDrawOperation op = ((ITestHit) drawOp).TestHit(x, y,
                        ref exitTest, doc);
                    if (exitTest) {
                        return op;
                    }
                    if (op != null) {
                        return op;
                    }
                }
            }
            return null;
        }
    }
}
