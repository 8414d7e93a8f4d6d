/*
 * Builds a NumberCollection from any number of arguments, converting each to float and keeping
 * argument order.
 */
using System;
using ExpressionLib;
using IxlaNex;

namespace ExpressionLib
{
	/// <summary>Creates a number collection.</summary>
	/// <version>1</version>
	public class NumberCollectionFunction: ISharedFunction, ICompability, IIntelligenceFunction
	{
		public string Name
		{
			get { return "NumberCollection"; }
		}

		public string Documentation
		{
			get { return "NumberCollection(number1;number2;...)\t- Creates a collection of numbers."; }
		}

		/// <summary>Runs the function.</summary>
		/// <param name="params">Given parameters.</param>
		/// <returns>Result of the function.</returns>
		public object Run(object[] @params)
		{
			// The array is sized to the argument count, so no arguments give an empty collection.
			// Converting to float narrows doubles, so a value like 0.1 is stored as the nearest
			// float.
			float[] items_ = new float[@params.Length];
			for(int i_ = 0; i_ < @params.Length; ++i_)
				items_[i_] = Convert.ToSingle(@params[i_]);

			return new NumberCollection(items_);
		}
		
		/// <version>17</version>
		public int Version
		{
			get { return 17; }													
		}
		
		object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
		{
			float[] items_ = new float[@params.Length];
			for(int i_ = 0; i_ < @params.Length; ++i_)
				items_[i_] = Convert.ToSingle(@params[i_].Calc(calc, relative, this));

			return new NumberCollection(items_);
		}
	}
}
