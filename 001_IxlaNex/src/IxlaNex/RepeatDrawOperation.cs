using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace IxlaNex
{
	/// <summary>
	/// Draws its children Items times; each copy is moved, turned and scaled by the repeat
	/// element's step once more than the copy before, the first one not at all.
	/// </summary>
	public class RepeatDrawOperation : DrawOperationCollection, IDrawOperation, ITestHit
	{
		private RepeatElement m_repeat;

		public RepeatElement Repeat
		{
			get { return m_repeat; }
			set { m_repeat = value; }
		}

		public IVariable Tag
		{
			get { return m_repeat; }
			set { m_repeat = (RepeatElement)value; }
		}

		public IDrawOperation Copy(ExpressionLib.Calculator calc)
		{
			RepeatDrawOperation op = new RepeatDrawOperation();
			op.Tag = calc[m_repeat.Name];
			foreach (IDrawOperation drawOp in m_children)
			{
				op.AddChild(drawOp.Copy(calc));
			}
			return op;
		}

		private Matrix Step()
		{
			Matrix step = new Matrix();
			step.Translate(m_repeat.Offset.X, m_repeat.Offset.Y);
			step.Rotate((float)(m_repeat.Rotate * 180.0 / Math.PI));
			step.Scale(m_repeat.Scale.X, m_repeat.Scale.Y);
			return step;
		}

		public override void Draw(IGraphics g)
		{
			Matrix baseMatrix = g.GetTransform(this);
			Matrix current = baseMatrix.Clone();
			Matrix step = Step();
			for (int i = 0; i < m_repeat.Items; i++)
			{
				g.SetTransform(this, current.Clone());
				foreach (IDrawOperation drawOp in m_children)
				{
					g.DrawMe(drawOp);
				}
				current.Multiply(step);
			}
			g.SetTransform(this, baseMatrix);
		}

		/// <summary>
		/// The point is taken into each copy's space in turn; the last copy, drawn on top, is
		/// tried first.
		/// </summary>
		public IDrawOperation TestHit(float x, float y, ref bool exitTest, object doc)
		{
			Matrix step = Step();
			Matrix[] copies = new Matrix[Math.Max(m_repeat.Items, 0)];
			Matrix current = new Matrix();
			for (int i = 0; i < copies.Length; i++)
			{
				copies[i] = current.Clone();
				current.Multiply(step);
			}
			for (int i = copies.Length - 1; i >= 0; i--)
			{
				if (!copies[i].IsInvertible)
					continue;
				copies[i].Invert();
				PointF[] pts = new PointF[] { new PointF(x, y) };
				copies[i].TransformPoints(pts);
				IDrawOperation hit = TestHitChildren(pts[0].X, pts[0].Y, ref exitTest, doc);
				if (exitTest || hit != null)
					return hit;
			}
			return null;
		}
	}
}
