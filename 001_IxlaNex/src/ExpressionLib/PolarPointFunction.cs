/*
 * Converts polar coordinates to a Cartesian PointF, with x = cos(angle)·radius and y =
 * sin(angle)·radius and the angle in radians, as System.Math expects.
 */
using System;
namespace ExpressionLib
{
	/// <summary>
	/// PolarPoint(angle;radius)
	/// </summary>
	public class PolarPointFunction : ISharedFunction, IxlaNex.ICompability, IIntelligenceFunction, IFunction
	{
		public string Name
		{
			get
			{
				return "PolarPoint";
			}
		}

		public Object Run(Object[] _params)
		{
			return null;
		}

		public string Documentation
		{
			get
			{
				return "PolarPoint(angle;radius)";
			}
		}

		public int Version
		{
			get
			{
				return 21;
			}
		}

		Object IIntelligenceFunction.Run(ExpressionTreeNode[] _params, ICalculator calc, IVariable relative)
		{
			// The casts unbox, so each argument must evaluate to a boxed double, and an int result
			// would throw. Example: angle 0 and radius 2 give (2, 0).
			double angle = (double)_params[0].Calc(calc, relative, this);
			double radius = (double)_params[1].Calc(calc, relative, this);
			return new System.Drawing.PointF((float)(System.Math.Cos(angle) * radius), (float)(System.Math.Sin(angle) * radius));
		}
	}
}
