/*
 * Groups draw operations under a layer element. Drawing hands each child to the graphics in list
 * order and leaves the transform unchanged. A point test passes the coordinates unchanged to the
 * collection's child search.
 */
namespace IxlaNex
{
	/// <summary>
	/// Draws the children of a layer in order.
	/// </summary>
	public class LayerDrawOperation : DrawOperationCollection, IDrawOperation, ITestHit
	{
		private LayerElement m_layer;

		public LayerElement Layer
		{
			get { return m_layer; }
			set { m_layer = value; }
		}

		public IVariable Tag
		{
			get { return m_layer; }
			set { m_layer = (LayerElement)value; }
		}

		public IDrawOperation Copy(ExpressionLib.Calculator calc)
		{
			LayerDrawOperation op = new LayerDrawOperation();
			// The copy finds its layer by name in the given calculator rather than reusing
			// m_layer.
			op.Tag = calc[m_layer.Name];
			foreach (IDrawOperation drawOp in m_children)
			{
				op.AddChild(drawOp.Copy(calc));
			}
			return op;
		}

		public override void Draw(IGraphics g)
		{
			foreach (IDrawOperation drawOp in m_children)
			{
				g.DrawMe(drawOp);
			}
		}

		public IDrawOperation TestHit(float x, float y, ref bool exitTest, object doc)
		{
			return TestHitChildren(x, y, ref exitTest, doc);
		}
	}
}
