namespace IxlaNex
{
	/// <summary>
	/// Draws its children through a skew graphics that maps the skew element's source rectangle
	/// onto its four corners.
	/// </summary>
	public class SkewDrawOperation : DrawOperationCollection, IDrawOperation, ITestHit
	{
		private SkewElement m_skew;

		public SkewElement Skew
		{
			get { return m_skew; }
			set { m_skew = value; }
		}

		public IVariable Tag
		{
			get { return m_skew; }
			set { m_skew = (SkewElement)value; }
		}

		public IDrawOperation Copy(ExpressionLib.Calculator calc)
		{
			SkewDrawOperation op = new SkewDrawOperation();
			op.Tag = calc[m_skew.Name];
			foreach (IDrawOperation drawOp in m_children)
			{
				op.AddChild(drawOp.Copy(calc));
			}
			return op;
		}

		public override void Draw(IGraphics g)
		{
			System.Drawing.Drawing2D.Matrix baseMatrix = g.GetTransform(this);
			System.Drawing.PointF[] corners = new System.Drawing.PointF[] { m_skew.Pos1, m_skew.Pos2, m_skew.Pos3, m_skew.Pos4 };
			SkewGraphics skewGraphics = new SkewGraphics(g, g is SwfGraphics, corners, m_skew.SourceRectangle,
				g.GetTransform(this), m_skew.DrawMode, g.PenFactor, g.Time, g.GetScreenTransform(this), g.Doc);
			foreach (IDrawOperation drawOp in m_children)
			{
				skewGraphics.DrawMe(drawOp);
			}
			g.SetTransform(this, baseMatrix);
		}

		/// <summary>
		/// Children are tested in the source rectangle's space, before the skew.
		/// </summary>
		public IDrawOperation TestHit(float x, float y, ref bool exitTest, object doc)
		{
			return TestHitChildren(x, y, ref exitTest, doc);
		}
	}
}
