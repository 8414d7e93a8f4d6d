/*
 * Exposes Ceil to expressions; both entries convert the first argument to double and round it up,
 * so 2.1 gives 3 and -2.1 gives -2.
 */
using System;
using System.Drawing;

namespace ExpressionLib
{
	/// <summary>
	/// Rounds a number up to the nearest whole number.
	/// </summary>
	public class CeilFunction : ISharedFunction, IIntelligenceFunction, IFunction
	{
		public string Name
		{
			get { return "Ceil"; }
		}

		public string Documentation
		{
			get { return "Ceil(number)\t- Rounds up to the nearest whole number."; }
		}

		public object Run(object[] @params)
		{
			return Math.Ceiling(Convert.ToDouble(@params[0]));
		}

		object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
		{
			return Run(ExpressionTreeNode.CalcAll(@params, calc, relative, this));
		}
	}
}
