using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace IxlaNex
{
	/// <summary>
	/// Drawing and hit testing shared by the outlined elements. A pen of negative width keeps that
	/// width on screen whatever the element transform, as RoundRectangleBorderElement does.
	/// </summary>
	internal static class ElementDrawing
	{
		public static void DrawBorder(IGraphics g, object sender, Pen pen, GraphicsPath path)
		{
			if (pen.Width >= 0)
			{
				g.DrawPath(sender, pen, path);
				return;
			}
			Pen newPen = (Pen)pen.Clone();
			newPen.Width = (-newPen.Width) * g.PenFactor;
			Matrix matrix = g.GetTransform(sender);
			float[] e = matrix.Elements;
			// Uniform scaling with rotation (or a mirror) keeps a pen round, so only its width is
			// corrected; any other transform is baked into the path.
			if (Math.Abs(Math.Abs(e[0]) - Math.Abs(e[3])) < 0.0001f && Math.Abs(Math.Abs(e[1]) - Math.Abs(e[2])) < 0.0001f)
			{
				newPen.Width = newPen.Width * (float)Math.Sqrt(Math.Abs(e[0] * e[3] - e[1] * e[2]));
				g.DrawPath(sender, newPen, path);
			}
			else
			{
				g.SetTransform(sender, new Matrix());
				path.Transform(matrix);
				g.DrawPath(sender, newPen, path);
				g.SetTransform(sender, matrix);
			}
		}

		/// <summary>
		/// A hit is any point closer to the outline than the pen width.
		/// </summary>
		public static bool HitBorder(GraphicsPath path, Pen pen, float x, float y)
		{
			using (Pen hitPen = new Pen(Color.Black, Math.Max(2 * Math.Abs(pen.Width), 1)))
			{
				return path.IsOutlineVisible(x, y, hitPen);
			}
		}

		public static Pen DefaultPen()
		{
			Pen pen = new Pen(Color.Black, 3);
			pen.StartCap = pen.EndCap = LineCap.Round;
			pen.LineJoin = LineJoin.Round;
			return pen;
		}
	}
}
