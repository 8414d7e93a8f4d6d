/*
 * Turns a drag around a centre into rotation steps: each Step2_MoveTo returns the change in angle
 * since the previous point.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using SvenLib;

namespace IxlaNex
{
	public class RotateHelper
	{
		public RotateHelper()
		{
		}

		PointF m_oldPos;

		PointF m_center;

		public void Step1_SetMouseDown(PointF pos, PointF center)
		{
			m_oldPos = pos;
			m_center = center;
		}

		public float Step2_MoveTo(PointF pos)
		{ 
			float oldAngle = Vecmath.Angle(Vecmath.Subtract(m_oldPos, m_center));
			float angle = Vecmath.Angle(Vecmath.Subtract(pos, m_center));
			m_oldPos = pos;

			// Across the ±π seam, an old angle of 3.0 and a new one of -3.0 become 3.0 and 3.28, a
			// step of +0.28 instead of -6.0.
			if (angle < -Math.PI/2 && oldAngle > Math.PI/2)
			{
				angle += 2 * (float)Math.PI;
			}
			else if (oldAngle < -Math.PI/2 && angle > Math.PI/2)
			{
				oldAngle += 2 * (float)Math.PI;
			}

			return (angle - oldAngle);
		}
	}
}
