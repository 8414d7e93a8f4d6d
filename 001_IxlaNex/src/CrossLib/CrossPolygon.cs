/*
 * Holds a polygon's points, its shape and shape index, its bounding rectangle and an array of
 * sub-rectangles.
 */
using System.Drawing;

namespace CrossLib
{
	public class CrossPolygon
	{
		public const int SUB_BLOCK_SIZE = 10;
		public IxlaNex.PointCollection Points;
		public CrossShape Shape;
		public int ShapeIndex;
		public RectangleF Bounds;
		public RectangleF[] SubBounds;
	}
}
