/*
 * Turns a PointCollection into a System.Drawing.Region by adding its points as one closed polygon
 * to a GraphicsPath and building the region from that path. Both Run forms do the same work; the
 * tree form evaluates its single argument first.
 */
using System;
namespace ExpressionLib
{
	using System.Drawing.Drawing2D;
	// Summary:
	//     Creates a polygon region of a point array.
	public class PolygonRegionFunction : ISharedFunction, IxlaNex.ICompability, IIntelligenceFunction, IFunction
	{
		public string Name
		{
			get
			{
				return "PolygonRegion";
			}
		}

		public Object Run(Object[] _params)
		{
			IxlaNex.PointCollection points = (IxlaNex.PointCollection) _params[0];
			GraphicsPath gp = new GraphicsPath();
			// The path uses the default alternate fill mode, so where a self-crossing outline
			// overlaps itself an even number of times, that area is left out of the region.
			gp.AddPolygon(points.GetPoints());
			System.Drawing.Region reg = new System.Drawing.Region(gp);
			return reg;
		}

		public string Documentation
		{
			get
			{
				return "PolygonRegion(points)      -   Returns a polygon region by points.";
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
			IxlaNex.PointCollection points = (IxlaNex.PointCollection)_params[0].Calc(calc, relative, this);
			GraphicsPath gp = new GraphicsPath();
			gp.AddPolygon(points.GetPoints());
			System.Drawing.Region reg = new System.Drawing.Region(gp);
			return reg;
		}
	}
}
