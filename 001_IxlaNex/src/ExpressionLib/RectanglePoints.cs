/*
 * Expands a RectangleF into its four corners and returns them as a PointCollection. Both Run forms
 * build the same array; the tree form evaluates its argument first.
 */
using System;
namespace ExpressionLib
{
	/// <summary>
	/// Returns the points of a rectangle.
	/// </summary>
	public class RectanglePoints : ISharedFunction, IxlaNex.ICompability, IIntelligenceFunction, IFunction
	{
		public string Documentation
		{
			get
			{
				return "RectanglePoints(rectangle)  - Returns the points of rectangle";
			}
		}

		public string Name
		{
			get
			{
				return "RectanglePoints";
			}
		}

		public Object Run(Object[] _params)
		{
			// Unboxing needs a RectangleF argument; any other value throws InvalidCastException.
			System.Drawing.RectangleF r = (System.Drawing.RectangleF) _params[0];
			System.Drawing.PointF p1 = new System.Drawing.PointF(r.X, r.Y);
			System.Drawing.PointF p2 = new System.Drawing.PointF(r.X + r.Width, r.Y);
			System.Drawing.PointF p3 = new System.Drawing.PointF(r.X + r.Width, r.Y + r.Height);
			System.Drawing.PointF p4 = new System.Drawing.PointF(r.X, r.Y + r.Height);
			// For positive sizes the corners run top-left, top-right, bottom-right, bottom-left in
			// y-down coordinates, so consecutive points trace the outline. Example: x 1, y 2,
			// width 3, height 4 gives (1,2), (4,2), (4,6), (1,6). A negative width or height puts
			// the corners on the other side of (x, y).
			var points = new System.Drawing.PointF[4];
			points[0] = p1;
			points[1] = p2;
			points[2] = p3;
			points[3] = p4;

			return new IxlaNex.PointCollection(points);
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
			System.Drawing.RectangleF r = (System.Drawing.RectangleF)_params[0].Calc(calc, relative, this);
			System.Drawing.PointF p1 = new System.Drawing.PointF(r.X, r.Y);
			System.Drawing.PointF p2 = new System.Drawing.PointF(r.X + r.Width, r.Y);
			System.Drawing.PointF p3 = new System.Drawing.PointF(r.X + r.Width, r.Y + r.Height);
			System.Drawing.PointF p4 = new System.Drawing.PointF(r.X, r.Y + r.Height);
			var points = new System.Drawing.PointF[4];
			points[0] = p1;
			points[1] = p2;
			points[2] = p3;
			points[3] = p4;

			return new IxlaNex.PointCollection(points);
		}
	}
}
