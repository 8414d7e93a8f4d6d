using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using ExpressionLib;

namespace IxlaNex
{
	/// <summary>
	/// Keeps its two points (set by the expressions "name.P1" and "name.P2") at Distance from each
	/// other while the figure is simulated. Each step moves both points half the error along
	/// their line; a locked point stays and the other one takes the whole move.
	/// </summary>
	public class BoneElement : ISimulateElement, IStreamSave, IVariable, IOptimizable
	{
		private PointElement m_p1;
		private PointElement m_p2;
		private float m_distance = 100;
		private string m_name;

		public PointElement P1
		{
			get { return m_p1; }
			set { m_p1 = value; }
		}

		public PointElement P2
		{
			get { return m_p2; }
			set { m_p2 = value; }
		}

		public float Distance
		{
			get { return m_distance; }
			set
			{
				if (m_distance != value && PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Distance"));
				m_distance = value;
			}
		}

		[Browsable(false)]
		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		/// <summary>
		/// Moves the points toward the rest distance and returns how far they were off; errors
		/// below a thousandth of a unit count as none.
		/// </summary>
		public float Compute()
		{
			return Constrain(m_p1, m_p2, m_distance);
		}

		/// <summary>
		/// Shared by bones and feedbacks: moves p1 and p2 along their line to the given
		/// distance apart.
		/// </summary>
		internal static float Constrain(PointElement p1, PointElement p2, float distance)
		{
			if (p1 == null || p2 == null || object.ReferenceEquals(p1, p2))
				return 0;
			PointF a = p1.Pos;
			PointF b = p2.Pos;
			float dx = b.X - a.X;
			float dy = b.Y - a.Y;
			float length = (float)Math.Sqrt(dx * dx + dy * dy);
			float error = length - distance;
			if (Math.Abs(error) < 0.001f)
				return 0;
			if (length == 0)
			{
				// Coincident points have no direction; they are pulled apart along X.
				dx = 1;
				dy = 0;
				length = 1;
			}
			float ux = dx / length;
			float uy = dy / length;
			bool locked1 = p1.PointState == PointElement.POINT_STATE.LOCKED;
			bool locked2 = p2.PointState == PointElement.POINT_STATE.LOCKED;
			if (locked1 && locked2)
				return 0;
			float move1 = locked1 ? 0 : (locked2 ? error : error / 2);
			float move2 = locked2 ? 0 : (locked1 ? error : error / 2);
			p1.Pos = new PointF(a.X + ux * move1, a.Y + uy * move1);
			p2.Pos = new PointF(b.X - ux * move2, b.Y - uy * move2);
			return Math.Abs(error);
		}

		public IVariable Copy()
		{
			BoneElement copy = new BoneElement();
			copy.m_p1 = m_p1;
			copy.m_p2 = m_p2;
			copy.m_distance = m_distance;
			copy.m_name = m_name;
			return copy;
		}

		public void CopyFrom(IVariable variable)
		{
			BoneElement el = (BoneElement)variable;
			Distance = el.m_distance;
		}

		public event ExpressionLib.PropertyChangedEventHandler PropertyChanged;

		[Browsable(false)]
		public PropertyDependicy[] PropertyDependices
		{
			get { return null; }
		}

		/// <summary>
		/// Only the distance; the points come from the expressions.
		/// </summary>
		public void Save(object sender, BinaryWriter w)
		{
			w.Write(m_distance);
		}

		public void Read(object sender, BinaryReader r)
		{
			m_distance = r.ReadSingle();
		}
	}
}
