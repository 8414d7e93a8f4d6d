using System;
using System.Drawing;
using SvenLib;

namespace ExpressionLib
{
	/// <summary>
	/// Returns the direction of a vector, or of the vector from one point to another, in radians.
	/// </summary>
	public class AngleFunction : ISharedFunction, IIntelligenceFunction, IFunction
	{
		public string Name
		{
			get { return "Angle"; }
		}

		public string Documentation
		{
			get { return "Angle(vector)   - The direction of vector in radians.\r\nAngle(point1;point2)  - The direction from point1 to point2."; }
		}

		public object Run(object[] @params)
		{
			PointF v = (PointF)@params[0];
			if (@params.Length >= 2)
				v = Vecmath.Subtract((PointF)@params[1], v);
			return Vecmath.Angle(v);
		}

		object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
		{
			return Run(ExpressionTreeNode.CalcAll(@params, calc, relative, this));
		}
	}
}
