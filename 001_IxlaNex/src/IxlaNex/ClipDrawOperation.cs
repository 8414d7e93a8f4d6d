namespace IxlaNex
{
	/// <summary>
	/// Draws its children clipped to the region of its clip element.
	/// </summary>
	public class ClipDrawOperation : DrawOperationCollection, IDrawOperation, ITestHit
	{
		private ClipElement m_clip;

		public ClipElement Clip
		{
			get { return m_clip; }
			set { m_clip = value; }
		}

		public IVariable Tag
		{
			get { return m_clip; }
			set { m_clip = (ClipElement)value; }
		}

		public IDrawOperation Copy(ExpressionLib.Calculator calc)
		{
			ClipDrawOperation op = new ClipDrawOperation();
			op.Tag = calc[m_clip.Name];
			foreach (IDrawOperation drawOp in m_children)
			{
				op.AddChild(drawOp.Copy(calc));
			}
			return op;
		}

		/// <summary>
		/// The graphics decides whether it can clip (BeginRegion returns false when it cannot);
		/// the children are drawn either way, unclipped while the region is not set.
		/// </summary>
		public override void Draw(IGraphics g)
		{
			bool clipped = m_clip.Region != null && g.BeginRegion(this, m_clip.Region);
			foreach (IDrawOperation drawOp in m_children)
			{
				g.DrawMe(drawOp);
			}
			if (clipped)
				g.EndRegion(this);
		}

		/// <summary>
		/// A point outside the region hits none of the children.
		/// </summary>
		public IDrawOperation TestHit(float x, float y, ref bool exitTest, object doc)
		{
			if (m_clip.Region != null && !m_clip.Region.IsVisible(x, y))
				return null;
			return TestHitChildren(x, y, ref exitTest, doc);
		}
	}
}
