/*
 * Returns the floating-point remainder of two arguments after converting both to double.
 */
using System;
using ExpressionLib;
using IxlaNex;

namespace ExpressionLib
{
	/// <summary>Mod.</summary>
	/// <version>2</version>
	public class ModFunction: ISharedFunction, IIntelligenceFunction, ICompability
	{
		public string Documentation
		{
			get { return "Mod(number1;number2)    - Returns the modulus."; }
		}

		public string Name
		{
			get { return "Mod"; }
		}
		
		/// <summary>Runs the function.</summary>
		/// <param name="params">Given parameters.</param>
		/// <returns>Result of the function.</returns>
		public object Run(object[] @params)
		{
			// The C# % operator on doubles keeps the sign of the dividend, so -7 and 3 give -1,
			// and 7 and -3 give 1. A zero divisor yields NaN instead of throwing.
			return Convert.ToDouble(@params[0]) % Convert.ToDouble(@params[1]);
		}
		
		object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
		{
			return Convert.ToDouble(@params[0].Calc(calc, relative, this)) % Convert.ToDouble(@params[1].Calc(calc, relative, this));
		}
		
		/// <version>18</version>
		public int Version
		{
			get { return 18; }													
		}
	}
}
