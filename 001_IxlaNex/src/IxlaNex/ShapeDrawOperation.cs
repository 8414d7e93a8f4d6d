/*
 * Draw operation that pairs one I2DDraw shape with nested operations. Draw paints the shape first.
 * When there are children, it asks the document's calculator for the shape's region and clips the
 * children to it when the graphics accepts that region. TestHit checks the children before the
 * shape.
 */
using System.Drawing;

namespace IxlaNex
{
	/// <summary>
	/// Draws one shape element; children, if any, are drawn after it inside the shape's region
	/// (the document's Region(name) expression).
	/// </summary>
	public class ShapeDrawOperation : DrawOperationCollection, IDrawOperation, ITestHit
	{
		private I2DDraw m_shape;

		public I2DDraw Shape
		{
			get { return m_shape; }
			set { m_shape = value; }
		}

		public IVariable Tag
		{
			get { return (IVariable)m_shape; }
			set { m_shape = (I2DDraw)value; }
		}

		public IDrawOperation Copy(ExpressionLib.Calculator calc)
		{
			ShapeDrawOperation op = new ShapeDrawOperation();
			// Rebinds to the variable of the same name in the given calculator, so the copy draws
			// that calculator's shape. Children are copied recursively.
			op.Tag = calc[Tag.Name];
			foreach (IDrawOperation drawOp in m_children)
			{
				op.AddChild(drawOp.Copy(calc));
			}
			return op;
		}

		public override void Draw(IGraphics g)
		{
			m_shape.Draw(g, this);
			if (m_children.Count == 0)
				return;

			Region region = null;
			QuarinoDocument doc = g.Doc as QuarinoDocument;
			if (doc != null)
			{
				try
				{
					region = doc.Calculator.Compute("Region(" + Tag.Name + ")") as Region;
				}
				catch (ExpressionLib.ExpressionException)
				{
					region = null;
				}
			}
			// EndRegion is called only when BeginRegion returned true, which keeps the two calls
			// paired.
			bool clipped = region != null && g.BeginRegion(this, region);
			foreach (IDrawOperation drawOp in m_children)
			{
				g.DrawMe(drawOp);
			}
			if (clipped)
				g.EndRegion(this);
		}

		public IDrawOperation TestHit(float x, float y, ref bool exitTest, object doc)
		{
			// Children are tested first, so a hit on a child wins. An exitTest set by a child also
			// stops before the shape is tested.
			IDrawOperation hit = TestHitChildren(x, y, ref exitTest, doc);
			if (exitTest || hit != null)
				return hit;
			IElementTestHit shape = m_shape as IElementTestHit;
			if (shape != null && shape.TestHit(x, y, ref exitTest))
				return this;
			return null;
		}
	}
}
