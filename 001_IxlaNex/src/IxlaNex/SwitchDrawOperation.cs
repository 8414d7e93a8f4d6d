/*
 * Draws and hit-tests exactly one of its children, chosen by the switch element's ShowIndex, so
 * the element selects among alternatives. With no children or no bound element, both Draw and
 * TestHit do nothing.
 */
using System;

namespace IxlaNex {
    public class SwitchDrawOperation: DrawOperationCollection, IDrawOperation, ITestHit, ISubDrawOperationDepending {
        private SwitchElement m_switch = null;

        public SwitchElement Switch {
            get {
                return m_switch;
            }
            set {
                m_switch = value;
            }
        }

        public IDrawOperation Copy(ExpressionLib.Calculator calc) {
            SwitchDrawOperation newDrawOp = new SwitchDrawOperation();
            // The copy is bound to the calculator's variable with the same name, and children are
            // copied recursively.
            newDrawOp.Tag = calc[m_switch.Name];
            foreach (IDrawOperation drawOp in m_children) {
                newDrawOp.AddChild(drawOp.Copy(calc));
            }
            return newDrawOp;
        }

        public override void Draw(IGraphics g) {
            if ((m_children.Count == 0) || (m_switch == null))
                return;
            // The remainder keeps the index in range, and Abs folds negative values back in. With
            // 3 children, ShowIndex 7 picks 1; ShowIndex -5 gives -2, which becomes 2.
            int showIndex = Math.Abs(m_switch.ShowIndex % m_children.Count);
            g.DrawMe((IDrawOperation) m_children[showIndex]);
        }

        public IVariable Tag {
            get {
                return m_switch;
            }
            set {
                m_switch = (SwitchElement) value;
            }
        }

        public IDrawOperation TestHit(float x, float y, ref bool exitTest,
            object doc)
        {
            if ((m_children.Count == 0) || (m_switch == null))
                return null;

            int showIndex = Math.Abs(m_switch.ShowIndex % m_children.Count);
            IDrawOperation drawOp = (IDrawOperation) m_children[showIndex];
            // A chosen child that cannot be hit-tested gives no hit.
            if (drawOp is ITestHit) {
                return ((ITestHit) drawOp).TestHit(x, y, ref exitTest, doc);
            }
            return null;
        }
    }
}
