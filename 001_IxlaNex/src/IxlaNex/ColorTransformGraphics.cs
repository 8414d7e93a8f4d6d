/*
 * Recolours everything drawn through it by blending each pen and brush colour toward one target
 * colour, then forwards the call to the wrapped IGraphics. The constructor stores the target
 * channels and the blend factor. Every overridden drawing method sends its pen through
 * TransformPen or its brush through TransformBrush before delegating, so geometry, text and fonts
 * reach the wrapped graphics unchanged. Alpha is always kept.
 */
namespace IxlaNex
{
	using System.Drawing;
	public class ColorTransformGraphics : QuarinoGraphics
	{
		/// <summary>
		/// Blend weight for every channel: 0 leaves colours as they are, 1 replaces them with the
		/// target colour.
		/// </summary>
		float m_factor;
		/// <summary>
		/// Target channels are stored as ints so that (target - current) can go negative during
		/// blending.
		/// </summary>
		int m_r;
		int m_g;
		int m_b;
		public ColorTransformGraphics(IGraphics graphics, float factor, Color targetColor)
		{
			m_graphics=graphics;
			m_factor=factor;
			m_r=targetColor.R;
			m_g=targetColor.G;
			m_b=targetColor.B;
		}
		
		/// <summary>
		/// Returns a new brush for solid and gradient brushes; the caller's brush is never
		/// modified.
		/// </summary>
		public QuarinoBrush TransformBrush(QuarinoBrush brush)
		{
			if (brush is QuarinoSolidBrush)
			{
				QuarinoSolidBrush solidBrush=(QuarinoSolidBrush)brush;
				Color c=solidBrush.Color;
				// Each channel moves linearly toward the target and is truncated by the int cast,
				// e.g. R 100, target 200, factor 0.5 gives 150. A factor outside 0..1 can push a
				// channel outside 0..255, which Color.FromArgb rejects with an ArgumentException.
				Color color=Color.FromArgb(c.A, (int)(c.R+(m_r-c.R)*m_factor), 
					(int)(c.G+(m_g-c.G)*m_factor), (int)(c.B+(m_b-c.B)*m_factor));
				return new QuarinoSolidBrush(color);
			}
			else if (brush is QuarinoGradientBrush)
			{
				QuarinoGradientBrush gradientBrush=(QuarinoGradientBrush)brush;
				Color c1=gradientBrush.FromColor;
				Color c2=gradientBrush.ToColor;

				c1=Color.FromArgb(c1.A, (int)(c1.R+(m_r-c1.R)*m_factor), 
					(int)(c1.G+(m_g-c1.G)*m_factor), (int)(c1.B+(m_b-c1.B)*m_factor));

				c2=Color.FromArgb(c2.A, (int)(c2.R+(m_r-c2.R)*m_factor), 
					(int)(c2.G+(m_g-c2.G)*m_factor), (int)(c2.B+(m_b-c2.B)*m_factor));

				// Only the two end colours are blended; points and spread mode are copied so the
				// gradient's geometry is unchanged.
				QuarinoGradientBrush br=new QuarinoGradientBrush(c1, c2, gradientBrush.FromPoint,
					gradientBrush.ToPoint, gradientBrush.SpreadMode);
				return br;
			}
			// Any other brush type passes through unrecoloured.
			return brush;
		}
		
		public Pen TransformPen(Pen pen)
		{
			Color c=pen.Color;
			Color color=Color.FromArgb(c.A, (int)(c.R+(m_r-c.R)*m_factor), 
				(int)(c.G+(m_g-c.G)*m_factor), (int)(c.B+(m_b-c.B)*m_factor));
			// The clone keeps width, caps and dash settings and leaves the caller's pen untouched.
			Pen p=(Pen)pen.Clone();
			p.Color=color;
			return p;
		}

		public override void FillPolygon(object sender, QuarinoBrush brush, PointF[] points)
		{
			m_graphics.FillPolygon(sender, TransformBrush(brush), points);
  		}
		public override void DrawPolygon(object sender, Pen pen, PointF[] points)
		{
			m_graphics.DrawPolygon(sender, TransformPen(pen), points);
  		}
		public override void DrawRectangle(object sender, Pen pen, float x, float y, float width, float height)
		{
			m_graphics.DrawRectangle(sender, TransformPen(pen), x, y, width, height);
  		}
		public override void FillRectangle(object sender, QuarinoBrush brush, float x, float y, float width, float height)
		{
			m_graphics.FillRectangle(sender, TransformBrush(brush), x, y, width, height);
		}
		
		public override void DrawString(object sender, string text, Font font, QuarinoBrush brush, float x, float y)
		{
			m_graphics.DrawString(sender, text, font, TransformBrush(brush), x, y);
		}
		public override void DrawString(object sender, 
			string text, 
			Font font, 
			QuarinoBrush brush, 
			float x, 
			float y, 
			StringFormat format)
		{
			m_graphics.DrawString(sender, text, font, TransformBrush(brush), x, y, format);
		}
		
		public override void DrawLine(object sender, Pen pen, float x1, float y1, float x2, float y2)
		{
			m_graphics.DrawLine(sender, TransformPen(pen), x1, y1, x2, y2);
		}
		
		public override void FillClosedCurve(object sender, QuarinoBrush brush, System.Drawing.PointF[] points,  System.Drawing.Drawing2D.FillMode fillMode)
		{
			m_graphics.FillClosedCurve(sender, TransformBrush(brush), points, fillMode);
		}

		public override void DrawEllipse(object sender, Pen pen, float x, float y, float width, float height)
		{
			m_graphics.DrawEllipse(sender, TransformPen(pen), x, y, width, height);
		}

		public override void FillEllipse(object sender, QuarinoBrush brush, float x, float y, float width, float height)
		{
			m_graphics.FillEllipse(sender, TransformBrush(brush), x, y, width, height);
		}
		
		public override void DrawLine(object sender, Pen pen, PointF fromPoint, PointF toPoint)
		{
			m_graphics.DrawLine(sender, TransformPen(pen), fromPoint, toPoint);
		}
		
		public override void FillPath(object sender, QuarinoBrush brush, System.Drawing.Drawing2D.GraphicsPath path)
		{
			m_graphics.FillPath(sender, TransformBrush(brush), path);
		}

		public override void DrawPath(object sender, Pen pen, System.Drawing.Drawing2D.GraphicsPath path)
		{
			m_graphics.DrawPath(sender, TransformPen(pen), path);
		}
		
		public override void DrawLines(object sender, Pen pen, PointF[] points)
		{
			m_graphics.DrawLines(sender, TransformPen(pen), points);
		}
	}
}
