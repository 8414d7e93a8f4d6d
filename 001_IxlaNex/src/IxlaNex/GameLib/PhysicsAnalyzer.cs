/*
 * Places a box of maxRect's size flush against one edge of rect, keeping maxRect's coordinate on
 * the other axis. Example: FromBottom with rect (0,10,50,40) and maxRect (5,0,20,30) gives
 * (5,20,20,30), so both bottoms sit at 50.
 */
using System.Drawing;

namespace IxlaNex.GameLib
{
    public class PhysicsAnalyzer
    {

		public static RectangleF FromBottom(RectangleF rect, RectangleF maxRect)
		{ 
			return new RectangleF(
				maxRect.X,
				rect.Y + rect.Height - maxRect.Height,
				maxRect.Width,
				maxRect.Height);
		}
		
		public static RectangleF FromLeft(RectangleF rect, RectangleF maxRect)
		{ 
			return new RectangleF(
				rect.X,
				maxRect.Y,
				maxRect.Width,
				maxRect.Height);
		}
		
		public static RectangleF FromRight(RectangleF rect, RectangleF maxRect)
		{ 
			return new RectangleF(
				rect.X + rect.Width - maxRect.Width,
				maxRect.Y,
				maxRect.Width,
				maxRect.Height);
		}
		
		public static RectangleF FromTop(RectangleF rect, RectangleF maxRect)
		{ 
			return new RectangleF(
				maxRect.X,
				rect.Y,
				maxRect.Width,
				maxRect.Height);
		}
    }
}
