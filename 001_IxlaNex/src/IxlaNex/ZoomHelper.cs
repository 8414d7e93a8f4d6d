/*
 * Turns a drag into zoom ratios: each Step2_MoveTo divides the pointer's distance from the centre
 * by the previous distance, so 10 then 15 gives 1.5, and then stores the point.
 */
using System.Windows.Forms;
using System.Drawing;
using SvenLib;

namespace IxlaNex
{
	public class ZoomHelper
	{
		PointF m_oldPos;

		PointF m_center;

		public ZoomHelper()
		{
		}

		public void Step1_SetMouseDown(PointF pos, PointF center)
		{ 
			m_oldPos = pos;
			m_center = center;
		}

		public float Step2_MoveTo(PointF pos)
		{ 
			float oldLength = Vecmath.Length(Vecmath.Subtract(m_oldPos, m_center));
			float length = Vecmath.Length(Vecmath.Subtract(pos, m_center));
			m_oldPos = pos;

			return length / oldLength;
		}
	}
}
