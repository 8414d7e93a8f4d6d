/*
 * Draws round control-point markers through the tool manager's ToolGraphics, and tests whether a
 * cursor position lies on such a point. Each DrawPoint overload saves the current inner and outer
 * transforms. When absolute, it swaps them for an identity matrix and the screen transform,
 * scaling the radius to match. It then draws a filled circle with an outline and restores the
 * saved transforms.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using SvenLib;

namespace IxlaNex
{
	public class ControlPointHelper
	{
		ToolManager m_manager;

		/// <summary>
		/// Radius 5 with a black outline. When transparent, both the fill and the outline are drawn
		/// at alpha 50.
		/// </summary>
		public void DrawPoint(float x, float y, Color color, bool transparent, bool absolute)
		{
			ToolGraphics g = m_manager.ToolGraphics;

			float pointRadius = 5;

			Matrix transform = g.GetTransform(this);
			Matrix absTransform = g.Graphics.GetTransform(this);

			if (absolute)
			{
				PointF[] v = new PointF[] { new PointF(1, 0) };
				absTransform.TransformVectors(v);
				// The scale is the length of the unit x vector after the outer transform. If that
				// transform scales by 2, the radius becomes 10 before the screen transform is
				// applied.
				pointRadius *= Vecmath.Length(v[0]);

				g.SetTransform(this, new Matrix());
				g.Graphics.SetTransform(this, g.Graphics.GetScreenTransform(this));
			}
			
			PointF p2 = new PointF(x, y);

			if (transparent)
			{
				g.FillEllipse(new QuarinoSolidBrush(Color.FromArgb(50, color)), p2.X - pointRadius, p2.Y - pointRadius, pointRadius * 2, pointRadius * 2);
				g.DrawEllipse(new Pen(Color.FromArgb(50, Color.Black), 1), p2.X - pointRadius, p2.Y - pointRadius, pointRadius * 2, pointRadius * 2);
			}
			else
			{
				g.FillEllipse(new QuarinoSolidBrush(color), p2.X - pointRadius, p2.Y - pointRadius, pointRadius * 2, pointRadius * 2);
				g.DrawEllipse(Pens.Black, p2.X - pointRadius, p2.Y - pointRadius, pointRadius * 2, pointRadius * 2);
			}

			// Restores the two transforms saved on entry, in reverse order of the swap, so drawing
			// after this call again uses them.
			if (absolute)
			{
				g.Graphics.SetTransform(this, absTransform);
				g.SetTransform(this, transform);
			}
		}

		/// <summary>
		/// Radius 9. The outline uses the given border colour at alpha 50 in both branches, so only
		/// the fill depends on transparent.
		/// </summary>
		public void DrawPoint(float x, float y, Color color, bool transparent, Color border, bool absolute)
		{
			ToolGraphics g = m_manager.ToolGraphics;

			Matrix transform = g.GetTransform(this);
			Matrix absTransform = g.Graphics.GetTransform(this);

			float pointRadius = 9;


			if (absolute)
			{
				PointF[] v = new PointF[] { new PointF(1, 0) };
				absTransform.TransformVectors(v);
				pointRadius *= Vecmath.Length(v[0]);

				g.SetTransform(this, new Matrix());
				g.Graphics.SetTransform(this, g.Graphics.GetScreenTransform(this));
			}

			PointF p2 = new PointF(x, y);

			if (transparent)
			{
				g.FillEllipse(new QuarinoSolidBrush(Color.FromArgb(50, color)), p2.X - pointRadius, p2.Y - pointRadius, pointRadius * 2, pointRadius * 2);
				g.DrawEllipse(new Pen(Color.FromArgb(50, border)), p2.X - pointRadius, p2.Y - pointRadius, pointRadius * 2, pointRadius * 2);
			}
			else
			{
				g.FillEllipse(new QuarinoSolidBrush(color), p2.X - pointRadius, p2.Y - pointRadius, pointRadius * 2, pointRadius * 2);
				g.DrawEllipse(new Pen(Color.FromArgb(50, border)), p2.X - pointRadius, p2.Y - pointRadius, pointRadius * 2, pointRadius * 2);
			}

			if (absolute)
			{
				g.Graphics.SetTransform(this, absTransform);
				g.SetTransform(this, transform);
			}
		}


		public const float POINT_SIZE  = 10f;
		/// <summary>
		/// The point is mapped by the manager's Matrix, or left unmapped when absolute, while the
		/// cursor is mapped by m_manager.Transform. A distance under 8 counts as a hit, so 7.9 hits
		/// and 8 misses.
		/// </summary>
		public bool HitTest(float x, float y, PointF p, bool absolute)
		{
			Matrix transform = m_manager.Matrix;

			if (absolute)
				transform = new Matrix();

			PointF[] pts = new PointF[] { p };
			transform.TransformPoints(pts);

			PointF p0 = m_manager.Transform(new PointF(x, y));

			float d = Vecmath.Length(Vecmath.Subtract(p0, pts[0]));
			if (d < 8)
				return true;
			return false;
		}

		public ControlPointHelper(ToolManager manager)
		{
			m_manager = manager;
		}
	}
}
