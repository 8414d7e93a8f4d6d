namespace IxlaNex
{
	/// <summary>
	/// Draws its children through a recursive graphics, which draws this whole group again in
	/// place of each drawing of the element's ReplaceVariable, as deep as its Iterations.
	/// </summary>
	public class RecursiveDrawOperation : DrawOperationCollection, IDrawOperation, ITestHit
	{
		private RecursiveElement m_recursive;

		public IVariable Tag
		{
			get { return m_recursive; }
			set { m_recursive = (RecursiveElement)value; }
		}

		public IDrawOperation Copy(ExpressionLib.Calculator calc)
		{
			RecursiveDrawOperation op = new RecursiveDrawOperation();
			op.Tag = calc[m_recursive.Name];
			foreach (IDrawOperation drawOp in m_children)
			{
				op.AddChild(drawOp.Copy(calc));
			}
			return op;
		}

		/// <summary>
		/// Called again by the recursive graphics for each deeper level; then the children go
		/// through that same graphics.
		/// </summary>
		public override void Draw(IGraphics g)
		{
			RecursiveGraphics recursive = g as RecursiveGraphics;
			if (recursive == null || !object.ReferenceEquals(recursive.DrawOperation, this))
			{
				recursive = new RecursiveGraphics(g, m_recursive.ReplaceVariable, this, m_recursive.Iterations,
					m_recursive.Region, m_recursive.Climb);
			}
			foreach (IDrawOperation drawOp in m_children)
			{
				recursive.DrawMe(drawOp);
			}
		}

		/// <summary>
		/// Only the first level is hit tested.
		/// </summary>
		public IDrawOperation TestHit(float x, float y, ref bool exitTest, object doc)
		{
			return TestHitChildren(x, y, ref exitTest, doc);
		}
	}
}
