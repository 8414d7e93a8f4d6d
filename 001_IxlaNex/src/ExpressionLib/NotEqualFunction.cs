/*
 * Returns a boxed bool that is true when two arguments, converted to double, differ.
 */
using System;
using ExpressionLib;

namespace ExpressionLib
{
	/// <summary>NotEqual.</summary>
	/// <version>1</version>
	public class NotEqualFunction: ISharedFunction, IIntelligenceFunction
	{
		public string Documentation
		{
			get { return "NotEqual(a;b)   - Returns true if a is not equal b."; }
		}

		public string Name
		{
			get { return "NotEqual"; }
		}
		
		/// <summary>Runs the function.</summary>
		/// <param name="params">Given parameters.</param>
		/// <returns>Result of the function.</returns>
		public object Run(object[] @params)
		{
			// Equality is exact, with no tolerance. 1 and 1.0 count as equal, while NaN against
			// anything, including NaN, counts as not equal.
			return !(Convert.ToDouble(@params[0]) == Convert.ToDouble(@params[1]));
		}
		
		object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
		{
			return !(Convert.ToDouble(@params[0].Calc(calc, relative, this)) == Convert.ToDouble(@params[1].Calc(calc, relative, this)));
		}
	}
}
