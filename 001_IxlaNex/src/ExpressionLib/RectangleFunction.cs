/*
 * Builds a RectangleF in one of three forms chosen by argument types: four numbers as x, y, width
 * and height; a PointF centre with a numeric radius as the square around that centre; or two
 * points as position and size. Run works on evaluated values, while the tree form evaluates nodes
 * as each branch needs them.
 */
using System;
using Microsoft.VisualBasic;
using System.Drawing;
namespace ExpressionLib
{
	// Summary:
	//     Returns a rectangle.
	public class RectangleFunction : ISharedFunction, IxlaNex.ICompability, IIntelligenceFunction, IFunction
	{
		public string Name
		{
			get
			{
				return "Rectangle";
			}
		}

		public Object Run(Object[] _params)
		{
			// IsNumeric on the first argument picks the (x;y;w;h) form; numeric strings count as
			// well, and Convert.ToSingle reads them.
			if (Information.IsNumeric(_params[0]))
			{
				RectangleF r = new RectangleF(System.Convert.ToSingle(_params[0]), System.Convert.ToSingle(_params[1]),
					System.Convert.ToSingle(_params[2]), System.Convert.ToSingle(_params[3]));
				return r;
			}
			else
			{
				if (_params[0] is PointF && Information.IsNumeric(_params[1]))
				{
					// support (centerPos;radius) where centerPos is a point.
					PointF p = (PointF)_params[0];
					float rad = System.Convert.ToSingle(_params[1]);
					// Example: centre (10, 10) with radius 3 gives x 7, y 7, width 6 and height 6.
					return new RectangleF(p.X - rad, p.Y - rad, rad * 2.0f, rad * 2.0f);
				}
				else
				{
					PointF p1 = (PointF)_params[0];
					PointF p2 = (PointF)_params[1];
					// The second point's X and Y become width and height, matching the point that
					// Size returns for a rectangle.
					return new RectangleF(p1.X, p1.Y, p2.X, p2.Y);
				}
			}
		}

		public string Documentation
		{
			get
			{
				return this.Name + @"(x;y;w;h)
" + this.Name + @"(centerPos;radius)
" + this.Name + @"(pos;size)";
			}
		}

		public int Version
		{
			get
			{
				return 17;
			}
		}

		Object IIntelligenceFunction.Run(ExpressionTreeNode[] _params, ICalculator calc, IVariable relative)
		{
			object p1 = _params[0].Calc(calc, relative, this);
			if (Information.IsNumeric(p1))
			{
				RectangleF r = new RectangleF(System.Convert.ToSingle(p1), System.Convert.ToSingle(_params[1].Calc(calc, relative, this)),
					 System.Convert.ToSingle(_params[2].Calc(calc, relative, this)), System.Convert.ToSingle(_params[3].Calc(calc, relative, this)));
				return r;
			}
			else
			{
				// The second node is evaluated here for the test and evaluated again in whichever
				// branch follows.
				if (p1 is PointF && Information.IsNumeric(_params[1].Calc(calc, relative, this)))
				{
					// support (centerPos;radius) where centerPos is a point.
					PointF p = (PointF)p1;
					float rad = System.Convert.ToSingle(_params[1].Calc(calc, relative, this));
					return new RectangleF(p.X - rad, p.Y - rad, rad * 2.0f, rad * 2.0f);
				}
				else
				{
					PointF pp1 = (PointF)p1;
					// Without a numeric second argument, both arguments must evaluate to PointF,
					// or the unboxing casts throw.
					PointF p2 = (PointF)_params[1].Calc(calc, relative, this);
					return new RectangleF(pp1.X, pp1.Y, p2.X, p2.Y);
				}
			}
		}
	}
}
