/*
 * Checks the polygon areas CrossShape builds from rectangles, ellipses and graphics paths, and
 * what union, intersection and exclusion make of them. The tests read each result through
 * GetPolygons, then count outlines, test points with Vecmath or add up areas with Area; one test
 * instead goes through the expression Calculator, which nests region functions and hands the
 * result to PolygonShapeRegion.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using CrossLib;
using ExpressionLib;
using SvenLib;
using Xunit;

namespace IxlaNex.Tests
{
	/// <summary>Polygon crossing: the areas CrossShape builds and combines for clipping, regions and icons.</summary>
	public class CrossShapeTests
	{
		[Fact]
		public void PolygonShapeRegionRebuildsARegionExpressionFromItsOutlines()
		{
			Calculator calc = new Calculator();
			calc.Functions.AddSharedFunctions(new ISharedFunction[] {
				new RectangleFunction(), new RectangleRegionFunction(),
				new EllipseRegionFunction(), new ExcludeFunction() });
			calc.Functions.Add(new PolygonShapeRegionFunction());
			// A 10 x 10 square less a circle 4 wide at (3,3): (1,1) is in the square, (5,5) is the
			// circle's centre and so in the hole, and (11,5) lies past the square's right edge.
			Region region = (Region)calc.Compute(
				"PolygonShapeRegion(Exclude(RectangleRegion(Rectangle(0;0;10;10));EllipseRegion(Rectangle(3;3;4;4))))");
			Assert.True(region.IsVisible(1, 1));
			Assert.False(region.IsVisible(5, 5));
			Assert.False(region.IsVisible(11, 5));
		}

		[Fact]
		public void ClipActionCombinesTwoOverlappingSquares()
		{
			CrossShape a = CrossShape.FromRectangle(new RectangleF(0, 0, 2, 2));
			CrossShape b = CrossShape.FromRectangle(new RectangleF(1, 1, 2, 2));
			// Each square has area 4 and they overlap in the unit square from (1,1) to (2,2), so
			// the union is 4 + 4 - 1 = 7, the intersection 1 and a less b 4 - 1 = 3.
			Assert.Equal(7f, Area(CrossShape.Union(a, b)), 3);
			Assert.Equal(1f, Area(CrossShape.Intersect(a, b)), 3);
			Assert.Equal(3f, Area(CrossShape.Exclude(a, b)), 3);
			// Squares sharing an edge merge into one outline; apart, they stay two.
			Assert.Single(CrossShape.Union(a, CrossShape.FromRectangle(new RectangleF(2, 0, 2, 2))).GetPolygons());
			Assert.Equal(2, CrossShape.Union(a, CrossShape.FromRectangle(new RectangleF(5, 5, 1, 1))).GetPolygons().Length);
		}

		[Fact]
		public void ExcludingAnInnerCircleLeavesOneRingPolygon()
		{
			CrossShape ring = CrossShape.Exclude(
				CrossShape.FromEllipse(new RectangleF(0, 0, 100, 100)),
				CrossShape.FromEllipse(new RectangleF(20, 25, 60, 60)));
			PointF[][] polygons = ring.GetPolygons();
			// The hole is bridged into the outline, so the help icon fills the ring on its own.
			Assert.Single(polygons);
			// (50,55) is the inner circle's centre (20 + 30, 25 + 30); (50,10) lies between the
			// outer edge at y 0 and the inner one at y 25.
			Assert.False(Vecmath.IsInside(new PointF(50, 55), polygons[0]));
			Assert.True(Vecmath.IsInside(new PointF(50, 10), polygons[0]));
			// The upper bound is the exact ring, pi x (50² - 30²), about 5027; the lower bound
			// leaves room for curves turned into polygons.
			Assert.InRange(Area(ring), 4900, Math.PI * (2500 - 900));
		}

		[Fact]
		public void GraphicsPathsSplitIntoOnePolygonPerFigure()
		{
			GraphicsPath path = new GraphicsPath();
			path.AddRectangle(new RectangleF(0, 0, 4, 4));
			path.AddRectangle(new RectangleF(10, 0, 2, 2));
			PointF[][] polygons = CrossShape.FromTextGraphicsPath(path, true).GetPolygons();
			Assert.Equal(2, polygons.Length);
			Assert.Equal(4f, Vecmath.Areal(polygons[1]), 3);
		}

		/// <summary>
		/// Shoelace sum over every edge, the last point joined back to the first; for the unit
		/// square (0,0), (1,0), (1,1), (0,1) the cross products are 0, 1, 1, 0, giving 2 / 2 = 1.
		/// </summary>
		private static float Area(CrossShape shape)
		{
			// Even-odd: outlines that run the other way round (holes) count negative.
			double sum = 0;
			foreach (PointF[] p in shape.GetPolygons())
			{
				for (int i = 0; i < p.Length; i++)
				{
					PointF a = p[i], b = p[(i + 1) % p.Length];
					sum += (double)a.X * b.Y - (double)b.X * a.Y;
				}
			}
			return (float)Math.Abs(sum / 2);
		}
	}
}
