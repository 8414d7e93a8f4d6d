/*
 * Returns VBMath.Rnd, a Single that is at least 0 and below 1, and ignores any arguments. Both Run
 * forms draw from the same Visual Basic generator, so each call takes its next value.
 */
using System;
namespace ExpressionLib
{
	using Microsoft.VisualBasic;
	/// <summary>
	/// Constantly returns a random value between 0 and 1.
	/// </summary>
	public class RandomFunction : IRandomFunction, ISharedFunction, IxlaNex.ICompability, IIntelligenceFunction, IFunction
	{
		public string Documentation
		{
			get
			{
				return "Random()    - Returns a random number between 0 and 1";
			}
		}

		public string Name
		{
			get
			{
				return "Random";
			}
		}

		public Object Run(Object[] _params)
		{
			return VBMath.Rnd();
		}

		public int Version
		{
			get
			{
				return 17;
			}
		}

		Object IIntelligenceFunction.Run(ExpressionTreeNode[] _params, ICalculator calc, IVariable relative)
		{
			return VBMath.Rnd();
		}
	}
}
