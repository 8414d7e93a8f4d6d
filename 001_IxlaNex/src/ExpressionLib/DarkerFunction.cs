using System;
using System.Drawing;

namespace ExpressionLib
{
	/// <summary>
	/// Moves a color toward black by an amount from 0 to 1 (0.5 when left out); alpha is kept.
	/// </summary>
	public class DarkerFunction : ISharedFunction, IIntelligenceFunction, IFunction
	{
		public string Name
		{
			get { return "Darker"; }
		}

		public string Documentation
		{
			get { return "Darker(color)\r\nDarker(color;amount)  - Moves the color toward black; amount 0 to 1, 0.5 if left out."; }
		}

		public object Run(object[] @params)
		{
			Color c = (Color)@params[0];
			float amount = @params.Length > 1 ? Convert.ToSingle(@params[1]) : 0.5f;
			amount = Math.Max(0, Math.Min(1, amount));
			return Color.FromArgb(c.A, (int)(c.R * (1 - amount)), (int)(c.G * (1 - amount)), (int)(c.B * (1 - amount)));
		}

		object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
		{
			return Run(ExpressionTreeNode.CalcAll(@params, calc, relative, this));
		}
	}
}
