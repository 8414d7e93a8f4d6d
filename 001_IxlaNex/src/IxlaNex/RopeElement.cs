using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using ExpressionLib;

namespace IxlaNex
{
	/// <summary>
	/// A chain of points that keeps the segment lengths they had at StartPosition while the
	/// figure is simulated, but bends freely at every point.
	/// </summary>
	public class RopeElement : ISimulateElement, IStreamSave, IVariable, IOptimizable
	{
		private PointElement[] m_controlPoints = new PointElement[0];
		private PointCollection m_startPosition = new PointCollection();
		private string m_name;

		public PointElement[] ControlPoints
		{
			get { return m_controlPoints; }
			set { m_controlPoints = value; }
		}

		public PointCollection StartPosition
		{
			get { return m_startPosition; }
			set { m_startPosition = value; }
		}

		[Browsable(false)]
		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		/// <summary>
		/// Puts each segment back to its rest length; returns the summed correction.
		/// </summary>
		public float Compute()
		{
			PointF[] rest = m_startPosition.GetPoints();
			int n = Math.Min(m_controlPoints.Length, rest.Length);
			float moved = 0;
			for (int i = 1; i < n; i++)
			{
				float dx = rest[i].X - rest[i - 1].X;
				float dy = rest[i].Y - rest[i - 1].Y;
				moved += BoneElement.Constrain(m_controlPoints[i - 1], m_controlPoints[i], (float)Math.Sqrt(dx * dx + dy * dy));
			}
			return moved;
		}

		public IVariable Copy()
		{
			RopeElement copy = new RopeElement();
			copy.m_controlPoints = m_controlPoints;
			copy.m_startPosition = m_startPosition.Copy();
			copy.m_name = m_name;
			return copy;
		}

		public void CopyFrom(IVariable variable)
		{
			RopeElement el = (RopeElement)variable;
			m_startPosition = el.m_startPosition.Copy();
		}

		public event ExpressionLib.PropertyChangedEventHandler PropertyChanged;

		[Browsable(false)]
		public PropertyDependicy[] PropertyDependices
		{
			get { return null; }
		}

		/// <summary>
		/// Nothing of its own: points and start position come from the expressions.
		/// </summary>
		public void Save(object sender, BinaryWriter w)
		{
		}

		public void Read(object sender, BinaryReader r)
		{
		}
	}
}
