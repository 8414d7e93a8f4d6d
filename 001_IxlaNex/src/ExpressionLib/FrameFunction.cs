using System;
using System.Drawing;

namespace ExpressionLib
{
	/// <summary>
	/// Returns the number of the animation frame shown at a time in seconds, at the 25 frames a second the animations run at.
	/// </summary>
	public class FrameFunction : ISharedFunction, IIntelligenceFunction, IFunction
	{
		public string Name
		{
			get { return "Frame"; }
		}

		public string Documentation
		{
			get { return "Frame(time)   - The number of the frame shown at time (seconds), 25 frames a second."; }
		}

		public object Run(object[] @params)
		{
			return Math.Floor(Convert.ToDouble(@params[0]) * 25);
		}

		object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
		{
			return Run(ExpressionTreeNode.CalcAll(@params, calc, relative, this));
		}
	}
}
