/*
 * Wraps its children in a filter keyed by the element's text. When the element is active and the
 * text is not empty, the filter is added to the graphics before the children draw and removed
 * afterwards, with the Inversed flag passed on both times. Hit testing replays Draw on a
 * TestHitGraphics, so the same filtering decides what can be hit.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using AntiGrain;


namespace IxlaNex {
	public class TagFilterDrawOperation: DrawOperationCollection, IDrawOperation, ITestHit {
        private TagFilterElement m_tagFilter = null;
        
        public TagFilterDrawOperation() {
        }

		public override void Draw(IGraphics g)
		{
            string txt = m_tagFilter.Text;
            bool inversed = m_tagFilter.Inversed;
            bool active = m_tagFilter.Active;
            if ((txt != null)
                && (txt.Length > 0)) {
                if (active) {
                    // AddFilter and RemoveFilter receive the same text and inversed values, read
                    // once above, so the two calls stay paired.
                    g.AddFilter(this, txt, inversed);
                }
            }

			foreach (IDrawOperation drawOp in m_children) {
				g.DrawMe(drawOp);
			}

            if ((txt != null)
                && (txt.Length > 0)) {
                if (active) {
                    g.RemoveFilter(this, txt, inversed);
                }
            }
		}

        public IVariable Tag {
            get {
                return m_tagFilter;
            }
            set {
                m_tagFilter = (TagFilterElement) value;
            }
        }

        public IDrawOperation Copy(ExpressionLib.Calculator calc) {
            TagFilterDrawOperation newDrawOp = new TagFilterDrawOperation();
            newDrawOp.Tag = calc[m_tagFilter.Name];
            foreach (IDrawOperation drawOp in m_children) {
                newDrawOp.AddChild(drawOp.Copy(calc));
            }
            return newDrawOp;
        }

        public IDrawOperation TestHit(float x, float y, ref bool exitTest,
            object doc)
        {
            TestHitGraphics hitGraphics = new TestHitGraphics(new PointF(x, y),
                doc);
            // The whole subtree is drawn into the hit graphics at (x, y), and whatever it records
            // as Current is the hit.
            this.Draw(hitGraphics);
            if (hitGraphics.Current != null) {
                // A hit also tells the calling operations to stop searching.
                exitTest = true;
            }
            return (IDrawOperation) hitGraphics.Current;
        }
	}
}
