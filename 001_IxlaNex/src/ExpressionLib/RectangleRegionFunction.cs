/*
 * Converts a RectangleF into a System.Drawing.Region by adding the rectangle to a GraphicsPath and
 * building the region from the path. The tree form evaluates its argument before doing the same.
 */
using System;
using System.Drawing.Drawing2D;
namespace ExpressionLib
{
	// Summary:
	//     Creates a region of a rectangle
	public class RectangleRegionFunction : ISharedFunction, IxlaNex.ICompability, IIntelligenceFunction, IFunction
	{
		public string Name
		{
			get
			{
				return "RectangleRegion";
			}
		}

		public Object Run(Object[] _params)
		{
			System.Drawing.RectangleF r = (System.Drawing.RectangleF) _params[0];
			GraphicsPath gp = new GraphicsPath();
			// The region covers x to x+width and y to y+height, so a rectangle from
			// Rectangle(centerPos;radius) gives the square around that centre.
			gp.AddRectangle(r);
			System.Drawing.Region reg = new System.Drawing.Region(gp);
			return reg;
		}

		public string Documentation
		{
			get
			{
				return "RectangleRegion(rectangle)         -   Returns a region of rectangle.";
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
			System.Drawing.RectangleF r = (System.Drawing.RectangleF) _params[0].Calc(calc, relative, this);
			GraphicsPath gp = new GraphicsPath();
			gp.AddRectangle(r);
			System.Drawing.Region reg = new System.Drawing.Region(gp);
			return reg;
		}
	}
}
