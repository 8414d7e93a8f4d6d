using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using ExpressionLib;

namespace IxlaNex
{
	/// <summary>
	/// A bone whose direction is fed back from a matrix: while simulated, P2 is put at Distance
	/// from P1 in the direction of the matrix rotation, which an expression keeps within limits.
	/// </summary>
	public class FeedbackElement : ISimulateElement, IStreamSave, IVariable, IOptimizable
	{
		private PointElement m_p1;
		private PointElement m_p2;
		private MatrixElement m_matrix;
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

		public MatrixElement Matrix
		{
			get { return m_matrix; }
			set { m_matrix = value; }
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
		/// Without a matrix it acts as a plain bone. Returns how far P2 moved.
		/// </summary>
		public float Compute()
		{
			if (m_matrix == null)
				return BoneElement.Constrain(m_p1, m_p2, m_distance);
			if (m_p1 == null || m_p2 == null || m_p2.PointState == PointElement.POINT_STATE.LOCKED)
				return 0;
			PointF a = m_p1.Pos;
			PointF target = new PointF(a.X + (float)Math.Cos(m_matrix.Rotate) * m_distance,
				a.Y + (float)Math.Sin(m_matrix.Rotate) * m_distance);
			PointF b = m_p2.Pos;
			float moved = (float)Math.Sqrt((target.X - b.X) * (target.X - b.X) + (target.Y - b.Y) * (target.Y - b.Y));
			if (moved < 0.001f)
				return 0;
			m_p2.Pos = target;
			return moved;
		}

		public IVariable Copy()
		{
			FeedbackElement copy = new FeedbackElement();
			copy.m_p1 = m_p1;
			copy.m_p2 = m_p2;
			copy.m_matrix = m_matrix;
			copy.m_distance = m_distance;
			copy.m_name = m_name;
			return copy;
		}

		public void CopyFrom(IVariable variable)
		{
			Distance = ((FeedbackElement)variable).m_distance;
		}

		public event ExpressionLib.PropertyChangedEventHandler PropertyChanged;

		[Browsable(false)]
		public PropertyDependicy[] PropertyDependices
		{
			get { return null; }
		}

		/// <summary>
		/// Only the distance; points and matrix come from the expressions.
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
