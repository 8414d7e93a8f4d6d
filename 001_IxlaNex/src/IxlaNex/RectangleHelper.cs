/*
 * Finds which edge or corner of a rectangle a cursor is over, and gives the resize cursor for that
 * part. HitPart maps the four corners and the cursor through the tool manager, then checks corners
 * before edges against a margin of 3.
 */
using System.Windows.Forms;
using System.Drawing;
using SvenLib;

namespace IxlaNex
{
	public class RectangleHelper
	{
		public enum RECTANGLE_PART { NONE, TOP, LEFT, RIGHT, BOTTOM,
			TOP_LEFT, TOP_RIGHT, BOTTOM_LEFT, BOTTOM_RIGHT };

		ToolManager m_manager;

		/// <summary>
		/// Opposite corners share one diagonal cursor and opposite edges share one straight cursor.
		/// A value outside the enum falls through the switch and returns null.
		/// </summary>
		public Cursor RectanglePartCursor(RECTANGLE_PART part)
		{
			Cursor cur = null;

			switch( part )
			{
				case RECTANGLE_PART.NONE:
					return Cursors.Default;

				case RECTANGLE_PART.TOP:
				case RECTANGLE_PART.BOTTOM:
					return Cursors.SizeNS;
				
				case RECTANGLE_PART.LEFT:
				case RECTANGLE_PART.RIGHT:
					return Cursors.SizeWE;

				case RECTANGLE_PART.TOP_LEFT:
				case RECTANGLE_PART.BOTTOM_RIGHT:
					return Cursors.SizeNWSE;

				case RECTANGLE_PART.TOP_RIGHT:
				case RECTANGLE_PART.BOTTOM_LEFT:
					return Cursors.SizeNESW;
			}

			return cur;
		}

		public const float HIT_MARGIN = 3.0f;
		/// <summary>
		/// Corners are tested first. A cursor 2 units from the top-left corner is also within 3 of
		/// the top and left edges, but it reports TOP_LEFT. With positive width and height, p1 to
		/// p4 run top-left, top-right, bottom-right, bottom-left.
		/// </summary>
		public RECTANGLE_PART HitPart(float x, float y, RectangleF rect)
		{
			float margin = HIT_MARGIN;

			PointF p1 = m_manager.Transform(new PointF(rect.X, rect.Y));
			PointF p2 = m_manager.Transform(new PointF(rect.X + rect.Width, rect.Y));
			PointF p3 = m_manager.Transform(new PointF(rect.X + rect.Width, rect.Y + rect.Height));
			PointF p4 = m_manager.Transform(new PointF(rect.X, rect.Y + rect.Height));

			PointF p = m_manager.Transform(new PointF(x, y));

			if (Vecmath.Length(Vecmath.Subtract(p, p1)) < margin)
				return RECTANGLE_PART.TOP_LEFT;
			else if (Vecmath.Length(Vecmath.Subtract(p, p2)) < margin)
				return RECTANGLE_PART.TOP_RIGHT;
			else if (Vecmath.Length(Vecmath.Subtract(p, p3)) < margin)
				return RECTANGLE_PART.BOTTOM_RIGHT;
			else if (Vecmath.Length(Vecmath.Subtract(p, p4)) < margin)
				return RECTANGLE_PART.BOTTOM_LEFT;

			// Edges are tested in the order top, right, bottom, left. Each uses Vecmath.Distance
			// from the cursor to the line through two adjacent corners.
			if (Vecmath.Distance(p, p1, p2) < margin)
				return RECTANGLE_PART.TOP;
			else if (Vecmath.Distance(p, p2, p3) < margin)
				return RECTANGLE_PART.RIGHT;
			else if (Vecmath.Distance(p, p3, p4) < margin)
				return RECTANGLE_PART.BOTTOM;
			else if (Vecmath.Distance(p, p4, p1) < margin)
				return RECTANGLE_PART.LEFT;
			
			return RECTANGLE_PART.NONE;
		}

		public RectangleHelper(ToolManager manager)
		{
			m_manager = manager;
		}
	}
}
