/*
 * Builds the fixed measurements a walk works from. The constructor stores the walk settings and
 * looks up the names of the figure's leg and arm points. It then measures limb lengths between
 * their current positions with Distance and records the current foot and arm positions as the down
 * pose. Later moves of those points leave these values as they were.
 */
using System;
using System.Drawing;

namespace IxlaNex
{
	public partial class WalkAction
	{
		private partial class WalkInfo
		{
			/// <summary>
			/// Takes the figure's walk points and measures its limbs as they stand: each leg from
			/// its centre to the foot and to the knee, each arm from the shoulder to the hand and
			/// to the elbow. A lifted foot is drawn up by the lift factor (0.3 shortens the leg by
			/// 30%).
			/// </summary>
			public WalkInfo(QuarinoDocument figure, float liftFactor, float kneeBend, float legSwing, bool followPath, bool moveArms, float armBend, float armLean)
			{
				m_lift = liftFactor;
				m_kneeBend = kneeBend;
				m_legSwing = legSwing;
				m_followPath = followPath;
				m_moveArms = moveArms;
				m_armBend = armBend;
				m_armLean = armLean;

				// The getters give names of point variables in the figure's calculator; the
				// distances below look these names up again, so they must be set first.
				m_leftFootPoint = WalkCompatible.GetLeftFootPoint(figure);
				m_rightFootPoint = WalkCompatible.GetRightFootPoint(figure);
				m_leftKneePoint = WalkCompatible.GetLeftKneePoint(figure);
				m_rightKneePoint = WalkCompatible.GetRightKneePoint(figure);
				m_leftLegCenterPoint = WalkCompatible.GetLeftLegCenterPoint(figure);
				m_rightLegCenterPoint = WalkCompatible.GetRightLegCenterPoint(figure);
				m_leftArmPoint = WalkCompatible.GetLeftArmPoint(figure);
				m_rightArmPoint = WalkCompatible.GetRightArmPoint(figure);
				m_leftElbowPoint = WalkCompatible.GetLeftElbowPoint(figure);
				m_rightElbowPoint = WalkCompatible.GetRightElbowPoint(figure);
				m_leftShoulderPoint = WalkCompatible.GetLeftShoulderPoint(figure);
				m_rightShoulderPoint = WalkCompatible.GetRightShoulderPoint(figure);

				m_defaultLeftFootDistance = Distance(figure, m_leftLegCenterPoint, m_leftFootPoint);
				m_defaultRightFootDistance = Distance(figure, m_rightLegCenterPoint, m_rightFootPoint);
				// Lift 0 keeps the whole length and 1 gives zero; a leg 120 long with lift 0.25
				// becomes 90.
				m_liftedLeftFootDistance = m_defaultLeftFootDistance * (1 - liftFactor);
				m_liftedRightFootDistance = m_defaultRightFootDistance * (1 - liftFactor);
				m_defaultLeftKneeDistance = Distance(figure, m_leftLegCenterPoint, m_leftKneePoint);
				m_defaultRightKneeDistance = Distance(figure, m_rightLegCenterPoint, m_rightKneePoint);
				m_defaultLeftArmDistance = Distance(figure, m_leftShoulderPoint, m_leftArmPoint);
				m_defaultRightArmDistance = Distance(figure, m_rightShoulderPoint, m_rightArmPoint);
				m_defaultLeftElbowDistance = Distance(figure, m_leftShoulderPoint, m_leftElbowPoint);
				m_defaultRightElbowDistance = Distance(figure, m_rightShoulderPoint, m_rightElbowPoint);

				// A name whose variable is not a PointElement makes the cast throw
				// InvalidCastException.
				m_leftFootDownPos = ((PointElement)figure.Calculator[m_leftFootPoint]).Pos;
				m_rightFootDownPos = ((PointElement)figure.Calculator[m_rightFootPoint]).Pos;
				m_leftArmDownPos = ((PointElement)figure.Calculator[m_leftArmPoint]).Pos;
				m_rightArmDownPos = ((PointElement)figure.Calculator[m_rightArmPoint]).Pos;
			}

			private static float Distance(QuarinoDocument figure, string from, string to)
			{
				PointF a = ((PointElement)figure.Calculator[from]).Pos;
				PointF b = ((PointElement)figure.Calculator[to]).Pos;
				// Straight-line length; from (0, 0) to (30, 40) it gives 50.
				return (float)Math.Sqrt((b.X - a.X) * (b.X - a.X) + (b.Y - a.Y) * (b.Y - a.Y));
			}
		}
	}
}
