/*
 * Generates a walk cycle for one figure by writing control-point keyframes between a start frame
 * and an end frame. GenerateWalk clears the keyframes in between and records where the right foot
 * is planted at the start. It then steps through four foot states in a fixed cycle, asking
 * ComputeState at each step for new foot and knee targets, plus arm targets if enabled.
 * ComputeState places each joint on a circle around a leg-center or shoulder point, using point
 * names and radii held in m_walkInfo. In path-following mode, planted feet are stored in parent
 * space and converted back each step through ComputeParentPoint and ComputeChildPoint.
 * WalkCompatible resolves which named points a figure offers, and every keyframe removal or
 * addition that GenerateWalk records goes into the returned undo action.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing;
using SvenLib;

namespace IxlaNex
{
	public partial class WalkAction
	{
		/// <summary>
		/// Assigned by GenerateWalk and read by ComputeParentPoint and ComputeChildPoint, so those
		/// helpers and ComputeState can only run after GenerateWalk has set it.
		/// </summary>
		private StickmanDocument m_doc;

		/// <summary>
		/// Figure name passed to GetFigure and to the parent graph's matrix computation; it also
		/// forms the undo label and the keyframe component path.
		/// </summary>
		private string m_selectedFigure;

		/// <summary>
		/// Rebuilt on each GenerateWalk call from the figure and the stored settings; ComputeState
		/// reads point names and radii from it and writes planted foot positions back into it.
		/// </summary>
		private WalkInfo m_walkInfo;
		/// <summary>
		/// These settings are forwarded unchanged to the WalkInfo constructor by GenerateWalk.
		/// </summary>
		private float m_liftFactor;
		private float m_kneeBend;
		private float m_legSwing;
        /// <summary>
        /// When set, planted feet are pinned to stored parent-space positions instead of being
        /// recomputed from angles at every step.
        /// </summary>
        private bool m_followPath;
        /// <summary>
        /// When set, ComputeState also produces hand and elbow targets.
        /// </summary>
        private bool m_moveArms;
        private float m_armBend;
        private float m_armLean;
        /// <summary>
        /// GenerateWalk divides by frameStep, so a step of zero throws DivideByZeroException;
        /// startFrame and endFrame themselves are never overwritten by generated keys.
        /// </summary>
        private int m_startFrame;
        private int m_endFrame;
        private int m_frameStep;

        /// <summary>
        /// Swaps the forward and backward leg angles and negates knee bend, arm bend and arm lean,
        /// mirroring the whole cycle.
        /// </summary>
        private bool m_inverted;
        /// <summary>
        /// Runs all twelve lookups without stopping at the first miss; the result is true only when
        /// every point the walk needs resolves to a name in the figure's calculator.
        /// </summary>
        public static bool IsCompatible(QuarinoDocument figure)
        {
            bool compatible = true;

            if (WalkCompatible.GetLeftFootPoint(figure) == null)
                compatible = false;
            if (WalkCompatible.GetRightFootPoint(figure) == null)
                compatible = false;
            if (WalkCompatible.GetLeftKneePoint(figure) == null)
                compatible = false;
            if (WalkCompatible.GetRightKneePoint(figure) == null)
                compatible = false;
            if (WalkCompatible.GetLeftLegCenterPoint(figure) == null)
                compatible = false;
            if (WalkCompatible.GetRightLegCenterPoint(figure) == null)
                compatible = false;
            if (WalkCompatible.GetLeftArmPoint(figure) == null)
                compatible = false;
            if (WalkCompatible.GetRightArmPoint(figure) == null)
                compatible = false;
            if (WalkCompatible.GetLeftElbowPoint(figure) == null)
                compatible = false;
            if (WalkCompatible.GetRightElbowPoint(figure) == null)
                compatible = false;
            if (WalkCompatible.GetLeftShoulderPoint(figure) == null)
                compatible = false;
            if (WalkCompatible.GetRightShoulderPoint(figure) == null)
                compatible = false;

            return compatible;
        }

		/// <summary>
		/// Only stores the settings; no document is touched until GenerateWalk receives one.
		/// </summary>
		public WalkAction(string selectedFigure, float liftFactor, float kneeBend, float legSwing, bool followPath, bool moveArms, float armBend, float armLean, int startFrame, int endFrame, int frameStep, bool inverted)
		{
			m_selectedFigure = selectedFigure;
			m_liftFactor = liftFactor;
			m_kneeBend = kneeBend;
			m_legSwing = legSwing;
            m_followPath = followPath;
            m_moveArms = moveArms;
            m_armBend = armBend;
            m_armLean = armLean;
			m_startFrame = startFrame;
            m_endFrame = endFrame;
			m_frameStep = frameStep;
            m_inverted = inverted;
		}

		/// <summary>
		/// Each method returns the name of the first candidate point present in the figure's
		/// calculator, or null if none is found; callers look the returned name up again to get the
		/// element itself.
		/// </summary>
		public class WalkCompatible
		{
			public static string GetLeftFootPoint(QuarinoDocument figure)
			{
                if (figure.Calculator["leftFootPoint"] != null)
                    return "leftFootPoint";
                else
                    return null;
			}

			public static string GetRightFootPoint(QuarinoDocument figure)
			{
                if (figure.Calculator["rightFootPoint"] != null)
                    return "rightFootPoint";
                else
                    return null;
			}

			public static string GetLeftKneePoint(QuarinoDocument figure)
			{
                if (figure.Calculator["leftKneePoint"] != null)
                    return "leftKneePoint";
                else
                    return null;
            }

			public static string GetRightKneePoint(QuarinoDocument figure)
			{
                if (figure.Calculator["rightKneePoint"] != null)
                    return "rightKneePoint";
                else
                    return null;
            }

			/// <summary>
			/// The first name found becomes the pivot around which this leg's foot and knee are
			/// placed. Because both sides can fall back to backPoint, both legs may end up pivoting
			/// on one shared point.
			/// </summary>
			public static string GetLeftLegCenterPoint(QuarinoDocument figure)
			{
                if (figure.Calculator["leftOverlegPoint"] != null)
                    return "leftOverlegPoint";
                else if (figure.Calculator["leftBackPoint"] != null)
                    return "leftBackPoint";
                else if (figure.Calculator["backPoint"] != null)
                    return "backPoint";
                else if (figure.Calculator["leftHipPoint"] != null)
                    return "leftHipPoint";
                else
                    return null;
            }

            public static string GetRightLegCenterPoint(QuarinoDocument figure)
			{
                if (figure.Calculator["rightOverlegPoint"] != null)
                    return "rightOverlegPoint";
                else if (figure.Calculator["rightBackPoint"] != null)
                    return "rightBackPoint";
                else if (figure.Calculator["backPoint"] != null)
                    return "backPoint";
                else if (figure.Calculator["rightHipPoint"] != null)
                    return "rightHipPoint";
                else
                    return null;
            }

            /// <summary>
            /// A hand point stands in for the arm point when the figure has no arm point.
            /// </summary>
            public static string GetLeftArmPoint(QuarinoDocument figure)
			{
                if (figure.Calculator["leftArmPoint"] != null)
                    return "leftArmPoint";
                else if (figure.Calculator["leftHandPoint"] != null)
                    return "leftHandPoint";
                else
                    return null;
			}

            public static string GetRightArmPoint(QuarinoDocument figure)
			{
				if (figure.Calculator["rightArmPoint"] != null)
					return "rightArmPoint";
				else if (figure.Calculator["rightHandPoint"] != null)
					return "rightHandPoint";
				else
					return null;
			}
            
            public static string GetLeftElbowPoint(QuarinoDocument figure)
			{
				if (figure.Calculator["leftElbowPoint"] != null)
					return "leftElbowPoint";
				else
					return null;
            }

            public static string GetRightElbowPoint(QuarinoDocument figure)
			{
				if (figure.Calculator["rightElbowPoint"] != null)
					return "rightElbowPoint";
				else
					return null;
            }

            /// <summary>
            /// Two casings of the over-arm name are tried in turn before the shoulder point. The
            /// last fallback, neckPoint, is shared with the right side, so both arms may swing from
            /// one point.
            /// </summary>
            public static string GetLeftShoulderPoint(QuarinoDocument figure)
			{
                if (figure.Calculator["leftOverarmPoint"] != null)
                    return "leftOverarmPoint";
                else if (figure.Calculator["leftOverArmPoint"] != null)
                    return "leftOverArmPoint";
                else if (figure.Calculator["leftShoulderPoint"] != null)
                    return "leftShoulderPoint";
                else if (figure.Calculator["neckPoint"] != null)
                    return "neckPoint";
                else
                    return null;
            }

            public static string GetRightShoulderPoint(QuarinoDocument figure)
			{
                if (figure.Calculator["rightOverarmPoint"] != null)
                    return "rightOverarmPoint";
                else if (figure.Calculator["rightOverArmPoint"] != null)
                    return "rightOverArmPoint";
                else if (figure.Calculator["rightShoulderPoint"] != null)
                    return "rightShoulderPoint";
                else if (figure.Calculator["neckPoint"] != null)
                    return "neckPoint";
                else
                    return null;
            }
		}

        private partial class WalkInfo
        {
            /// <summary>
            /// The numeric values matter: ComputeState tests literal 1 and 2 alongside these
            /// constants, and GenerateWalk cycles through them by value, so any renumbering must
            /// keep both places in step.
            /// </summary>
            public const int STATE_RIGHT_LIFTED = 4;
            public const int STATE_RIGHT_FORWARD = 2;
            public const int STATE_LEFT_LIFTED = 3;
            public const int STATE_LEFT_FORWARD = 1;

            private float m_lift;
            /// <summary>
            /// Used in ComputeState as a radian offset subtracted from a foot's angle to place that
            /// foot's knee.
            /// </summary>
            private float m_kneeBend;
            /// <summary>
            /// Used in ComputeState as a radian offset on either side of straight down, giving the
            /// forward and backward foot angles.
            /// </summary>
            private float m_legSwing;
            /// <summary>
            /// Radius from the leg-center point at which a planted or swinging foot is placed.
            /// </summary>
            private float m_defaultLeftFootDistance;
            private float m_defaultRightFootDistance;
            /// <summary>
            /// Radius used in place of the default one when that foot is in its lifted state.
            /// </summary>
            private float m_liftedLeftFootDistance;
            private float m_liftedRightFootDistance;
            /// <summary>
            /// Radius from the leg-center point to the knee, used in every state.
            /// </summary>
            private float m_defaultLeftKneeDistance;
            private float m_defaultRightKneeDistance;
            /// <summary>
            /// Calculator names of the leg points; ComputeState looks up elements by these names
            /// and uses them as keys in its result.
            /// </summary>
            private string m_leftKneePoint;
            private string m_leftFootPoint;
            private string m_rightKneePoint;
            private string m_rightFootPoint;
            private string m_leftLegCenterPoint;
            private string m_rightLegCenterPoint;
            /// <summary>
            /// Planted foot positions in parent space, as produced by ComputeParentPoint. They are
            /// converted back into figure space at each step, so a planted foot stays put while the
            /// figure moves.
            /// </summary>
            private PointF m_leftFootDownPos;
            private PointF m_rightFootDownPos;

            /// <summary>
            /// Radii from the shoulder point to the hand and to the elbow.
            /// </summary>
            private float m_defaultLeftArmDistance;
            private float m_defaultRightArmDistance;
            /// <summary>
            /// Bend is added only to elbow angles; lean is subtracted from both hand and elbow
            /// angles.
            /// </summary>
            private float m_armBend;
            private float m_armLean;
            private float m_defaultLeftElbowDistance;
            private float m_defaultRightElbowDistance;
            private string m_leftArmPoint;
            private string m_rightArmPoint;
            private string m_leftElbowPoint;
            private string m_rightElbowPoint;
            private string m_leftShoulderPoint;
            private string m_rightShoulderPoint;
            private PointF m_leftArmDownPos;
            private PointF m_rightArmDownPos;

            private bool m_followPath;
            private bool m_moveArms;

			/// <summary>
			/// Read-only names used by ComputeState and GenerateWalk to look up calculator
			/// elements.
			/// </summary>
			public string LeftKneePoint
			{
				get { return m_leftKneePoint; }
			}

			public string LeftFootPoint
			{
				get { return m_leftFootPoint; }
			}

			public string RightKneePoint
			{
				get { return m_rightKneePoint; }
			}

			public string RightFootPoint
			{
				get { return m_rightFootPoint; }
			}

			public float DefaultLeftFootDistance
			{
				get { return m_defaultLeftFootDistance; }
			}

			public float DefaultRightFootDistance
			{
				get { return m_defaultRightFootDistance; }
			}

			public float LiftedLeftFootDistance
			{
				get { return m_liftedLeftFootDistance; }
			}

			public float LiftedRightFootDistance
			{
				get { return m_liftedRightFootDistance; }
			}

			public float DefaultLeftKneeDistance
			{
				get { return m_defaultLeftKneeDistance; }
			}

			public float DefaultRightKneeDistance
			{
				get { return m_defaultRightKneeDistance; }
			}

			public string LeftLegCenterPoint
			{
				get { return m_leftLegCenterPoint; }
			}

			public string RightLegCenterPoint
			{
				get { return m_rightLegCenterPoint; }
			}

			public float Lift
			{
				get { return m_lift; }
			}

			/// <summary>
			/// Written by GenerateWalk to seed the right foot, and by ComputeState in states 1 and
			/// 2 to record where a foot was just planted.
			/// </summary>
			public PointF LeftFootDownPos
			{
				get { return m_leftFootDownPos; }
				set { m_leftFootDownPos = value; }
			}

			public PointF RightFootDownPos
			{
				get { return m_rightFootDownPos; }
				set { m_rightFootDownPos = value; }
			}

			public float KneeBend
			{
				get { return m_kneeBend; }
				set { m_kneeBend = value; }
			}

			public bool FollowPath
			{
				get { return m_followPath; }
				set { m_followPath = value; }
			}

            public bool MoveArms
            {
                get { return m_moveArms; }
                set { m_moveArms = value; }
            }

			public float LegSwing
			{
				get { return m_legSwing; }
				set { m_legSwing = value; }
			}

            public float DefaultLeftArmDistance
            {
                get { return m_defaultLeftArmDistance; }
                set { m_defaultLeftArmDistance = value; }
            }

            public float DefaultRightArmDistance
            {
                get { return m_defaultRightArmDistance; }
                set { m_defaultRightArmDistance = value; }
            }

            public float DefaultLeftElbowDistance
            {
                get { return m_defaultLeftElbowDistance; }
                set { m_defaultLeftElbowDistance = value; }
            }

            public float DefaultRightElbowDistance
            {
                get { return m_defaultRightElbowDistance; }
                set { m_defaultRightElbowDistance = value; }
            }
			
			public float ArmBend
            {
				get { return m_armBend; }
				set { m_armBend = value; }
			}

			public string LeftArmPoint
            {
				get { return m_leftArmPoint; }
			}

			public string RightArmPoint
            {
				get { return m_rightArmPoint; }
			}

			public string LeftElbowPoint
            {
				get { return m_leftElbowPoint; }
			}

			public string RightElbowPoint
            {
				get { return m_rightElbowPoint; }
			}

			public string LeftShoulderPoint
            {
				get { return m_leftShoulderPoint; }
			}

			public string RightShoulderPoint
            {
				get { return m_rightShoulderPoint; }
			}
			
			public float ArmLean
            {
				get { return m_armLean; }
			}

			public PointF LeftArmDownPos
            {
				get { return m_leftArmDownPos; }
				set { m_leftArmDownPos = value; }
			}

			public PointF RightArmDownPos
            {
				get { return m_rightArmDownPos; }
				set { m_rightArmDownPos = value; }
			}
        }

        /// <summary>
        /// Maps a point from the figure's control-point space into parent space. Matrix.Multiply
        /// prepends by default, so the control-point matrix applies first, then the figure's
        /// placement, then the parent-graph transform for this figure at the given time.
        /// </summary>
        private PointF ComputeParentPoint(PointF pos, ControlPointCollection controlPoints, QuarinoDocument doc, float time)
        {
            Matrix m = m_doc.ParentGraph.ComputeMatrix(m_selectedFigure, m_doc, time);
            m.Multiply(doc.Placement.Matrix);
            m.Multiply(controlPoints.ComputeMatrix());

            PointF[] points = { pos };
            m.TransformPoints(points);

            return points[0];
        }

		/// <summary>
		/// Builds the same composite matrix and inverts it, mapping a parent-space point back into
		/// figure space. Because controlPoints and time differ between steps, converting a stored
		/// planted position this way gives where that spot now lies relative to the moved figure.
		/// </summary>
		private PointF ComputeChildPoint(PointF pos, ControlPointCollection controlPoints, QuarinoDocument doc, float time)
        {
            Matrix m = m_doc.ParentGraph.ComputeMatrix(m_selectedFigure, m_doc, time);
            m.Multiply(doc.Placement.Matrix);
            m.Multiply(controlPoints.ComputeMatrix());

            m.Invert();

            PointF[] points = { pos };
            m.TransformPoints(points);

            return points[0];
        }

        /// <summary>
        /// Returns target positions for one walk state without moving the figure itself. In path
        /// mode it does set LOCKED or NONE flags on the foot elements, and it may overwrite the
        /// stored down positions. Every position is measured from the elements' current positions
        /// in doc, so the result depends on the pose the figure holds when this is called.
        /// </summary>
        public ControlPointStateCollection ComputeState(QuarinoDocument doc, ControlPointCollection controlPoints, int state, float time, bool inverted)
		{
			PointElement[] cpcLocked = controlPoints.GetPoints();

			PointF s1LeftFootPos = new PointF(0, 0);
			PointF s1LeftKneePos = new PointF(0, 0);
			PointF s1RightFootPos = new PointF(0, 0);
			PointF s1RightKneePos = new PointF(0, 0);

			// Direct casts assume each resolved name refers to a PointElement in the calculator.
			PointElement leftFootPointEl = (PointElement)doc.Calculator[m_walkInfo.LeftFootPoint];
			PointElement rightFootPointEl = (PointElement)doc.Calculator[m_walkInfo.RightFootPoint];
			PointElement leftKneePointEl = (PointElement)doc.Calculator[m_walkInfo.LeftKneePoint];
			PointElement rightKneePointEl = (PointElement)doc.Calculator[m_walkInfo.RightKneePoint];
			PointElement leftLegCenterPointEl = (PointElement)doc.Calculator[m_walkInfo.LeftLegCenterPoint];
			PointElement rightLegCenterPointEl = (PointElement)doc.Calculator[m_walkInfo.RightLegCenterPoint];
            
			// DOWN is π/2, where cos is 0 and sin is 1, so a point at this angle lies straight
			// along +Y from its center. With a swing of 0.3, leftFootAngle is 1.2708 and
			// rightFootAngle is 1.8708; inverted swaps the two. leftFootAngle acts as the forward
			// angle: state 1 gives it to the left foot, state 2 to the right foot.
			const float DOWN = (float)Math.PI / 2f;
			float leftFootAngle = DOWN - m_walkInfo.LegSwing;
			if (inverted)
				leftFootAngle = DOWN + m_walkInfo.LegSwing;
			float rightFootAngle = DOWN + m_walkInfo.LegSwing;
			if (inverted)
				rightFootAngle = DOWN - m_walkInfo.LegSwing;

			// Negated together with the swapped swing angles, so the knees fold to the mirrored
			// side.
			float kneeBend = m_walkInfo.KneeBend;
			if (inverted)
				kneeBend = -m_walkInfo.KneeBend;
			
			// These angles stay 0, pointing along +X, unless one of the state branches below
			// assigns them.
			float s1LeftFootAngle = 0;
			float s1RightFootAngle = 0;
			float s1LeftKneeAngle = 0;
			float s1RightKneeAngle = 0;

			PointF s1RightFootDownPos = new PointF(0, 0);
			PointF s2LeftFootDownPos = new PointF(0, 0);

			// State 1, left foot forward. In path mode the left foot takes the forward angle,
			// while the right foot's angle is aimed at its stored planted spot so its knee bends
			// toward where that foot really stands. Both feet are locked.
			if (state == 1)
			{
				if (m_walkInfo.FollowPath)
                {
                    s1LeftFootAngle = leftFootAngle;
                    s1LeftKneeAngle = s1LeftFootAngle - kneeBend;

                    PointF globalS1RightFootDownPos = ComputeChildPoint(m_walkInfo.RightFootDownPos, controlPoints, doc, time);
                    PointF rightLegCenterPointPos = rightLegCenterPointEl.Pos;
                    s1RightFootAngle = Vecmath.Angle(Vecmath.Subtract(globalS1RightFootDownPos, rightLegCenterPointPos));
                    s1RightKneeAngle = s1RightFootAngle - kneeBend;

					leftFootPointEl.PointState = PointElement.POINT_STATE.LOCKED;
					rightFootPointEl.PointState = PointElement.POINT_STATE.LOCKED;

                    // The left foot's new spot is converted to parent space and saved, so later
                    // states can hold the foot there; the placement step below reads it straight
                    // back, landing the foot exactly on this angle-derived spot.
                    s1LeftFootPos = new PointF(
                        leftLegCenterPointEl.X + (float)Math.Cos(s1LeftFootAngle) * m_walkInfo.DefaultLeftFootDistance,
                        leftLegCenterPointEl.Y + (float)Math.Sin(s1LeftFootAngle) * m_walkInfo.DefaultLeftFootDistance);
                    m_walkInfo.LeftFootDownPos = ComputeParentPoint(s1LeftFootPos, controlPoints, doc, time);
				}
				else
				{
					// Without path mode, the left foot takes the forward angle and the right foot
					// the backward one.
					s1LeftFootAngle = leftFootAngle;
					s1LeftKneeAngle = s1LeftFootAngle - kneeBend;

					s1RightFootAngle = rightFootAngle;
					s1RightKneeAngle = s1RightFootAngle - kneeBend;
				}
			}
			else if (state == 2)
			{
				// State 2 mirrors state 1: the right foot takes the forward angle, the left foot
				// is aimed at the spot saved in state 1, and the right foot's new spot is saved as
				// RightFootDownPos.
				if (m_walkInfo.FollowPath)
                {
                    PointF globalS2LeftFootDownPos = ComputeChildPoint(m_walkInfo.LeftFootDownPos, controlPoints, doc, time);
					PointF leftLegCenterPointPos = leftLegCenterPointEl.Pos;
					s1LeftFootAngle = Vecmath.Angle(Vecmath.Subtract(globalS2LeftFootDownPos, leftLegCenterPointPos));
					s1LeftKneeAngle = s1LeftFootAngle - kneeBend;

                    s1RightFootAngle = leftFootAngle;
                    s1RightKneeAngle = s1RightFootAngle - kneeBend;

					leftFootPointEl.PointState = PointElement.POINT_STATE.LOCKED;
					rightFootPointEl.PointState = PointElement.POINT_STATE.LOCKED;

                    PointF s2RightFootPos = new PointF(
                        rightLegCenterPointEl.X + (float)Math.Cos(s1RightFootAngle) * m_walkInfo.DefaultRightFootDistance,
                        rightLegCenterPointEl.Y + (float)Math.Sin(s1RightFootAngle) * m_walkInfo.DefaultRightFootDistance);
                    m_walkInfo.RightFootDownPos = ComputeParentPoint(s2RightFootPos, controlPoints, doc, time);
				}
				else
				{
					// Without path mode, the angles are swapped from state 1: the left foot goes
					// backward and the right foot forward.
					s1LeftFootAngle = rightFootAngle;
					s1LeftKneeAngle = s1LeftFootAngle - kneeBend;
					
					s1RightFootAngle = leftFootAngle;
					s1RightKneeAngle = s1RightFootAngle - kneeBend;
				}
			}
			else if (state == 3)
			{
				// State 3, left foot lifted. The foot hangs straight down while its knee takes the
				// forward angle with no bend subtracted, so the knee comes up ahead of the hip.
				// The right foot stays aimed at its planted spot and locked, and the left foot is
				// unlocked.
				if (m_walkInfo.FollowPath)
				{
					s1LeftFootAngle = DOWN;
					s1LeftKneeAngle = leftFootAngle;

                    PointF globalS1RightFootDownPos = ComputeChildPoint(m_walkInfo.RightFootDownPos, controlPoints, doc, time);
					PointF rightLegCenterPointPos = rightLegCenterPointEl.Pos;
                    s1RightFootAngle = Vecmath.Angle(Vecmath.Subtract(globalS1RightFootDownPos, rightLegCenterPointPos));
					s1RightKneeAngle = s1RightFootAngle - kneeBend;

					leftFootPointEl.PointState = PointElement.POINT_STATE.NONE;
					rightFootPointEl.PointState = PointElement.POINT_STATE.LOCKED;
				}
				else
				{
					// Without path mode, the right foot stands straight down with the usual knee
					// bend.
					s1LeftFootAngle = DOWN;
					s1LeftKneeAngle = leftFootAngle;

					s1RightFootAngle = DOWN;
					s1RightKneeAngle = s1RightFootAngle - kneeBend;
				}
			}
            else if (state == 4)
            {
                // State 4 mirrors state 3: the right foot is lifted with its knee forward, and the
                // left foot is held at the spot saved in state 1 and locked.
                if (m_walkInfo.FollowPath)
                {
					s1RightFootAngle = DOWN;
					s1RightKneeAngle = leftFootAngle;

                    PointF globalS2LeftFootDownPos = ComputeChildPoint(m_walkInfo.LeftFootDownPos, controlPoints, doc, time);
                    PointF leftLegCenterPointPos = leftLegCenterPointEl.Pos;
                    s1LeftFootAngle = Vecmath.Angle(Vecmath.Subtract(globalS2LeftFootDownPos, leftLegCenterPointPos));
                    s1LeftKneeAngle = s1LeftFootAngle - kneeBend;

                    leftFootPointEl.PointState = PointElement.POINT_STATE.LOCKED;
                    rightFootPointEl.PointState = PointElement.POINT_STATE.NONE;
				}
				else
				{
					// Without path mode, both feet point straight down; only the right knee is
					// raised forward.
					s1LeftFootAngle = DOWN;
					s1LeftKneeAngle = DOWN - kneeBend;
					
					s1RightFootAngle = DOWN;
					s1RightKneeAngle = leftFootAngle;
				}
			}

			// Read after the state branches, so a down position updated in state 1 or 2 is used
			// within the same call.
			s1RightFootDownPos = m_walkInfo.RightFootDownPos;
			s2LeftFootDownPos = m_walkInfo.LeftFootDownPos;

			// The lifted left foot uses the lifted radius along its angle in both modes.
			// Otherwise, path mode places the foot on its stored planted spot and plain mode uses
			// the default radius. Example: center (0,0), angle DOWN and lifted radius 30 give
			// about (0,30).
			if (m_walkInfo.FollowPath)
			{
				if (state == WalkInfo.STATE_LEFT_LIFTED)
				{
					s1LeftFootPos = new PointF (
						leftLegCenterPointEl.X + (float)Math.Cos (s1LeftFootAngle) * m_walkInfo.LiftedLeftFootDistance, 
						leftLegCenterPointEl.Y + (float)Math.Sin (s1LeftFootAngle) * m_walkInfo.LiftedLeftFootDistance);
				}
				else
				{
					// In states 2 and 4 this holds the left foot where state 1 planted it, even
					// though the matrices have changed since then.
					s1LeftFootPos = ComputeChildPoint (s2LeftFootDownPos, controlPoints, doc, time);
				}
			}
			else
			{
				if (state == WalkInfo.STATE_LEFT_LIFTED)
				{
					s1LeftFootPos = new PointF (
						leftLegCenterPointEl.X + (float)Math.Cos (s1LeftFootAngle) * m_walkInfo.LiftedLeftFootDistance, 
						leftLegCenterPointEl.Y + (float)Math.Sin (s1LeftFootAngle) * m_walkInfo.LiftedLeftFootDistance);
				}
				else
				{
					s1LeftFootPos = new PointF (
						leftLegCenterPointEl.X + (float)Math.Cos (s1LeftFootAngle) * m_walkInfo.DefaultLeftFootDistance,
						leftLegCenterPointEl.Y + (float)Math.Sin (s1LeftFootAngle) * m_walkInfo.DefaultLeftFootDistance);
				}
			}

			if (m_walkInfo.FollowPath)
			{
				if (state == WalkInfo.STATE_RIGHT_LIFTED)
				{
					s1RightFootPos = new PointF (
						rightLegCenterPointEl.X + (float)Math.Cos (s1RightFootAngle) * m_walkInfo.LiftedRightFootDistance, 
						rightLegCenterPointEl.Y + (float)Math.Sin (s1RightFootAngle) * m_walkInfo.LiftedRightFootDistance);
				}
				else
				{
					// The right foot is pinned to RightFootDownPos, which GenerateWalk seeds from
					// the start frame and state 2 refreshes.
					s1RightFootPos = ComputeChildPoint (s1RightFootDownPos, controlPoints, doc, time);
				}
			}
			else
			{
				if (state == WalkInfo.STATE_RIGHT_LIFTED)
				{
					s1RightFootPos = new PointF (
						rightLegCenterPointEl.X + (float)Math.Cos (s1RightFootAngle) * m_walkInfo.LiftedRightFootDistance, 
						rightLegCenterPointEl.Y + (float)Math.Sin (s1RightFootAngle) * m_walkInfo.LiftedRightFootDistance);
				}
				else
				{
					s1RightFootPos = new PointF (
						rightLegCenterPointEl.X + (float)Math.Cos (s1RightFootAngle) * m_walkInfo.DefaultRightFootDistance, 
						rightLegCenterPointEl.Y + (float)Math.Sin (s1RightFootAngle) * m_walkInfo.DefaultRightFootDistance);
				}
			}

			// Knees always use the default knee radius along their angle. Example: radius 20, foot
			// angle 1.2708 and bend 0.5 give a knee angle of 0.7708 and an offset of about (14.4,
			// 13.9) from the leg center.
			s1LeftKneePos = new PointF (
				leftLegCenterPointEl.X + (float)Math.Cos (s1LeftKneeAngle) * m_walkInfo.DefaultLeftKneeDistance, 
				leftLegCenterPointEl.Y + (float)Math.Sin (s1LeftKneeAngle) * m_walkInfo.DefaultLeftKneeDistance);

			s1RightKneePos = new PointF (
				rightLegCenterPointEl.X + (float)Math.Cos (s1RightKneeAngle) * m_walkInfo.DefaultRightKneeDistance, 
				rightLegCenterPointEl.Y + (float)Math.Sin (s1RightKneeAngle) * m_walkInfo.DefaultRightKneeDistance);

            // Keys are the resolved point names; GenerateWalk looks each one up again to apply its
            // position.
            ControlPointStateCollection nextState = new ControlPointStateCollection();
			nextState.Add (m_walkInfo.LeftFootPoint, s1LeftFootPos);
			nextState.Add (m_walkInfo.LeftKneePoint, s1LeftKneePos);
			nextState.Add (m_walkInfo.RightFootPoint, s1RightFootPos);
			nextState.Add (m_walkInfo.RightKneePoint, s1RightKneePos);

            // Each arm takes the opposite side's foot angle, so it swings with the other leg. Lean
            // is subtracted from every arm angle, and bend is added only for elbows.
            if (m_walkInfo.MoveArms)
            {
                // Negated along with the mirrored leg angles, which the arm angles are built from.
                float armBend = m_walkInfo.ArmBend;
                if (inverted)
                    armBend = -m_walkInfo.ArmBend;
                float armLean = m_walkInfo.ArmLean;
                if (inverted)
                    armLean = -m_walkInfo.ArmLean;

                // These current positions are overwritten by every state branch below; they
                // survive only for a state outside 1 to 4. The shoulder positions serve as the
                // centers for hands and elbows.
                PointF leftArmPos = ((PointElement)doc.Calculator[m_walkInfo.LeftArmPoint]).Pos;
                PointF rightArmPos = ((PointElement)doc.Calculator[m_walkInfo.RightArmPoint]).Pos;
                PointF leftElbowPointPos = ((PointElement)doc.Calculator[m_walkInfo.LeftElbowPoint]).Pos;
                PointF rightElbowPointPos = ((PointElement)doc.Calculator[m_walkInfo.RightElbowPoint]).Pos;
                PointF leftShoulderPointPos = ((PointElement)doc.Calculator[m_walkInfo.LeftShoulderPoint]).Pos;
                PointF rightShoulderPointPos = ((PointElement)doc.Calculator[m_walkInfo.RightShoulderPoint]).Pos;

                if (state == 2)
                {
                    // In state 2 the right leg is forward, so the left arm takes the forward
                    // angle.
                    leftArmPos = new PointF(
                        leftShoulderPointPos.X + (float)Math.Cos(leftFootAngle - armLean) * m_walkInfo.DefaultLeftArmDistance,
                        leftShoulderPointPos.Y + (float)Math.Sin(leftFootAngle - armLean) * m_walkInfo.DefaultLeftArmDistance);

                    rightArmPos = new PointF(
                        rightShoulderPointPos.X + (float)Math.Cos(rightFootAngle - armLean) * m_walkInfo.DefaultRightArmDistance,
                        rightShoulderPointPos.Y + (float)Math.Sin(rightFootAngle - armLean) * m_walkInfo.DefaultRightArmDistance);

                    // Example: forward angle 1.2708, bend 0.4 and lean 0.1 give an elbow angle of
                    // 1.5708, straight down.
                    leftElbowPointPos = new PointF(
                        leftShoulderPointPos.X + (float)Math.Cos(leftFootAngle + armBend - armLean) * m_walkInfo.DefaultLeftElbowDistance,
                        leftShoulderPointPos.Y + (float)Math.Sin(leftFootAngle + armBend - armLean) * m_walkInfo.DefaultLeftElbowDistance);

                    rightElbowPointPos = new PointF(
                        rightShoulderPointPos.X + (float)Math.Cos(rightFootAngle + armBend - armLean) * m_walkInfo.DefaultRightElbowDistance,
                        rightShoulderPointPos.Y + (float)Math.Sin(rightFootAngle + armBend - armLean) * m_walkInfo.DefaultRightElbowDistance);
                }
                else if (state == 1)
                {
                    // In state 1 the left leg is forward, so the right arm takes the forward
                    // angle.
                    leftArmPos = new PointF(
                        leftShoulderPointPos.X + (float)Math.Cos(rightFootAngle - armLean) * m_walkInfo.DefaultLeftArmDistance,
                        leftShoulderPointPos.Y + (float)Math.Sin(rightFootAngle - armLean) * m_walkInfo.DefaultLeftArmDistance);

                    rightArmPos = new PointF(
                        rightShoulderPointPos.X + (float)Math.Cos(leftFootAngle - armLean) * m_walkInfo.DefaultRightArmDistance,
                        rightShoulderPointPos.Y + (float)Math.Sin(leftFootAngle - armLean) * m_walkInfo.DefaultRightArmDistance);

                    leftElbowPointPos = new PointF(
                        leftShoulderPointPos.X + (float)Math.Cos(rightFootAngle + armBend - armLean) * m_walkInfo.DefaultLeftElbowDistance,
                        leftShoulderPointPos.Y + (float)Math.Sin(rightFootAngle + armBend - armLean) * m_walkInfo.DefaultLeftElbowDistance);

                    rightElbowPointPos = new PointF(
                        rightShoulderPointPos.X + (float)Math.Cos(leftFootAngle + armBend - armLean) * m_walkInfo.DefaultRightElbowDistance,
                        rightShoulderPointPos.Y + (float)Math.Sin(leftFootAngle + armBend - armLean) * m_walkInfo.DefaultRightElbowDistance);
                }
                else if (state == WalkInfo.STATE_LEFT_LIFTED)
                {
                    // During either lifted state both arms hang straight down, offset only by lean
                    // and, for elbows, by bend.
                    leftArmPos = new PointF(
                        leftShoulderPointPos.X + (float)Math.Cos(DOWN - armLean) * m_walkInfo.DefaultLeftArmDistance,
                        leftShoulderPointPos.Y + (float)Math.Sin(DOWN - armLean) * m_walkInfo.DefaultLeftArmDistance);

                    rightArmPos = new PointF(
                        rightShoulderPointPos.X + (float)Math.Cos(DOWN - armLean) * m_walkInfo.DefaultRightArmDistance,
                        rightShoulderPointPos.Y + (float)Math.Sin(DOWN - armLean) * m_walkInfo.DefaultRightArmDistance);

                    leftElbowPointPos = new PointF(
                        leftShoulderPointPos.X + (float)Math.Cos(DOWN + armBend - armLean) * m_walkInfo.DefaultLeftElbowDistance,
                        leftShoulderPointPos.Y + (float)Math.Sin(DOWN + armBend - armLean) * m_walkInfo.DefaultLeftElbowDistance);

                    rightElbowPointPos = new PointF(
                        rightShoulderPointPos.X + (float)Math.Cos(DOWN + armBend - armLean) * m_walkInfo.DefaultRightElbowDistance,
                        rightShoulderPointPos.Y + (float)Math.Sin(DOWN + armBend - armLean) * m_walkInfo.DefaultRightElbowDistance);
                }
                else if (state == WalkInfo.STATE_RIGHT_LIFTED)
                {
                    leftArmPos = new PointF(
                        leftShoulderPointPos.X + (float)Math.Cos(DOWN - armLean) * m_walkInfo.DefaultLeftArmDistance,
                        leftShoulderPointPos.Y + (float)Math.Sin(DOWN - armLean) * m_walkInfo.DefaultLeftArmDistance);

                    rightArmPos = new PointF(
                        rightShoulderPointPos.X + (float)Math.Cos(DOWN - armLean) * m_walkInfo.DefaultRightArmDistance,
                        rightShoulderPointPos.Y + (float)Math.Sin(DOWN - armLean) * m_walkInfo.DefaultRightArmDistance);

                    leftElbowPointPos = new PointF(
                        leftShoulderPointPos.X + (float)Math.Cos(DOWN + armBend - armLean) * m_walkInfo.DefaultLeftElbowDistance,
                        leftShoulderPointPos.Y + (float)Math.Sin(DOWN + armBend - armLean) * m_walkInfo.DefaultLeftElbowDistance);

                    rightElbowPointPos = new PointF(
                        rightShoulderPointPos.X + (float)Math.Cos(DOWN + armBend - armLean) * m_walkInfo.DefaultRightElbowDistance,
                        rightShoulderPointPos.Y + (float)Math.Sin(DOWN + armBend - armLean) * m_walkInfo.DefaultRightElbowDistance);
                }

                // Arm targets join the result only when MoveArms is set; otherwise the arms are
                // left out.
                nextState.Add(m_walkInfo.LeftArmPoint, leftArmPos);
                nextState.Add(m_walkInfo.RightArmPoint, rightArmPos);
                nextState.Add(m_walkInfo.LeftElbowPoint, leftElbowPointPos);
                nextState.Add(m_walkInfo.RightElbowPoint, rightElbowPointPos);
            }

            return nextState;
        }

        /// <summary>
        /// Rewrites the figure's control-point keyframes between startFrame and endFrame and
        /// returns an undo action holding the recorded removals and additions. It assigns m_doc and
        /// builds m_walkInfo before any ComputeState call, since both are needed there.
        /// </summary>
        public UndoSubUndoListAction GenerateWalk(IStickman app, StickmanDocument stickmanDocument)
		{
			UndoSubUndoListAction undoAction = new UndoSubUndoListAction (Language.Stickman.WALK + " '" + m_selectedFigure + "'");

            string selectedFigure = m_selectedFigure;
            float liftFactor = m_liftFactor;
            float kneeBend = m_kneeBend;
            float legSwing = m_legSwing;
            bool followPath = m_followPath;
            bool moveArms = m_moveArms;
            float armBend = m_armBend;
            float armLean = m_armLean;
            int startFrame = m_startFrame;
            int endFrame = m_endFrame;
            int frameStep = m_frameStep;
            bool inverted = m_inverted;

            // Example: start 0, end 40 and step 10 give delta 4 and walkIncrement 5, so keys land
            // at 5, 15, 25 and 35, halfway into each step. Integer division drops remainders, so
            // an end of 45 still gives four steps.
            int delta = (endFrame - startFrame) / frameStep;
            int walkIncrement = frameStep / 2;

            m_doc = stickmanDocument;
            // Reassigns the value just copied into the local, so m_selectedFigure keeps its value.
            m_selectedFigure = selectedFigure;

            QuarinoDocument figure = m_doc.GetFigure (m_selectedFigure);

            m_walkInfo = new WalkInfo(figure, liftFactor, kneeBend, legSwing, followPath, moveArms, armBend, armLean);

            // A snapshot of the figure's control points; it is replaced after each step so later
            // matrices and keys follow the new pose.
            ControlPointCollection controlPoints = ControlPointCollection.FromDocument (figure);
            string fullComponentName = m_selectedFigure + "\\" + controlPoints.Name;
            IFrameManager frame = m_doc.FrameManager(STICKMAN_TOOL_TYPE.CONTROL_POINTS, fullComponentName, true);

            // Removes every keyframe strictly between start and end and records each removal so
            // undo can restore it; the start and end keyframes themselves are kept.
            for (int i = startFrame + 1; i < endFrame; i++)
            {
                KeyFrame kf = frame.KeyFrames[i];
                if (kf != null)
                {
                    frame.KeyFrames.RemoveKeyFrame(kf);
                    undoAction.AddSubUndo(new RemoveKeyFrameSubUndo (app, kf, frame.KeyFrames));
                }
            }

            // Seeds the cycle so the first generated state is LEFT_FORWARD. That order matters in
            // path mode: state 1 first writes LeftFootDownPos, which states 4 and 2 then read.
            int lastState = 3;

            // Moves the document to the start frame before reading the right foot, so the seeded
            // planted spot is where that foot stands at the start.
            m_doc.SetFrame(startFrame);
            PointF rightFootPointPos = ((PointElement)figure.Calculator[m_walkInfo.RightFootPoint]).Pos;
            m_walkInfo.RightFootDownPos = ComputeParentPoint(rightFootPointPos, controlPoints, figure, startFrame);

            // The start key is added only if absent; its Tag is cast to a state collection below.
            if (frame.KeyFrames[startFrame] == null)
            {
                frame.KeyFrames.AddKeyFrame(frame.CreateKeyFrame(new ControlPointStateCollection(controlPoints), startFrame));
            }

            // A missing end key is built from the control-point snapshot taken before the loop,
            // and its addition is recorded for undo.
            if (frame.KeyFrames[endFrame] == null)
            {
                frame.KeyFrames.AddKeyFrame(frame.CreateKeyFrame(new ControlPointStateCollection(controlPoints), endFrame));
                undoAction.AddSubUndo(new AddKeyFrameSubUndo (app, frame.KeyFrames[endFrame], STICKMAN_TOOL_TYPE.CONTROL_POINTS, fullComponentName));
            }

            KeyFrame kf1 = frame.KeyFrames[startFrame];
            // Each step restores this start pose first, so every step is generated from the start
            // pose rather than stacked on the previous step's result.
            ControlPointStateCollection firstState = (ControlPointStateCollection)kf1.Tag;
            for (int i = 0; i < delta; i++)
            {
                // Guards against writing a generated key onto the end frame.
                int frameIndex = startFrame + walkIncrement + frameStep * i;
                if (frameIndex == endFrame)
                    break;

                // The cycle runs RIGHT_FORWARD, LEFT_LIFTED, LEFT_FORWARD, RIGHT_LIFTED and back;
                // starting from lastState 3, the states produced are 1, 4, 2, 3, 1 and so on.
                int state = lastState;
                if (lastState == WalkInfo.STATE_RIGHT_FORWARD)
                    state = WalkInfo.STATE_LEFT_LIFTED;
                else if (lastState == WalkInfo.STATE_LEFT_LIFTED)
                    state = WalkInfo.STATE_LEFT_FORWARD;
                else if (lastState == WalkInfo.STATE_LEFT_FORWARD)
                    state = WalkInfo.STATE_RIGHT_LIFTED;
                else if (lastState == WalkInfo.STATE_RIGHT_LIFTED)
                    state = WalkInfo.STATE_RIGHT_FORWARD;
                else
                    state = WalkInfo.STATE_RIGHT_LIFTED;

                // Called before the figure is reset below, so ComputeState measures from whatever
                // pose the figure holds now, using the snapshot taken from that pose.
                ControlPointStateCollection nextState = ComputeState(figure, controlPoints, state, frameIndex, inverted);

				// Restores every control point recorded in the start key, then computes once
				// before the new targets are applied.
				foreach (string varName in firstState.Keys())
                {
                    IVariable varIn = figure.Calculator.Variable(varName);
                    PointElement pointIn = (PointElement)varIn;
                    pointIn.Pos = firstState.Item(varName);
                }
				
				figure.Compute ();

                // Writes the new targets over the restored pose; points not named in nextState
                // keep what the reset and the first compute gave them.
                foreach (string varName in nextState.Keys())
                {
                    IVariable varIn = figure.Calculator.Variable(varName);
                    PointElement pointIn = (PointElement)varIn;
                    pointIn.Pos = nextState.Item(varName);
                }

                // Three further compute passes run before the pose is captured; changing the count
                // changes the pose stored in the keyframe.
                for (int n = 0; n < 3; n++)
                {
                    figure.Compute();
                }
                lastState = state;
                // Refreshed so the key below stores the computed pose and the next step's
                // ComputeState works with matching matrices.
                controlPoints = ControlPointCollection.FromDocument(figure);

                // Interior keys were removed above, so this is normally empty. With a frameStep of
                // 1, walkIncrement is 0 and the first index equals startFrame, whose existing key
                // is kept.
                if (frame.KeyFrames[frameIndex] == null)
                {
                    frame.KeyFrames.AddKeyFrame(frame.CreateKeyFrame(new ControlPointStateCollection(controlPoints), frameIndex));
                    undoAction.AddSubUndo(new AddKeyFrameSubUndo (app, frame.KeyFrames[frameIndex], STICKMAN_TOOL_TYPE.CONTROL_POINTS, fullComponentName));
                }
            }

            // Holds only the changes recorded above; the keyframes themselves were already changed
            // in place.
            return undoAction;
		}
	}
}
