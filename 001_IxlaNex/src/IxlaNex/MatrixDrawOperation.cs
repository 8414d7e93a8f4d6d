using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace IxlaNex
{
	/// <summary>
	/// Draws its children in the coordinate system of its matrix element. An empty one raises
	/// DrawEmpty and SelectEmpty, so whoever owns the container (the scene's draw order graph) can
	/// draw and select other figures inside it.
	/// </summary>
	public class MatrixDrawOperation : DrawOperationCollection, IDrawOperation, ITestHit
	{
		public class DrawEmptyEventArgs : EventArgs
		{
			private IGraphics m_graphics;

			public DrawEmptyEventArgs(IGraphics graphics)
			{
				m_graphics = graphics;
			}

			public IGraphics Graphics
			{
				get { return m_graphics; }
			}
		}

		public class SelectEmptyEventArgs : EventArgs
		{
			private bool m_isHitted = false;

			public bool IsHitted
			{
				get { return m_isHitted; }
				set { m_isHitted = value; }
			}
		}

		public delegate void DrawEmptyEventHandler(object sender, DrawEmptyEventArgs evt);
		public delegate void SelectEmptyEventHandler(object sender, SelectEmptyEventArgs evt);

		public event DrawEmptyEventHandler DrawEmpty;
		public event SelectEmptyEventHandler SelectEmpty;

		private MatrixElement m_matrix;

		public MatrixElement Matrix
		{
			get { return m_matrix; }
			set { m_matrix = value; }
		}

		public IVariable Tag
		{
			get { return m_matrix; }
			set { m_matrix = (MatrixElement)value; }
		}

		public IDrawOperation Copy(ExpressionLib.Calculator calc)
		{
			MatrixDrawOperation op = new MatrixDrawOperation();
			op.Tag = calc[m_matrix.Name];
			foreach (IDrawOperation drawOp in m_children)
			{
				op.AddChild(drawOp.Copy(calc));
			}
			return op;
		}

		public override void Draw(IGraphics g)
		{
			Matrix baseMatrix = g.GetTransform(this);
			Matrix matrix = baseMatrix.Clone();
			matrix.Multiply(m_matrix.Matrix);
			g.SetTransform(this, matrix);

			foreach (IDrawOperation drawOp in m_children)
			{
				g.DrawMe(drawOp);
			}
			if (m_children.Count == 0 && DrawEmpty != null)
			{
				DrawEmpty(this, new DrawEmptyEventArgs(g));
			}

			g.SetTransform(this, baseMatrix);
		}

		/// <summary>
		/// The point is taken into the matrix's own space; children are tried last to first so
		/// the one drawn on top is hit first.
		/// </summary>
		public IDrawOperation TestHit(float x, float y, ref bool exitTest, object doc)
		{
			PointF p = m_matrix.PointToChild(new PointF(x, y));
			IDrawOperation hit = TestHitChildren(p.X, p.Y, ref exitTest, doc);
			if (exitTest || hit != null)
				return hit;
			if (m_children.Count == 0 && SelectEmpty != null)
			{
				SelectEmptyEventArgs evt = new SelectEmptyEventArgs();
				SelectEmpty(this, evt);
				if (evt.IsHitted)
					return this;
			}
			return null;
		}
	}
}
