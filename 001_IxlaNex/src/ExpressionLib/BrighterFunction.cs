/*
 * Lightens a color. Red, green and blue each move the given fraction of their distance to 255, and
 * the tree-node Run evaluates its arguments through CalcAll first.
 */
using System;
using System.Drawing;

namespace ExpressionLib
{
	/// <summary>
	/// Moves a color toward white by an amount from 0 to 1 (0.5 when left out); alpha is kept.
	/// </summary>
	public class BrighterFunction : ISharedFunction, IIntelligenceFunction, IFunction
	{
		public string Name
		{
			get { return "Brighter"; }
		}

		public string Documentation
		{
			get { return "Brighter(color)\r\nBrighter(color;amount)  - Moves the color toward white; amount 0 to 1, 0.5 if left out."; }
		}

		public object Run(object[] @params)
		{
			Color c = (Color)@params[0];
			float amount = @params.Length > 1 ? Convert.ToSingle(@params[1]) : 0.5f;
			// Clamping amount to 0..1 keeps every channel within 0..255. For example, R 100 with
			// 0.5 gives 100 + 155 * 0.5 = 177.5, which truncates to 177.
			amount = Math.Max(0, Math.Min(1, amount));
			return Color.FromArgb(c.A, (int)(c.R + (255 - c.R) * amount), (int)(c.G + (255 - c.G) * amount), (int)(c.B + (255 - c.B) * amount));
		}

		object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
		{
			return Run(ExpressionTreeNode.CalcAll(@params, calc, relative, this));
		}
	}
}
