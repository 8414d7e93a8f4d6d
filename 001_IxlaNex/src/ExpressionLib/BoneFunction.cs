using System;
using System.Drawing;
using SvenLib;

namespace ExpressionLib
{
	/// <summary>
	/// Keeps a bone's length: returns the point at the given distance from center in the direction of point (straight right of center when point lies on it).
	/// </summary>
	public class BoneFunction : ISharedFunction, IIntelligenceFunction, IFunction
	{
		public string Name
		{
			get { return "Bone"; }
		}

		public string Documentation
		{
			get { return "Bone(point;center;length)  - The point at distance length from center, in the direction of point."; }
		}

		public object Run(object[] @params)
		{
			PointF p = (PointF)@params[0];
			PointF center = (PointF)@params[1];
			float length = Convert.ToSingle(@params[2]);
			PointF v = Vecmath.Subtract(p, center);
			float l = Vecmath.Length(v);
			if (l == 0)
				return new PointF(center.X + length, center.Y);
			return Vecmath.Add(center, Vecmath.Multiply(v, length / l));
		}

		object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
		{
			return Run(ExpressionTreeNode.CalcAll(@params, calc, relative, this));
		}
	}
}
