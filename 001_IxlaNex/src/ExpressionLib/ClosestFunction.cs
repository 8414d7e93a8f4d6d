using System;
using System.Drawing;
using IxlaNex;
using SvenLib;

namespace ExpressionLib
{
	/// <summary>
	/// Returns the point of a line segment that lies closest to a given point (LockToLine keeps a point on a line with it).
	/// </summary>
	public class ClosestFunction : ISharedFunction, IIntelligenceFunction, IFunction
	{
		public string Name
		{
			get { return "Closest"; }
		}

		public string Documentation
		{
			get { return "Closest(line;point)   - The point on line closest to point."; }
		}

		public object Run(object[] @params)
		{
			LineElement line = (LineElement)@params[0];
			PointF p = (PointF)@params[1];
			PointF a = line.FromPoint;
			PointF d = Vecmath.Subtract(line.ToPoint, a);
			float lengthSquared = d.X * d.X + d.Y * d.Y;
			if (lengthSquared == 0)
				return a;
			float t = ((p.X - a.X) * d.X + (p.Y - a.Y) * d.Y) / lengthSquared;
			t = Math.Max(0, Math.Min(1, t));
			return Vecmath.Add(a, Vecmath.Multiply(d, t));
		}

		object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
		{
			return Run(ExpressionTreeNode.CalcAll(@params, calc, relative, this));
		}
	}
}
