/*
 * Reports pointer offsets from a stored point. Step2_MoveToDelta returns the step since its last
 * call and moves the reference; Step2_CalculateDelta returns the offset without moving it.
 */
using System.Windows.Forms;
using System.Drawing;
using SvenLib;

namespace IxlaNex
{
	public class TranslateHelper
	{
		PointF m_oldPos;
		
		public TranslateHelper()
		{
		}

		public void Step1_SetMouseDown(PointF pos)
		{
			m_oldPos = pos;
		}

		public PointF Step2_MoveToDelta(PointF pos)
		{ 
			PointF delta = Vecmath.Subtract(pos, m_oldPos);
			m_oldPos = pos;
			return delta;
		}

		public PointF Step2_CalculateDelta(PointF pos)
		{
			PointF delta = Vecmath.Subtract(pos, m_oldPos);
			return delta;
		}
	}
}
