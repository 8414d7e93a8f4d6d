/*
 * Compares two arguments after converting both to double and returns the boxed bool for a > b.
 */
using System;
using ExpressionLib;

namespace ExpressionLib
{
	/// <summary>More.</summary>
	/// <version>1</version>
	public class MoreFunction: ISharedFunction, IIntelligenceFunction
	{
		public string Documentation
		{
			get { return "More(a;b)   - Returns true if a is more than b."; }
		}

		public string Name
		{
			get { return "More"; }
		}
		
		/// <summary>Runs the function.</summary>
		/// <param name="params">Given parameters.</param>
		/// <returns>Result of the function.</returns>
		public object Run(object[] @params)
		{
			// Because both sides become doubles, 2 and 2.0 count as equal and give false. A NaN on
			// either side also makes the result false.
			return Convert.ToDouble(@params[0]) > Convert.ToDouble(@params[1]);
		}
		
		object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
		{
			return Convert.ToDouble(@params[0].Calc(calc, relative, this)) > Convert.ToDouble(@params[1].Calc(calc, relative, this));
		}
	}
}
