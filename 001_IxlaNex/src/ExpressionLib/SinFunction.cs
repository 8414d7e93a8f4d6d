/*
 * Returns System.Math.Sin of its argument converted to double, with the angle in radians: Sin(0)
 * gives 0 and Sin(π/2) gives 1.
 */
using System;
namespace ExpressionLib
{
	// Summary:
	//     Returns the sinus value
	public class SinFunction : ISharedFunction, IIntelligenceFunction, IFunction
	{
		public string Name
		{
			get
			{
				return "Sin";
			}
		}

		public Object Run(Object[] _params)
		{
			return System.Math.Sin(System.Convert.ToDouble(_params[0]));
		}

		public string Documentation
		{
			get
			{
				return "Sin(angle)";
			}
		}

		Object IIntelligenceFunction.Run(ExpressionTreeNode[] _params, ICalculator calc, IVariable relative)
		{
			return System.Math.Sin(System.Convert.ToDouble(_params[0].Calc(calc, relative, this)));
		}
	}
}
