/*
 * Averages expression arguments. The first argument decides between point and number averaging,
 * and the tree-node Run feeds the CalcAll results into the array form.
 */
using System;
using System.Drawing;

namespace ExpressionLib
{
	/// <summary>
	/// Returns the average of numbers, or of points.
	/// </summary>
	public class AvgFunction : ISharedFunction, IIntelligenceFunction, IFunction
	{
		public string Name
		{
			get { return "Avg"; }
		}

		public string Documentation
		{
			get { return "Avg(number1;number2;...)\r\nAvg(point1;point2;...)   - The average."; }
		}

		public object Run(object[] @params)
		{
			if (@params[0] is PointF)
			{
				// Point sums are kept in float and divided by the full argument count, e.g. (0,0)
				// and (2,4) give (1,2).
				float x = 0, y = 0;
				foreach (object p in @params)
				{
					x += ((PointF)p).X;
					y += ((PointF)p).Y;
				}
				return new PointF(x / @params.Length, y / @params.Length);
			}
			double sum = 0;
			foreach (object n in @params)
				sum += Convert.ToDouble(n);
			return sum / @params.Length;
		}

		object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
		{
			return Run(ExpressionTreeNode.CalcAll(@params, calc, relative, this));
		}
	}
}
