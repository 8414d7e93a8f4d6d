/*
 * Returns the logical inverse of one argument after converting it with Convert.ToBoolean.
 */
using System;
using ExpressionLib;

namespace ExpressionLib
{
	/// <summary>Not.</summary>
	/// <version>2</version>
	public class NotFunction: ISharedFunction, IIntelligenceFunction
	{
		public string Documentation
		{
			get { return "Not(logical)    - Returns the inverse of logical expression."; }
		}

		public string Name
		{
			get { return "Not"; }
		}
		
		/// <summary>Runs the function.</summary>
		/// <param name="params">Given parameters.</param>
		/// <returns>Result of the function.</returns>
		public object Run(object[] @params)
		{
			// Convert.ToBoolean treats any nonzero number as true and zero as false. It reads the
			// strings True and False regardless of case and throws FormatException for any other
			// string.
			bool bool_ = Convert.ToBoolean(@params[0]);
			return !bool_;
		}
		
		object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
		{
			bool bool_ = Convert.ToBoolean(@params[0].Calc(calc, relative, this));
			return !bool_;
		}
	}
}
