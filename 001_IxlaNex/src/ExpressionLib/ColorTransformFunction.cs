using System;
using System.Drawing;

namespace ExpressionLib
{
	/// <summary>
	/// Tints a color toward a target color as a color transform element does: factor 0 keeps the color, 1 replaces it; alpha is kept.
	/// </summary>
	public class ColorTransformFunction : ISharedFunction, IIntelligenceFunction, IFunction
	{
		public string Name
		{
			get { return "ColorTransform"; }
		}

		public string Documentation
		{
			get { return "ColorTransform(color;targetColor;factor)  - Tints color toward targetColor; factor 0 keeps it, 1 replaces it."; }
		}

		public object Run(object[] @params)
		{
			Color c = (Color)@params[0];
			Color target = (Color)@params[1];
			float f = Math.Max(0, Math.Min(1, Convert.ToSingle(@params[2])));
			return Color.FromArgb(c.A, (int)(c.R + (target.R - c.R) * f), (int)(c.G + (target.G - c.G) * f), (int)(c.B + (target.B - c.B) * f));
		}

		object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
		{
			return Run(ExpressionTreeNode.CalcAll(@params, calc, relative, this));
		}
	}
}
