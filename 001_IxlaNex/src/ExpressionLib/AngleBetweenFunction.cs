/*
 * Serves AngleBetween in expressions. The type of the first argument picks the Vecmath overload,
 * and the tree-node Run evaluates its arguments through CalcAll before calling the array Run.
 */
using System;
using System.Drawing;
using SvenLib;

namespace ExpressionLib
{
	/// <summary>
	/// Returns the angle between two vectors, or the difference of two angles, brought into -PI..PI.
	/// </summary>
	public class AngleBetweenFunction : ISharedFunction, IIntelligenceFunction, IFunction
	{
		public string Name
		{
			get { return "AngleBetween"; }
		}

		public string Documentation
		{
			get { return "AngleBetween(vector1;vector2)  - The angle from vector2 to vector1 in radians, -PI to PI.\r\nAngleBetween(angle1;angle2)  - The difference of two angles, -PI to PI."; }
		}

		public object Run(object[] @params)
		{
			// Points go to the vector overload. Anything else goes through Convert.ToSingle, so
			// doubles or numeric strings are both taken as angles.
			if (@params[0] is PointF)
				return Vecmath.AngleBetween((PointF)@params[0], (PointF)@params[1]);
			return Vecmath.AngleBetween(Convert.ToSingle(@params[0]), Convert.ToSingle(@params[1]));
		}

		object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
		{
			return Run(ExpressionTreeNode.CalcAll(@params, calc, relative, this));
		}
	}
}
