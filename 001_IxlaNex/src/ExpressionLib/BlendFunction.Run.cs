using System;
using System.Drawing;
using IxlaNex;

namespace ExpressionLib
{
	/// <summary>
	/// The computing part of Blend: each point of originalPoints is moved by blend times the way
	/// the same point moved in each of the other collections.
	/// </summary>
	public partial class BlendFunction
	{
		public object Run(object[] @params)
		{
			PointF[] original = ((PointCollection)@params[0]).GetPoints();
			PointF[] result = (PointF[])original.Clone();
			for (int j = 1; j + 1 < @params.Length; j += 2)
			{
				PointCollection points = (PointCollection)@params[j];
				float blend = Convert.ToSingle(@params[j + 1]);
				for (int i = 0; i < result.Length && i < points.Count; i++)
				{
					result[i].X += (points[i].X - original[i].X) * blend;
					result[i].Y += (points[i].Y - original[i].Y) * blend;
				}
			}
			return new PointCollection(result);
		}

		object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
		{
			return Run(ExpressionTreeNode.CalcAll(@params, calc, relative, this));
		}
	}
}
