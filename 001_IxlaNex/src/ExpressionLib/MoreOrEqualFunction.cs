/*
 * Returns a boxed bool telling whether the first argument, as a double, is at least the second.
 */
using System;
using ExpressionLib;

namespace ExpressionLib
{
	/// <summary>MoreOrEqual.</summary>
	/// <version>1</version>
	public class MoreOrEqualFunction: ISharedFunction, IIntelligenceFunction
	{
		public string Documentation
		{
			get { return "MoreOrEqual(a;b)    - Returns true if a is more or equal b."; }
		}

		public string Name
		{
			get { return "MoreOrEqual"; }
		}

		/// <summary>Runs the function.</summary>
		/// <param name="params">Given parameters.</param>
		/// <returns>Result of the function.</returns>
		public object Run(object[] @params)
		{
			// Equal values such as 3 and 3.0 give true. A NaN on either side gives false, since
			// every comparison with NaN fails.
			return Convert.ToDouble(@params[0]) >= Convert.ToDouble(@params[1]);
		}
		
		object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
		{
			return Convert.ToDouble(@params[0].Calc(calc, relative, this)) >= Convert.ToDouble(@params[1].Calc(calc, relative, this));
		}
	}
}
