/*
 * Draws its children in an order set by per-child Z values from the element, and hit-tests them in
 * the reverse order. The child with the highest Z is therefore painted last and found first. The
 * class is its own comparer: each sort finds a child's position in the child list and reads the Z
 * value stored at that position. Sorting happens on every Draw and TestHit, so changes to the Z
 * values take effect on the next call.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing.Drawing2D;


namespace IxlaNex {
	public class ZOrderDrawOperation: DrawOperationCollection, ITestHit, IDrawOperation, IComparer, ISubDrawOperationDepending {
		private ZOrderElement m_zorder = null;

		public IVariable Tag {
			get {
				return m_zorder;
			}
			set {
				m_zorder = (ZOrderElement) value;
			}
		}

		public ZOrderElement ZOrder {
			get {
				return m_zorder;
			}
			set {
				m_zorder = value;
			}
		}

		/// <summary>
		/// Binds the copy to the calculator's variable with the same name and copies each child
		/// recursively.
		/// </summary>
		public IDrawOperation Copy(ExpressionLib.Calculator calc) {
			ZOrderDrawOperation newDrawOp = new ZOrderDrawOperation();
			newDrawOp.Tag = calc[m_zorder.Name];
			foreach (IDrawOperation drawOp in m_children) {
				newDrawOp.AddChild(drawOp.Copy(calc));
			}
			return newDrawOp;
		}

        public IDrawOperation TestHit(float x, float y, ref bool exitTest,
            object doc) {
            IDrawOperation[] children = GetChildren();
            // The array is sorted ascending by Z, so walking it from the end tests the top-most
            // child first.
            Array.Sort(children, this);
            int childCount = children.Length;
            for (int i = childCount - 1; i >= 0; i--) {
                IDrawOperation drawOp = children[i];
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

        public override void Draw(IGraphics g) {
            IDrawOperation[] children = GetChildren();
            Array.Sort(children, this);
            foreach (IDrawOperation drawOp in children) {
                g.DrawMe(drawOp);
			}
		}

        /// <summary>
        /// For example, with Z values 2, 0, 1 for children A, B, C, the sorted order is B, C, A.
        /// Equal Z values, or a child whose index has no Z value, fall back to list position, so
        /// ties always sort the same way.
        /// </summary>
        public int Compare(object x, object y) {
            if ((x is IDrawOperation) && (y is IDrawOperation)) {
                int xi;
                int yi;
                xi = m_children.IndexOf(x);
                yi = m_children.IndexOf(y);

                if ((xi < m_zorder.ZValues.Count) 
                    && (yi < m_zorder.ZValues.Count)) {
                    float xf = m_zorder.ZValues[xi];
                    float yf = m_zorder.ZValues[yi];

                    if (xf < yf)
                        return -1;
                    if (xf > yf)
                        return 1;
                }
                if (xi < yi)
                    return -1;
                if (xi > yi)
                    return 1;
                return 0;
            }
            // Objects that are not draw operations compare as equal.
            return 0;
        }
	}
}
