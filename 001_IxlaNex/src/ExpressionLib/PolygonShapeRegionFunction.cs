/*
 * Builds a region from a CrossShape that is described by the first expression node, passed
 * unevaluated, and adds each polygon of the shape to one path. The region comes from the
 * expression-tree Run; the object-array Run yields null.
 */
using System;
namespace ExpressionLib
{
	using System.Drawing.Drawing2D;
	using CrossLib;
	/// <summary>
	/// Creates a polygon shape an converts it to a region
	/// </summary>
	public class PolygonShapeRegionFunction : ISharedFunction, IIntelligenceFunction, IFunction, IxlaNex.ICompability
	{
		public string Documentation
		{
			get
			{
				return @"PolygonShapeRegion(regionExpression)    - Creates a polygon shape and converts it to a region
Used for test purposes.";
			}
		}

		public string Name
		{
			get
			{
				return "PolygonShapeRegion";
			}
		}

		public Object Run(Object[] _params)
		{
			return null;
		}

		public Object Run(ExpressionTreeNode[] _params, ICalculator calc, IVariable relative)
		{
			var shape = CrossShape.FromExpression(_params[0], calc, relative);
			// With alternate fill mode, areas where polygons overlap an even number of times fall
			// outside the region, so a polygon inside another acts as a hole.
			GraphicsPath p = new GraphicsPath(System.Drawing.Drawing2D.FillMode.Alternate);
			var polys = shape.GetPolygons();
			int i, n = polys.Length;
			for (i = 0; i < n; i++)
			{
				// Polygons of two or fewer points enclose no area and are skipped.
				if (polys[i].Length > 2)
				{
					p.AddPolygon(polys[i]);
				}
			}

			var reg = new System.Drawing.Region(p);
			return reg;
		}

		public int Version
		{
			get
			{
				return 17;
			}
		}
	}
}
