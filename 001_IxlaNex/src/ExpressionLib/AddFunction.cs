/*
 * Serves Add in expressions. The type of the first argument picks point or number addition, and
 * the tree-node Run hands the CalcAll results over to the array Run.
 */
using System;
using System.Drawing;
using SvenLib;

namespace ExpressionLib
{
	/// <summary>
	/// Adds two numbers, or two points component-wise; the + operator calls it.
	/// </summary>
	public class AddFunction : ISharedFunction, IIntelligenceFunction, IFunction
	{
		public string Name
		{
			get { return "Add"; }
		}

		public string Documentation
		{
			get { return "Add(number1;number2)\r\nAdd(point1;point2)"; }
		}

		public object Run(object[] @params)
		{
			// Only the first argument is checked, so a point followed by a non-point fails the
			// unboxing cast.
			if (@params[0] is PointF)
				return Vecmath.Add((PointF)@params[0], (PointF)@params[1]);
			return Convert.ToDouble(@params[0]) + Convert.ToDouble(@params[1]);
		}

		object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
		{
			return Run(ExpressionTreeNode.CalcAll(@params, calc, relative, this));
		}
	}
}
