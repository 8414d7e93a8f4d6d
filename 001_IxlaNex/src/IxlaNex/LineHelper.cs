/*
 * Tests whether a cursor position lies within HIT_MARGIN of a line between two points.
 */
using System.Drawing;
using SvenLib;

namespace IxlaNex
{
	public class LineHelper
	{
		public const float HIT_MARGIN = 3.0f;
		ToolManager m_manager;

		///		  <summary>
		///		  Examines if a point hits a line.
		///		  </summary>
		public bool HitTest(float x, float y, PointF fromPos, PointF toPos)
		{
			// The cursor and both endpoints pass through m_manager.Transform first, so the margin
			// of 3 is measured in the mapped space.
			PointF p = m_manager.Transform(new PointF(x, y));

			fromPos = m_manager.Transform(fromPos);
			toPos = m_manager.Transform(toPos);
			float dist = Vecmath.Distance(p, fromPos, toPos);

			if (dist < HIT_MARGIN)
			{
				return true;
			}

			return false;
		}
		public LineHelper(ToolManager manager)
		{
			m_manager = manager;
		}
	}
}
