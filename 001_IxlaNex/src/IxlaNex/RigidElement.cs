using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using ExpressionLib;

namespace IxlaNex
{
	/// <summary>
	/// Keeps a group of points in the shape they had at StartPositions while the figure is
	/// simulated: the start shape is turned and moved to fit the points best, and every point that
	/// is not locked is put on its place in that fitted shape.
	/// </summary>
	public class RigidElement : ISimulateElement, IStreamSave, IVariable, IOptimizable
	{
		private PointElement[] m_controlPoints = new PointElement[0];
		private PointCollection m_startPositions = new PointCollection();
		private string m_name;

		public PointElement[] ControlPoints
		{
			get { return m_controlPoints; }
			set { m_controlPoints = value; }
		}

		public PointCollection StartPositions
		{
			get { return m_startPositions; }
			set { m_startPositions = value; }
		}

		[Browsable(false)]
		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		/// <summary>
		/// Returns the summed distance the points moved.
		/// </summary>
		public float Compute()
		{
			return Fit(m_controlPoints, m_startPositions.GetPoints());
		}

		/// <summary>
		/// Moves the points onto the rest shape turned and moved by the least squares fit; locked
		/// points weigh much more in the fit, so the shape turns around them.
		/// </summary>
		internal static float Fit(PointElement[] points, PointF[] rest)
		{
			int n = Math.Min(points.Length, rest.Length);
			if (n < 2)
				return 0;
			double wSum = 0, cx = 0, cy = 0, rx = 0, ry = 0;
			double[] weights = new double[n];
			for (int i = 0; i < n; i++)
			{
				weights[i] = points[i].PointState == PointElement.POINT_STATE.LOCKED ? 1000.0 : 1.0;
				wSum += weights[i];
				cx += weights[i] * points[i].Pos.X;
				cy += weights[i] * points[i].Pos.Y;
				rx += weights[i] * rest[i].X;
				ry += weights[i] * rest[i].Y;
			}
			cx /= wSum; cy /= wSum; rx /= wSum; ry /= wSum;
			double sCos = 0, sSin = 0;
			for (int i = 0; i < n; i++)
			{
				double ax = rest[i].X - rx, ay = rest[i].Y - ry;
				double bx = points[i].Pos.X - cx, by = points[i].Pos.Y - cy;
				sCos += weights[i] * (ax * bx + ay * by);
				sSin += weights[i] * (ax * by - ay * bx);
			}
			double angle = Math.Atan2(sSin, sCos);
			double cos = Math.Cos(angle), sin = Math.Sin(angle);
			float moved = 0;
			for (int i = 0; i < n; i++)
			{
				if (points[i].PointState == PointElement.POINT_STATE.LOCKED)
					continue;
				double ax = rest[i].X - rx, ay = rest[i].Y - ry;
				PointF target = new PointF((float)(cx + cos * ax - sin * ay), (float)(cy + sin * ax + cos * ay));
				PointF pos = points[i].Pos;
				float d = (float)Math.Sqrt((target.X - pos.X) * (target.X - pos.X) + (target.Y - pos.Y) * (target.Y - pos.Y));
				if (d < 0.001f)
					continue;
				points[i].Pos = target;
				moved += d;
			}
			return moved;
		}

		public IVariable Copy()
		{
			RigidElement copy = new RigidElement();
			copy.m_controlPoints = m_controlPoints;
			copy.m_startPositions = m_startPositions.Copy();
			copy.m_name = m_name;
			return copy;
		}

		public void CopyFrom(IVariable variable)
		{
			RigidElement el = (RigidElement)variable;
			m_startPositions = el.m_startPositions.Copy();
		}

		public event ExpressionLib.PropertyChangedEventHandler PropertyChanged;

		[Browsable(false)]
		public PropertyDependicy[] PropertyDependices
		{
			get { return null; }
		}

		/// <summary>
		/// Nothing of its own: points and start positions come from the expressions.
		/// </summary>
		public void Save(object sender, BinaryWriter w)
		{
		}

		public void Read(object sender, BinaryReader r)
		{
		}
	}
}
