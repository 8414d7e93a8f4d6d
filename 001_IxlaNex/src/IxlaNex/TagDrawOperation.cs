/*
 * Wraps its children in a named tag. The tag text is added to the graphics before the children
 * draw and removed after, so everything drawn in between carries it. Hit testing ignores the tag
 * and only searches the children.
 */
using System.Drawing.Drawing2D;

namespace IxlaNex {
	public class TagDrawOperation: DrawOperationCollection, IDrawOperation, ITestHit
	{
        private TagElement m_tag = null;
        
        public TagDrawOperation() {
        }

		public override void Draw(IGraphics g)
		{
            // The text is read once so that the add and the later remove use the same string. Null
            // or empty text adds no tag.
            string txt = m_tag.Text;
            if ((txt != null)
                && (txt.Length > 0)) {
                g.AddTag(this, txt);
            }

			foreach (IDrawOperation drawOp in m_children) {
				g.DrawMe(drawOp);
			}

            // Repeating the same condition keeps AddTag and RemoveTag paired.
            if ((txt != null)
                && (txt.Length > 0)) {
                g.RemoveTag(this, txt);
            }
		}

        public IVariable Tag {
            get {
                return m_tag;
            }
            set {
                m_tag = (TagElement) value;
            }
        }

        /// <summary>
        /// Binds the copy to the calculator's variable with the same name and copies each child
        /// recursively.
        /// </summary>
        public IDrawOperation Copy(ExpressionLib.Calculator calc) {
            TagDrawOperation newDrawOp = new TagDrawOperation();
            newDrawOp.Tag = calc[m_tag.Name];
            foreach (IDrawOperation drawOp in m_children) {
                newDrawOp.AddChild(drawOp.Copy(calc));
            }
            return newDrawOp;
        }

        public IDrawOperation TestHit(float x, float y, ref bool exitTest,
            object doc)
        {
            int childCount = m_children.Count;
            // Children are searched last first, matching what is drawn on top. The search returns
            // the first hit, or whatever a child returned once it set exitTest.
            for (int i = childCount - 1; i >= 0; i--) {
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
