/*
 * Returns the red channel of a Color argument, boxed as a byte from 0 to 255.
 */
using System;
using System.Drawing;
namespace ExpressionLib
{
	/// <summary>
	/// Returns the red component of a color.
	/// </summary>
	public class RedFunction : ISharedFunction, IIntelligenceFunction, IFunction
	{
		public string Name
		{
			get
			{
				return "Red";
			}
		}

		public string Documentation
		{
			get
			{
				return "Red(color)";
			}
		}

		public Object Run(Object[] _params)
		{
			// The cast unboxes, so only a System.Drawing.Color argument works; other values throw
			// InvalidCastException.
			Color c = (Color)_params[0];
			return c.R;
		}
		
		Object IIntelligenceFunction.Run(ExpressionTreeNode[] _params, ICalculator calc, IVariable relative)
		{
			Color c = (Color)_params[0].Calc(calc, relative, this);
			return c.R;
		}
	}
}
