using System;
using ExpressionLib;
using IxlaNex;

namespace ExpressionLib
{
	/// <summary>Log(number). Returns logarithm of a number with E as base.</summary>
	/// <version>1</version>
	/// <remarks>Log(number, base). Returns logarithm of a number with given base.</remarks>
	public class LogFunction: ISharedFunction, ICompability, IIntelligenceFunction
	{
		public string Name
		{
			get { return "Log"; }
		}

		/// <summary>Runs the function.</summary>
		/// <param name="params">Given parameters.</param>
		/// <returns>Result of the function.</returns>
		public object Run(object[] @params)
		{
			// The value goes through float before Math.Log, so precision is single; zero gives
			// negative infinity and negatives give NaN.
			float num_;
			if(@params.Length == 1)
			{	
				num_ = Convert.ToSingle(@params[0]);
				return Convert.ToSingle(Math.Log((double)num_));
			}
			else
			{
				float num1_ = Convert.ToSingle(@params[0]);
				float num2_ = Convert.ToSingle(@params[1]);
				// Second argument is the base, e.g. Log(8;2) = 3.
				return Convert.ToSingle(Math.Log((double)num1_, (double)num2_));
			}
		}

		public string Documentation
		{
			get { return "Log(number)     - Returns logarithm of a number with E as base.\r\nLog(number;base)   - Returns logarithm of a number with specified base."; }
		}
		
		/// <version>17</version>
		public int Version
		{
			get { return 17; }													
		}
		
		object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
		{
			float num_;
			// More than one node takes the two-argument path; extra nodes are not evaluated.
			if(@params.Length == 1)
			{	
				num_ = Convert.ToSingle(@params[0].Calc(calc, relative, this));
				return Convert.ToSingle(Math.Log((double)num_));
			}
			else
			{
				float num1_ = Convert.ToSingle(@params[0].Calc(calc, relative, this));
				float num2_ = Convert.ToSingle(@params[1].Calc(calc, relative, this));
				return Convert.ToSingle(Math.Log((double)num1_, (double)num2_));
			}
		}
	}
}
