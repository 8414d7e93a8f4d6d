/*
 * Gives the blue byte of a color. The tree-node Run evaluates its arguments with CalcAll and calls
 * the array form.
 */
using System;
using System.Drawing;

namespace ExpressionLib
{
	/// <summary>
	/// Returns the blue component of a color, 0 to 255.
	/// </summary>
	public class BlueFunction : ISharedFunction, IIntelligenceFunction, IFunction
	{
		public string Name
		{
			get { return "Blue"; }
		}

		public string Documentation
		{
			get { return "Blue(color)"; }
		}

		public object Run(object[] @params)
		{
			// The result is returned as a boxed byte, not an int.
			return ((Color)@params[0]).B;
		}

		object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
		{
			return Run(ExpressionTreeNode.CalcAll(@params, calc, relative, this));
		}
	}
}
