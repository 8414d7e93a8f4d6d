using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;

namespace IxlaNex
{
	/// <summary>
	/// Writes the script that draws a figure's shapes on an HTML5 canvas (the context "ctx"): the
	/// helper functions for curves, ellipses and polygons, the fill and stroke styles, and one call
	/// per shape.
	/// </summary>
	public class JavascriptHelper
	{
		private JavascriptTagWriter m_writer;

		public JavascriptHelper(JavascriptTagWriter writer)
		{
			m_writer = writer;
		}

		/// <summary>
		/// lazyCatmull(ctx, points, closed) traces a Catmull-Rom curve through the points
		/// ([x0, y0, x1, y1, ...]), ten steps to a segment.
		/// </summary>
		public void LazyCatmullFunction()
		{
			m_writer.WriteLine("function lazyCatmull(ctx, p, closed) {");
			m_writer.WriteLine(" var n = p.length / 2; var segments = closed ? n : n - 1;");
			m_writer.WriteLine(" function pt(i) { if (closed) i = (i + n) % n; else i = Math.max(0, Math.min(n - 1, i)); return [p[2 * i], p[2 * i + 1]]; }");
			m_writer.WriteLine(" ctx.beginPath(); ctx.moveTo(p[0], p[1]);");
			m_writer.WriteLine(" for (var i = 0; i < segments; i++) {");
			m_writer.WriteLine("  var p0 = pt(i - 1), p1 = pt(i), p2 = pt(i + 1), p3 = pt(i + 2);");
			m_writer.WriteLine("  for (var s = 1; s <= 10; s++) {");
			m_writer.WriteLine("   var t = s / 10, t2 = t * t, t3 = t2 * t; var q = [0, 0];");
			m_writer.WriteLine("   for (var k = 0; k < 2; k++) q[k] = 0.5 * (2 * p1[k] + (p2[k] - p0[k]) * t + (2 * p0[k] - 5 * p1[k] + 4 * p2[k] - p3[k]) * t2 + (3 * p1[k] - p0[k] - 3 * p2[k] + p3[k]) * t3);");
			m_writer.WriteLine("   ctx.lineTo(q[0], q[1]);");
			m_writer.WriteLine("  }");
			m_writer.WriteLine(" }");
			m_writer.WriteLine(" if (closed) ctx.closePath();");
			m_writer.WriteLine("}");
		}

		/// <summary>
		/// ellipse(ctx, x, y, w, h) traces the ellipse inside the rectangle.
		/// </summary>
		public void EllipseFunction()
		{
			m_writer.WriteLine("function ellipse(ctx, x, y, w, h) {");
			m_writer.WriteLine(" ctx.beginPath(); ctx.save(); ctx.translate(x + w / 2, y + h / 2); ctx.scale(w / 2, h / 2);");
			m_writer.WriteLine(" ctx.arc(0, 0, 1, 0, 2 * Math.PI, false); ctx.restore(); ctx.closePath();");
			m_writer.WriteLine("}");
		}

		/// <summary>
		/// polygon(ctx, points, closed) traces straight lines through the points ([x0, y0, ...]).
		/// </summary>
		public void PolygonFunction()
		{
			m_writer.WriteLine("function polygon(ctx, p, closed) {");
			m_writer.WriteLine(" ctx.beginPath(); ctx.moveTo(p[0], p[1]);");
			m_writer.WriteLine(" for (var i = 2; i < p.length; i += 2) ctx.lineTo(p[i], p[i + 1]);");
			m_writer.WriteLine(" if (closed) ctx.closePath();");
			m_writer.WriteLine("}");
		}

		/// <summary>
		/// The fill style: a solid brush's colour; any other brush fills with its first colour
		/// that GDI+ reports, or black.
		/// </summary>
		public void Brush(QuarinoBrush brush)
		{
			Color color = Color.Black;
			if (brush is QuarinoSolidBrush)
				color = ((QuarinoSolidBrush)brush).Color;
			else if (brush != null)
			{
				Brush gdi = brush.ToGdiBrush();
				if (gdi is SolidBrush) color = ((SolidBrush)gdi).Color;
				else if (gdi is LinearGradientBrush) color = ((LinearGradientBrush)gdi).LinearColors[0];
			}
			m_writer.WriteLine("ctx.fillStyle = {0};", Css(color));
		}

		public void Pen(Pen pen)
		{
			m_writer.WriteLine("ctx.strokeStyle = {0};", Css(pen.Color));
			m_writer.WriteLine("ctx.lineWidth = {0};", pen.Width);
		}

		public void FillRectangle(RectangleF r)
		{
			m_writer.WriteLine("ctx.fillRect({0}, {1}, {2}, {3});", r.X, r.Y, r.Width, r.Height);
		}

		public void StrokeRectangle(RectangleF r)
		{
			m_writer.WriteLine("ctx.strokeRect({0}, {1}, {2}, {3});", r.X, r.Y, r.Width, r.Height);
		}

		public void FillEllipse(RectangleF r)
		{
			m_writer.WriteLine("ellipse(ctx, {0}, {1}, {2}, {3}); ctx.fill();", r.X, r.Y, r.Width, r.Height);
		}

		public void StrokeEllipse(RectangleF r)
		{
			m_writer.WriteLine("ellipse(ctx, {0}, {1}, {2}, {3}); ctx.stroke();", r.X, r.Y, r.Width, r.Height);
		}

		public void FillCurve(PointF[] points)
		{
			m_writer.WriteLine("lazyCatmull(ctx, {0}, true); ctx.fill();", Array(points));
		}

		public void StrokeCurve(PointF[] points)
		{
			m_writer.WriteLine("lazyCatmull(ctx, {0}, true); ctx.stroke();", Array(points));
		}

		public void FillPolygon(PointF[] points)
		{
			m_writer.WriteLine("polygon(ctx, {0}, true); ctx.fill();", Array(points));
		}

		public void StrokePolygon(PointF[] points)
		{
			m_writer.WriteLine("polygon(ctx, {0}, true); ctx.stroke();", Array(points));
		}

		public void StrokeLine(PointF from, PointF to)
		{
			m_writer.WriteLine("polygon(ctx, [{0}, {1}, {2}, {3}], false); ctx.stroke();", from.X, from.Y, to.X, to.Y);
		}

		public void FillTextPath(GraphicsPath path)
		{
			TracePath(path);
			m_writer.WriteLine("ctx.fill();");
		}

		public void StrokeTextPath(GraphicsPath path)
		{
			TracePath(path);
			m_writer.WriteLine("ctx.stroke();");
		}

		/// <summary>
		/// The path flattened to lines, each figure closed where the path closes it.
		/// </summary>
		private void TracePath(GraphicsPath path)
		{
			GraphicsPath flat = (GraphicsPath)path.Clone();
			flat.Flatten();
			m_writer.WriteLine("ctx.beginPath();");
			if (flat.PointCount == 0) return;
			PointF[] points = flat.PathPoints;
			byte[] types = flat.PathTypes;
			for (int i = 0; i < points.Length; i++)
			{
				int type = types[i] & (int)PathPointType.PathTypeMask;
				m_writer.WriteLine(type == (int)PathPointType.Start ? "ctx.moveTo({0}, {1});" : "ctx.lineTo({0}, {1});", points[i].X, points[i].Y);
				if ((types[i] & (int)PathPointType.CloseSubpath) != 0)
					m_writer.WriteLine("ctx.closePath();");
			}
		}

		private static string Array(PointF[] points)
		{
			System.Text.StringBuilder text = new System.Text.StringBuilder("[");
			for (int i = 0; i < points.Length; i++)
			{
				if (i > 0) text.Append(", ");
				text.Append(points[i].X.ToString(CultureInfo.InvariantCulture)).Append(", ").Append(points[i].Y.ToString(CultureInfo.InvariantCulture));
			}
			return text.Append("]").ToString();
		}

		private static string Css(Color c)
		{
			return string.Format(CultureInfo.InvariantCulture, "'rgba({0},{1},{2},{3})'", c.R, c.G, c.B, c.A / 255f);
		}
	}
}
