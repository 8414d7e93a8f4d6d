/*
 * Returns a boxed bool that is true when either of two arguments converts to true.
 */
using System;
using ExpressionLib;
using IxlaNex;

namespace ExpressionLib
{
	/// <summary>Or.</summary>
	/// <version>1</version>
	public class OrFunction: ISharedFunction, ICompability, IIntelligenceFunction
	{
		public string Documentation
		{
			get { return "Or(a;b)     - Returns true if a or b is true."; }
		}

		public string Name
		{
			get { return "Or"; }
		}
		
		/// <summary>Runs the function.</summary>
		/// <param name="params">Given parameters.</param>
		/// <returns>Result of the function.</returns>
		public object Run(object[] @params)
		{
			// The non-short-circuit | operator means both arguments are always converted, so a bad
			// second argument throws even when the first is true.
			return Convert.ToBoolean(@params[0]) | Convert.ToBoolean(@params[1]);
		}
		
		/// <version>18</version>
		public int Version
		{
			get { return 18; }													
		}
		
		object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
		{
			// Both nodes are always calculated, even when the first is already true, so any
			// effects of calculating the second still happen.
			return Convert.ToBoolean(@params[0].Calc(calc, relative, this)) | Convert.ToBoolean(@params[1].Calc(calc, relative, this));
		}
	}
}
