/*
 * Gives the alpha byte of a color. The tree-node Run evaluates its arguments with CalcAll and
 * reuses the array form.
 */
using System;
using System.Drawing;

namespace ExpressionLib
{
	/// <summary>
	/// Returns the alpha (opacity) component of a color, 0 to 255.
	/// </summary>
	public class AlphaFunction : ISharedFunction, IIntelligenceFunction, IFunction
	{
		public string Name
		{
			get { return "Alpha"; }
		}

		public string Documentation
		{
			get { return "Alpha(color)"; }
		}

		public object Run(object[] @params)
		{
			// Unboxing needs a Color; any other value throws InvalidCastException.
			return ((Color)@params[0]).A;
		}

		object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
		{
			return Run(ExpressionTreeNode.CalcAll(@params, calc, relative, this));
		}
	}
}
