using System;
using ExpressionLib;

namespace ExpressionLib
{
	/// <summary>Min.</summary>
	/// <version>1</version>
	public class MinFunction: ISlackFunction, ISharedFunction, IIntelligenceFunction
	{
		public string Name
		{ 
			get { return "Min"; }
		}

		/// <summary>Runs the function.</summary>
		/// <param name="params">Given parameters.</param>
		/// <returns>Result of the function.</returns>
		public object Run(object[] @params)
		{
			// Because the search starts at double.MaxValue, an empty argument list returns
			// double.MaxValue. NaN arguments never win a comparison, so they are passed over.
			double min_ = double.MaxValue;
			for(int i_ = 0; i_ < @params.Length; ++i_)
				if(Convert.ToDouble(@params[i_]) < min_)
					min_ = Convert.ToDouble(@params[i_]);
			return min_;	
		}

		public string Documentation
		{
			get { return "Min(number1;number2;...)"; }
		}
		
		object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
		{
			double value_;
			double min_ = double.MaxValue;
			for(int i_ = 0; i_ < @params.Length; ++i_)
			{
				// Each node is calculated once, and that result is reused for both the comparison
				// and the assignment.
				value_ = Convert.ToDouble(@params[i_].Calc(calc, relative, this));
				if(value_ < min_)
					min_ = value_;
			}
			return min_;	
		}
	}
}
