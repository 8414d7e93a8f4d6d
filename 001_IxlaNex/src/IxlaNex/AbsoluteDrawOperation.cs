namespace IxlaNex
{
	/// <summary>
	/// While its absolute element is set, draws its children in screen space (the graphics'
	/// screen transform) instead of the transform of the groups around it.
	/// </summary>
	public class AbsoluteDrawOperation : DrawOperationCollection, IDrawOperation, ITestHit
	{
		private AbsoluteElement m_absolute;

		public IVariable Tag
		{
			get { return m_absolute; }
			set { m_absolute = (AbsoluteElement)value; }
		}

		public IDrawOperation Copy(ExpressionLib.Calculator calc)
		{
			AbsoluteDrawOperation op = new AbsoluteDrawOperation();
			op.Tag = calc[m_absolute.Name];
			foreach (IDrawOperation drawOp in m_children)
			{
				op.AddChild(drawOp.Copy(calc));
			}
			return op;
		}

		public override void Draw(IGraphics g)
		{
			System.Drawing.Drawing2D.Matrix baseMatrix = g.GetTransform(this);
			if (m_absolute.Absolute)
				g.SetTransform(this, g.GetScreenTransform(this).Clone());
			foreach (IDrawOperation drawOp in m_children)
			{
				g.DrawMe(drawOp);
			}
			g.SetTransform(this, baseMatrix);
		}

		public IDrawOperation TestHit(float x, float y, ref bool exitTest, object doc)
		{
			return TestHitChildren(x, y, ref exitTest, doc);
		}
	}
}
