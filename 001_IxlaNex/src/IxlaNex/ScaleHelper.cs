/*
 * Turns a drag relative to a centre into scale factors. The press point is never updated, so each
 * result is the total scale since mouse down. Step2_ComputeScale returns the plain ratio of the
 * two distances.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using SvenLib;

namespace IxlaNex
{
	public class ScaleHelper
	{
		PointF m_oldPos;

		PointF m_center;

		public ScaleHelper()
		{
		}

		public void Step1_SetMouseDown(PointF startPos, PointF center)
		{ 
			m_oldPos = startPos;
			m_center = center;
		}

		public PointF Step2_Compute(PointF pos, MatrixElement matrix)
		{ 
			PointF vec = Vecmath.Subtract(pos, m_center);
			PointF oldVec = Vecmath.Subtract(m_oldPos, m_center);

			float vecLength = Vecmath.Length(vec);
			float oldVecLength = Vecmath.Length(oldVec);

			// Lengths are taken in screen space before this conversion, and only the directions
			// come from the child space. The vectors are rebuilt with screen lengths along child
			// directions, so the per-axis ratios follow the child's axes.
			vec = matrix.VectorToChild(vec);
			oldVec = matrix.VectorToChild(oldVec);

			float oldAngle = Vecmath.Angle(oldVec);
			float angle = Vecmath.Angle(vec);
			vec = new PointF((float)Math.Cos(angle) * vecLength, (float)Math.Sin(angle) * vecLength);
			oldVec = new PointF((float)Math.Cos(oldAngle) * oldVecLength, (float)Math.Sin(oldAngle) * oldVecLength);

			PointF scale = new PointF(vec.X / oldVec.X, vec.Y / oldVec.Y);
			// Any zero component returns (0,0); an old vector of (10,0), for example, already
			// gives this result.
			if (oldVec.X == 0 || oldVec.Y == 0 || scale.X == 0 || scale.Y == 0) return new PointF(0, 0);
			return scale;
		}

		public float Step2_ComputeScale(PointF pos, MatrixElement matrix)
		{ 
			PointF vec = Vecmath.Subtract(pos, m_center);
			PointF oldVec = Vecmath.Subtract(m_oldPos, m_center);
			
			float vecLength = Vecmath.Length(vec);
			float oldVecLength = Vecmath.Length(oldVec);

			vec = matrix.VectorToChild(vec);
			oldVec = matrix.VectorToChild(oldVec);

			float scale = vecLength / oldVecLength;
			return scale;
		}
	}
}
