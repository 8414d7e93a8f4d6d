using System;
using System.Drawing;
using IxlaNex;

namespace ExpressionLib
{
	/// <summary>
	/// The computing part of CurveControl: each point follows the control points that moved from
	/// their original place, each weighted 1 at its original place down to 0 at controlDistance
	/// from it; where the weights add up to more than 1 they are scaled down to 1.
	/// </summary>
	public partial class CurveControlFunction
	{
		public object Run(object[] @params)
		{
			PointF[] points = ((PointCollection)@params[0]).GetPoints();
			PointCollection controls = (PointCollection)@params[1];
			PointCollection originals = (PointCollection)@params[2];
			float distance = Convert.ToSingle(@params[3]);
			int n = Math.Min(controls.Count, originals.Count);
			for (int i = 0; i < points.Length; i++)
			{
				float dx = 0, dy = 0, total = 0;
				for (int c = 0; c < n; c++)
				{
					PointF o = originals[c];
					float d = (float)Math.Sqrt((points[i].X - o.X) * (points[i].X - o.X) + (points[i].Y - o.Y) * (points[i].Y - o.Y));
					float weight = distance > 0 ? 1 - d / distance : (d == 0 ? 1 : 0);
					if (weight <= 0) continue;
					dx += (controls[c].X - o.X) * weight;
					dy += (controls[c].Y - o.Y) * weight;
					total += weight;
				}
				if (total > 1)
				{
					dx /= total;
					dy /= total;
				}
				points[i] = new PointF(points[i].X + dx, points[i].Y + dy);
			}
			return new PointCollection(points);
		}

		object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
		{
			return Run(ExpressionTreeNode.CalcAll(@params, calc, relative, this));
		}
	}
}
