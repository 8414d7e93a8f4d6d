/*
 * Tweens a filled polygon's brush and point list from two keys or through four keys with times t0
 * to t3.
 */
namespace IxlaNex
{
	public class PolygonInterpolator
	{
		/// <summary>
		/// Only solid brushes are blended; any other brush switches from prevFrame's object to
		/// nextFrame's at t = 1. Points use the shared point-list helper, which keeps prevFrame's
		/// list when the counts differ. Properties routed to the calculator come from its
		/// PolygonElement under name.
		/// </summary>
		public static PolygonElement Between(PolygonElement prevFrame, PolygonElement nextFrame, float t, ExpressionLib.Calculator calc, string name)
		{
			PolygonElement copy = new PolygonElement();
			
			if (calc == null || calc.IsExpressionFree(name + ".Brush")) copy.Brush = Interpolator.BetweenBrush(prevFrame.Brush, nextFrame.Brush, t);
			else
			{
				PolygonElement element = calc[name] as PolygonElement;
				if (element != null) copy.Brush = element.Brush;
			}
			
			if (calc == null || calc.IsExpressionFree(name + ".Points")) copy.Points = Interpolator.BetweenPointCollection(prevFrame.Points, nextFrame.Points, t);
			else
			{
				PolygonElement element = calc[name] as PolygonElement;
				if (element != null) copy.Points = element.Points;
			}
			
			return copy;
		}
		/// <summary>
		/// A color is computed from all four keys only when every key has a solid brush. Otherwise
		/// prevFrame's brush is kept until t reaches 1.
		/// </summary>
		public static PolygonElement Between(PolygonElement prevPrevFrame, PolygonElement prevFrame, PolygonElement nextFrame, PolygonElement nextNextFrame, float t, float t0, float t1, float t2, float t3, ExpressionLib.Calculator calc, string name)
		{
			PolygonElement copy = new PolygonElement();
			
			if (calc == null || calc.IsExpressionFree(name + ".Brush")) copy.Brush = Interpolator.BetweenBrush(prevPrevFrame.Brush, prevFrame.Brush, nextFrame.Brush, nextNextFrame.Brush, t, t0, t1, t2, t3);
			else
			{
				PolygonElement element = calc[name] as PolygonElement;
				if (element != null) copy.Brush = element.Brush;
			}
			
			if (calc == null || calc.IsExpressionFree(name + ".Points")) copy.Points = Interpolator.BetweenPointCollection(prevPrevFrame.Points, prevFrame.Points, nextFrame.Points, nextNextFrame.Points, t, t0, t1, t2, t3);
			else
			{
				PolygonElement element = calc[name] as PolygonElement;
				if (element != null) copy.Points = element.Points;
			}
			
			return copy;
		}
	}
}
