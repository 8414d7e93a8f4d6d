using System;
using ExpressionLib;

namespace ExpressionLib
{
	/// <summary>Max.</summary>
	/// <version>1</version>
	public class MaxFunction: ISlackFunction, ISharedFunction, IIntelligenceFunction
	{
		public string Name
		{ 
			get { return "Max"; }
		}
		
		/// <summary>Runs the function.</summary>
		/// <param name="params">Given parameters.</param>
		/// <returns>Result of the function.</returns>
		public object Run(object[] @params)
		{
			// Because the search starts at double.MinValue, an empty argument list returns
			// double.MinValue. NaN arguments never win a comparison, so they are passed over.
			double max_ = double.MinValue;
			for(int i_ = 0; i_ < @params.Length; ++i_)
				if(Convert.ToDouble(@params[i_]) > max_)
					max_ = Convert.ToDouble(@params[i_]);
			return max_;	
		}

		public string Documentation
		{
			get { return "Max(number1;number2;...)"; }
		}
		
		object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
		{
			double value_;
			double max_ = double.MinValue;
			for(int i_ = 0; i_ < @params.Length; ++i_)
			{
				// Each node is calculated once, and that result is reused for both the comparison
				// and the assignment.
				value_ = Convert.ToDouble(@params[i_].Calc(calc, relative, this));
				if(value_ > max_)
					max_ = value_;
			}
			return max_;	
		}
	}
}
