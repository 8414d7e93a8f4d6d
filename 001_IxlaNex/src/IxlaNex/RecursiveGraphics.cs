/*
 * Wraps another IGraphics to expand a recursive drawing. When an operation tagged with m_var is
 * reached, the whole m_drawOperation is drawn again through this object with one iteration fewer,
 * and only at the last iteration is the tagged operation itself drawn. Every transform call is
 * forwarded, and the resulting matrix is cached so DrawMe can test whether the local origin lies
 * in m_region. Branches outside the region are cut off after too many outside levels. With
 * DrawGraphics off, the object only records whether a visible leaf exists.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace IxlaNex
{
	public class RecursiveGraphics : QuarinoGraphics
	{
		IVariable m_var;
		public IDrawOperation m_drawOperation;
		/// <summary>
		/// Remaining recursion depth, lowered around each nested draw and restored afterwards so
		/// sibling branches see the same value.
		/// </summary>
		int m_iterations;
		Region m_region;
		/// <summary>
		/// Mirrors the underlying transform after each change; its elements 4 and 5 give where the
		/// local origin lands.
		/// </summary>
		Matrix m_transform;

		public bool m_drawGraphics = true;
		public bool m_foundLeaves = false;
		/// <summary>
		/// Number of outside levels on the current recursion path. With m_climb 0, one outside
		/// level still recurses and the second one returns.
		/// </summary>
		public int m_misses = 0;
		int m_climb = 0;

		public RecursiveGraphics(IGraphics graphics, IVariable var, IDrawOperation drawOp, int iterations, Region region, int climb)
		{
			this.m_graphics = graphics;
			this.m_var = var;
			this.m_drawOperation = drawOp;
			this.m_iterations = iterations;
			this.m_region = region;
			m_transform = m_graphics.GetTransform(this);
			m_climb = climb;
		}

		public int Misses
		{
			get
			{
				return m_misses;
			}
			set
			{
				m_misses = value;
			}

		}

		public bool DrawGraphics
		{
			get
			{
				return m_drawGraphics;
			}
			set
			{
				m_drawGraphics = value;
			}

		}

		public bool FoundLeaves
		{
			get
			{
				return m_foundLeaves;
			}
			set
			{
				m_foundLeaves = value;
			}

		}

		public IGraphics UnderlyingGraphics
		{
			get
			{
				return m_graphics;
			}

		}

		public int Iterations
		{
			get
			{
				return m_iterations;
			}

		}

		public IDrawOperation DrawOperation
		{ 
			get
			{
				return m_drawOperation;
			}

		}

		#region Transforms

		public override void MultiplyTransform(object sender, Matrix matrix)
		{
			m_graphics.MultiplyTransform(sender, matrix);
			m_transform = m_graphics.GetTransform(sender);
		}

		public override void TranslateTransform(object sender, float x, float y)
		{
			m_graphics.TranslateTransform(sender, x, y);
			m_transform = m_graphics.GetTransform(sender);
		}

		public override void ScaleTransform(object sender, float sx, float sy)
		{
			m_graphics.ScaleTransform(sender, sx, sy);
			m_transform = m_graphics.GetTransform(sender);
		}

		public override void PopTransform(object sender)
		{
			m_graphics.PopTransform(sender);
			m_transform = m_graphics.GetTransform(sender);
		}

		/// <summary>
		/// The given matrix is cached directly instead of being read back.
		/// </summary>
		public override void SetTransform(object sender, Matrix matrix)
		{
			m_graphics.SetTransform(sender, matrix);
			m_transform = matrix;
		}

		public override void RotateTransform(object sender, float angle)
		{
			m_graphics.RotateTransform(sender, angle);
			m_transform = m_graphics.GetTransform(sender);
		}

		#endregion

		public override void DrawMe(IDrawOperation op)
		{
			if (op.Tag == m_var)
			{
				float[] elements = m_transform.Elements;

				bool visible;
				if (m_region != null)
				{
					visible = m_region.IsVisible(elements[4], elements[5]);
				}
				else
				{
					visible = true;
				}

				if (m_iterations > 1)
				{
					if (visible == false)
					{
						if (m_misses > m_climb)
							return;

						m_misses++;
					}
					// Restoring the counters after the nested draw keeps later siblings
					// unaffected.
					m_iterations--;
					m_drawOperation.Draw(this);
					m_iterations++;

					if (visible == false)
						m_misses--;
				}
				else
				{
					// At the last iteration, an outside leaf is dropped and a visible one is
					// either drawn or just recorded.
					if (visible)
					{
						if (m_drawGraphics)
						{
							op.Draw(this);
						}
						else
						{
							m_foundLeaves = true;
						}
					}
				}
			}
			else if (m_drawGraphics || op is DrawOperationCollection)
			{
				// With drawing off, only collections are entered, so tagged operations inside them
				// can still be reached.
				op.Draw(this);
			}		
		}

	}
}
