/*
 * Tweens a polygon outline's pen and point list for the Interpolator dispatch, from two keys or
 * through four keys with times t0 to t3.
 */
namespace IxlaNex
{
	public class PolygonBorderInterpolator
	{
		/// <summary>
		/// Each property is blended unless calc reports name plus ".Pen" or ".Points" as not
		/// expression-free. In that case it is copied from calc's element under name, and it keeps
		/// a new element's value if that entry is not a PolygonBorderElement.
		/// </summary>
		public static PolygonBorderElement Between(PolygonBorderElement prevFrame, PolygonBorderElement nextFrame, float t, ExpressionLib.Calculator calc, string name)
		{
			PolygonBorderElement copy = new PolygonBorderElement();
			
			if (calc == null || calc.IsExpressionFree(name + ".Pen")) copy.Pen = Interpolator.BetweenPen(prevFrame.Pen, nextFrame.Pen, t);
			else
			{
				PolygonBorderElement element = calc[name] as PolygonBorderElement;
				if (element != null) copy.Pen = element.Pen;
			}
			
			if (calc == null || calc.IsExpressionFree(name + ".Points")) copy.Points = Interpolator.BetweenPointCollection(prevFrame.Points, nextFrame.Points, t);
			else
			{
				PolygonBorderElement element = calc[name] as PolygonBorderElement;
				if (element != null) copy.Points = element.Points;
			}
			
			return copy;
		}
		/// <summary>
		/// Pens and points go through the four-key helpers. A point-count mismatch between
		/// prevFrame and nextFrame therefore holds prevFrame's points for the whole span.
		/// </summary>
		public static PolygonBorderElement Between(PolygonBorderElement prevPrevFrame, PolygonBorderElement prevFrame, PolygonBorderElement nextFrame, PolygonBorderElement nextNextFrame, float t, float t0, float t1, float t2, float t3, ExpressionLib.Calculator calc, string name)
		{
			PolygonBorderElement copy = new PolygonBorderElement();
			
			if (calc == null || calc.IsExpressionFree(name + ".Pen")) copy.Pen = Interpolator.BetweenPen(prevPrevFrame.Pen, prevFrame.Pen, nextFrame.Pen, nextNextFrame.Pen, t, t0, t1, t2, t3);
			else
			{
				PolygonBorderElement element = calc[name] as PolygonBorderElement;
				if (element != null) copy.Pen = element.Pen;
			}
			
			if (calc == null || calc.IsExpressionFree(name + ".Points")) copy.Points = Interpolator.BetweenPointCollection(prevPrevFrame.Points, prevFrame.Points, nextFrame.Points, nextNextFrame.Points, t, t0, t1, t2, t3);
			else
			{
				PolygonBorderElement element = calc[name] as PolygonBorderElement;
				if (element != null) copy.Points = element.Points;
			}
			
			return copy;
		}
	}
}
